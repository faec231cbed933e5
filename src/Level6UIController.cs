/// <summary>
/// The restaurant level's menus: all six steps bring the complete button in; it is wired to
/// Level6ViewController.OnClickComplete.
/// </summary>
public class Level6UIController : ToolMenuUIController
{
    protected override GamePageManager Page => Level6PageManager.Instance;

    protected override int[] Steps => new[] { 1, 2, 3, 4, 5, 6 };
}
