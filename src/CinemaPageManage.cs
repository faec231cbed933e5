/// <summary>
/// The cinema level (Level3): holds the view and UI controllers and starts the intro once the
/// loading screen is gone.
/// </summary>
public class CinemaPageManage : LevelPageManager
{
    public static CinemaPageManage Instance;

    public CinemaUIController uiController;
    public CinemaViewContoller viewController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void OnLoadingRemoved()
    {
        viewController.ShowCharactor();
    }
}
