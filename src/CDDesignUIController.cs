using UnityEngine;
using DG.Tweening;

/// <summary>
/// The CD level's menus: steps 1 to 5 (colour, shading, stickers, box sticker, pen colour) bring the
/// complete button in, which sends the disc to the projector.
/// </summary>
public class CDDesignUIController : ToolMenuUIController
{
    // The box sticker tool also slides the CD box in while its menu is open.
    const int BoxStep = 4;

    protected override GamePageManager Page => CDDesignManager.Instance;

    protected override int[] Steps => new[] { 1, 2, 3, 4, 5 };

    public override void OnClickTool(int step)
    {
        if (step == BoxStep)
        {
            CDDesignManager.Instance.viewController.OnClickBoxMenu();
        }
        base.OnClickTool(step);
    }

    protected override void OnCloseTool(int step)
    {
        if (step == BoxStep)
        {
            CDDesignManager.Instance.viewController.BoxOut();
        }
        base.OnCloseTool(step);
    }

    /// <summary>
    /// Decorating is done: the menu leaves and the disc goes onto the projector. The view's own
    /// complete button (after the cover closes) ends the level.
    /// </summary>
    public void OnClickComplete()
    {
        complete.DOAnchorPosX(86, 0.2f);
        HideFirstMenu();
        CDDesignViewController view = CDDesignManager.Instance.viewController;
        view.StartCoroutine(view.PlayTool6Anim());
    }
}
