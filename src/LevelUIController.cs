using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// A level's tool menu: the first menu slides in and out, CompleteStep sets the page's STEP_N and
/// shows the tick "ToolN/complete", and once every step in Steps is done the complete button comes in.
/// </summary>
public abstract class LevelUIController : MonoBehaviour
{
    public RectTransform firstMenu;
    public RectTransform complete;

    protected abstract GamePageManager Page { get; }

    protected abstract int[] Steps { get; }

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
    /// A step outside Steps only shows its tick.
    /// </summary>
    public void CompleteStep(int step)
    {
        GamePageManager page = Page;
        if (Array.IndexOf(Steps, step) >= 0)
        {
            Flag(page, step) = true;
        }

        Transform tick = firstMenu.Find("Tool" + step + "/complete");
        // The authored scale is read before zeroing, so the tick grows back to its layout size.
        Vector3 scale = tick.localScale;
        tick.localScale = Vector3.zero;
        tick.gameObject.SetActive(true);
        tick.DOScale(scale, 0.5f).SetEase(Ease.InOutBack).SetDelay(0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/dagou");
        });

        if (Array.TrueForAll(Steps, s => Flag(page, s)))
        {
            complete.DOAnchorPosX(-70, 0.5f);
        }
    }

    static ref bool Flag(GamePageManager page, int step)
    {
        switch (step)
        {
            case 1: return ref page.STEP_1;
            case 2: return ref page.STEP_2;
            case 3: return ref page.STEP_3;
            case 4: return ref page.STEP_4;
            case 5: return ref page.STEP_5;
            default: return ref page.STEP_6;
        }
    }
}

/// <summary>
/// A level menu whose tool N opens toolContents[N - 1] in the second menu; closing that menu
/// completes step N.
/// </summary>
public abstract class ToolMenuUIController : LevelUIController
{
    public RectTransform secondMenu;
    public RectTransform secondMenuContenRoot;
    public RectTransform[] toolContents;

    /// <summary>
    /// Wired to the first menu's tool buttons with the tool's step.
    /// </summary>
    public virtual void OnClickTool(int step)
    {
        HideFirstMenu();
        ShowSecondMenu(toolContents[step - 1], () => OnCloseTool(step));
    }

    protected virtual void OnCloseTool(int step)
    {
        CompleteStep(step);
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
