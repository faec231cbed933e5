/// <summary>
/// The restaurant level (Level6): holds the view and UI controllers and starts Harry's intro once
/// the loading screen is gone.
/// </summary>
public class Level6PageManager : LevelPageManager
{
    public static Level6PageManager Instance;

    public Level6UIController uiController;
    public Level6ViewController viewController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void OnLoadingRemoved()
    {
        viewController.StartCoroutine(viewController.PlayStartAnim());
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolIcons();
    }
}
