/// <summary>
/// The CD design level (Level4): holds the view and UI controllers and starts Harry's intro once
/// the loading screen is gone.
/// </summary>
public class CDDesignManager : LevelPageManager
{
    public static CDDesignManager Instance;

    public CDDesignUIController uiController;
    public CDDesignViewController viewController;

    private void Awake()
    {
        Instance = this;
    }

    protected override void OnLoadingRemoved()
    {
        viewController.initCharactor();
        viewController.StartCoroutine(viewController.ShowStartAnim());
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockToolIcons();
    }
}
