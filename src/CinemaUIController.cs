using UnityEngine;
using DG.Tweening;

/// <summary>
/// The cinema level's tool menu: the popcorn and drink drags, the 3D glasses, the movie, the step
/// ticks and the complete button that starts the ending. The menu child "ToolN" holds the tool of
/// step N and its tick "ToolN/complete".
/// </summary>
public class CinemaUIController : LevelUIController
{
    public RectTransform printTips;

    protected override GamePageManager Page => CinemaPageManage.Instance;

    // The level's steps are 1 (popcorn), 2 (drinks), 4 (glasses), 5 (movie) and 6; nothing sets step 3.
    protected override int[] Steps => new[] { 1, 2, 4, 5, 6 };

    /// <summary>
    /// Tool1 (popcorn) dropped on its target: the icon stays put and hidden until the corn box popup
    /// sends it back.
    /// </summary>
    public void OnDragTool1(CollisionTriggerTool tool)
    {
        HoldTool(tool);
        CinemaPageManage.Instance.viewController.CompleteTool1_1();
    }

    /// <summary>
    /// Tool2 (drink) dropped on a cup: the cup collider's name picks the drink ("Level3/cup/NAME.png").
    /// </summary>
    public void OnDragTool2(CollisionTriggerTool tool)
    {
        HoldTool(tool);
        CinemaPageManage.Instance.viewController.CompleteTool2(tool.currentCollider.gameObject.name);
    }

    void HoldTool(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        tool.drager.dragTarget.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tool4: both characters put on the 3D glasses.
    /// </summary>
    public void OnClickGlasses()
    {
        CinemaPageManage.Instance.viewController.OnCompelteTool4();
        CompleteStep(4);
    }

    /// <summary>
    /// Tool5: the menu leaves while the chosen movie plays; the view brings it back and ticks step 5.
    /// </summary>
    public void OnClickMovie()
    {
        HideFirstMenu();
        CinemaViewContoller view = CinemaPageManage.Instance.viewController;
        view.StartCoroutine(view.PlayMovieAnim());
    }

    public void OnClickComplete()
    {
        complete.DOAnchorPosX(80, 0.2f);
        HideFirstMenu();
        CinemaViewContoller view = CinemaPageManage.Instance.viewController;
        view.StartCoroutine(view.PlayEndAnim());
    }
}
