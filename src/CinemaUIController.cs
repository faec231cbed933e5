using UnityEngine;
using DG.Tweening;

/// <summary>
/// The cinema level's tool menu: the popcorn and drink drags, the 3D glasses, the movie, the step
/// ticks and the complete button that starts the ending. The menu child "ToolN" holds the tool of
/// step N and its tick "ToolN/complete".
/// </summary>
public class CinemaUIController : MonoBehaviour
{
    public RectTransform firstMenu;
    public RectTransform printTips;
    public RectTransform complete;

    public void ShowUI()
    {
        ShowFirstMenu();
    }

    public void ShowFirstMenu()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu open");
        firstMenu.DOAnchorPosX(90, 1.0f).SetEase(Ease.InOutBack);
    }

    public void HideFirstMenu()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu close");
        firstMenu.DOAnchorPosX(-148, 0.5f).SetEase(Ease.InOutBack);
    }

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

    /// <summary>
    /// The level's steps are 1 (popcorn), 2 (drinks), 4 (glasses), 5 (movie) and 6; nothing sets
    /// step 3 here. When they are all done the complete button slides in.
    /// </summary>
    public void CompleteStep(int step)
    {
        CinemaPageManage page = CinemaPageManage.Instance;
        switch (step)
        {
            case 1: page.STEP_1 = true; break;
            case 2: page.STEP_2 = true; break;
            case 4: page.STEP_4 = true; break;
            case 5: page.STEP_5 = true; break;
            case 6: page.STEP_6 = true; break;
        }
        ShowTick(step);

        if (page.STEP_1 && page.STEP_2 && page.STEP_4 && page.STEP_5 && page.STEP_6)
        {
            complete.DOAnchorPosX(-70, 0.5f);
        }
    }

    void ShowTick(int step)
    {
        Transform tick = firstMenu.Find("Tool" + step + "/complete");
        // The authored scale is read before zeroing, so the tick grows back to its layout size.
        Vector3 scale = tick.localScale;
        tick.localScale = Vector3.zero;
        tick.gameObject.SetActive(true);
        tick.DOScale(scale, 0.5f).SetEase(Ease.InOutBack).SetDelay(0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/dagou");
        });
    }
}
