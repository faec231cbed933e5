using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// The CD level's menus: tool N of the first menu opens toolContents[N - 1] in the second menu, and
/// closing that menu ticks step N ("ToolN/complete"). Steps 1 to 5 bring the complete button in,
/// which sends the disc to the projector.
/// </summary>
public class CDDesignUIController : MonoBehaviour
{
    // The box sticker tool also slides the CD box in while its menu is open.
    const int BoxStep = 4;

    public RectTransform firstMenu;
    public RectTransform secondMenu;
    public RectTransform secondMenuContenRoot;
    public RectTransform complete;
    public RectTransform[] toolContents;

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
    /// Wired to the first menu's tool buttons with the tool's step (1 colour, 2 shading, 3 stickers,
    /// 4 box sticker, 5 pen colour).
    /// </summary>
    public void OnClickTool(int step)
    {
        CDDesignViewController view = CDDesignManager.Instance.viewController;
        if (step == BoxStep)
        {
            view.OnClickBoxMenu();
        }
        HideFirstMenu();
        ShowSecondMenu(toolContents[step - 1], () =>
        {
            if (step == BoxStep)
            {
                view.BoxOut();
            }
            CompleteStep(step);
        });
    }

    void ShowSecondMenu(RectTransform content, UnityAction callback)
    {
        // Input stays blocked until the panel has slid in (1.0 s delay + 0.4 s).
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu open");
        secondMenu.gameObject.SetActive(true);
        content.gameObject.SetActive(true);

        content.SetParent(secondMenuContenRoot);
        content.localScale = Vector3.one;
        content.anchoredPosition = new Vector2(0, content.sizeDelta.y * 0.5f);
        secondMenuContenRoot.sizeDelta = new Vector2(secondMenuContenRoot.sizeDelta.x, content.sizeDelta.y);
        secondMenuContenRoot.anchoredPosition = Vector2.zero;

        secondMenu.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).SetDelay(1.0f).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        content.DOKill();
        content.DOAnchorPosY(0, 0.75f).SetEase(Ease.InOutSine).SetDelay(1.4f);

        // The panel's "CloseBtn" gets fresh listeners each time: the step first, then the swap back.
        UITouchScale closeButton = secondMenu.Find("CloseBtn").GetComponent<UITouchScale>();
        closeButton.onTouchDown = new UnityEvent();
        closeButton.onTouchDown.AddListener(callback);
        closeButton.onTouchDown.AddListener(OnClickSecondMenu);
    }

    public void OnClickSecondMenu()
    {
        HideSecondMenu();
        ShowFirstMenu();
    }

    void HideSecondMenu()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu close");
        secondMenu.DOAnchorPosX(-120, 0.3f).OnComplete(() =>
        {
            // The content is parked off-screen under this controller until its tool opens again.
            if (secondMenuContenRoot.childCount > 0)
            {
                RectTransform content = secondMenuContenRoot.GetChild(0) as RectTransform;
                content.SetParent(transform);
                content.anchoredPosition = new Vector2(2000, 2000);
                content.gameObject.SetActive(false);
            }
        });
    }

    public void CompleteStep(int step)
    {
        CDDesignManager page = CDDesignManager.Instance;
        switch (step)
        {
            case 1: page.STEP_1 = true; break;
            case 2: page.STEP_2 = true; break;
            case 3: page.STEP_3 = true; break;
            case 4: page.STEP_4 = true; break;
            case 5: page.STEP_5 = true; break;
        }

        Transform tick = firstMenu.Find("Tool" + step + "/complete");
        Vector3 scale = tick.localScale;
        tick.localScale = Vector3.zero;
        tick.gameObject.SetActive(true);
        tick.DOScale(scale, 0.5f).SetEase(Ease.InOutBack).SetDelay(0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/dagou");
        });

        if (page.STEP_1 && page.STEP_2 && page.STEP_3 && page.STEP_4 && page.STEP_5)
        {
            complete.DOAnchorPosX(-70, 0.5f);
        }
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

    public void UnlockToolIcons()
    {
        foreach (RectTransform content in toolContents)
        {
            foreach (ToolIconButton icon in content.GetComponentsInChildren<ToolIconButton>(true))
            {
                icon.Unlock(false);
            }
        }
    }
}
