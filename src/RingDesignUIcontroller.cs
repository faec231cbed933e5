/*
 * Drives the ring-design screen's UI with DOTween: a left toolbar that slides in with its buttons,
 * a second toolbar that hosts one swappable panel, a looping hand hint, a progress bar and a
 * bottom decoration bar. Awake hides the panels, and Init (or ShowBigBar) must set m_FirstBar
 * before ShowUI, HideFirstBar or the second-bar methods run. ShowBigBar swaps m_FirstBar from the
 * small bar to the big bar and replays ShowUI, which then brings in the top buttons instead of the
 * progress bar. Most transitions cover input with BlockLayer.Show and call BlockLayer.Remove when
 * their animation ends, so those calls come in pairs.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class RingDesignUIcontroller : MonoBehaviour
{
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;

    public RectTransform firstSmallBar;
    public RectTransform firstBigBar;
    public RectTransform secondBar;

    public RectTransform ringStyleIcons;

    /// <summary>
    /// Found in Awake by a fixed child path under secondBar; only child 0 is ever cleared, so it is
    /// meant to hold one panel at a time.
    /// </summary>
    RectTransform m_SecondContent;
    /// <summary>
    /// Null until Init or ShowBigBar assigns it.
    /// </summary>
    RectTransform m_FirstBar;

    public RectTransform firstBar
    {
        get { return m_FirstBar; }
    }

    public Transform RingRoot;
    public Transform Bg;

    public RectTransform handTip;
    /// <summary>
    /// Kept so ShowHandTip and HideHandTip can stop the previous looping hint before starting or
    /// hiding.
    /// </summary>
    Sequence m_HandTipQue;

    public ProgressBar proBar;

    [Header("Bottom")]
    public RectTransform bottomBar;
    public RectTransform m_bottomContent;
    public RectTransform ringColorIcons;
    public RectTransform mediumDiamodIcons;
    public RectTransform smallDiamodIcons;
    public RectTransform bigDiamodIcons;


    #region Unity function
    void Awake()
    {
        m_SecondContent = secondBar.Find("ScrollBar/Viewport/Content") as RectTransform;

        // Everything starts hidden; ShowUI, ShowSecondBar and StartDecoration switch the pieces on
        // later.
        firstSmallBar.gameObject.SetActive(false);
        firstBigBar.gameObject.SetActive(false);
        ringStyleIcons.gameObject.SetActive(false);
        bottomBar.gameObject.SetActive(false);
        ringColorIcons.gameObject.SetActive(false);
        mediumDiamodIcons.gameObject.SetActive(false);
        smallDiamodIcons.gameObject.SetActive(false);
        bigDiamodIcons.gameObject.SetActive(false);
    }

    public void UnlockToolsAndDecoras()
    {
        UnlockToolIcons(ringStyleIcons);
        UnlockToolIcons(ringColorIcons);
        UnlockToolIcons(mediumDiamodIcons);
        UnlockToolIcons(smallDiamodIcons);
        UnlockToolIcons(bigDiamodIcons);

    }

    /// <summary>
    /// The Unity bool check skips unassigned or destroyed fields, and inactive children are
    /// searched because these icon groups were deactivated in Awake.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            var tools = icons.GetComponentsInChildren<ToolIconButton>(true);
            foreach (var tool in tools)
            {
                tool.Unlock(false);
            }
        }
    }

    /// <summary>
    /// Only tools whose iapShopType is Full_Level are unlocked; inactive children are included.
    /// </summary>
    public void UnlockLevels()
    {
        //firstBigBar
        var tools2 = firstBigBar.GetComponentsInChildren<BaseTool>(true);
        foreach (var tool2 in tools2)
        {
            if (tool2.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                tool2.Unlock();
            }
        }

    }

    public void Init()
    {
        m_FirstBar = firstSmallBar;
    }

    private void ShowProgressBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
        (proBar.transform as RectTransform).DOAnchorPosY(-100, 0.65f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// After a 0.5s delay the bar slides up to y=50 and is destroyed, so it cannot be shown again.
    /// </summary>
    public void HideProgressBar()
    {
        (proBar.transform as RectTransform).DOAnchorPosY(50, 0.65f).SetDelay(0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(proBar.gameObject);
        });
    }

    public void ShowBigBar()
    {
        // The block is released in OnComplete, just before ShowUI puts up its own block.
        BlockLayer.Show("BlockLayer2");
        // Stops any running tween on secondBar so a half-finished slide does not fight this one.
        secondBar.DOKill(false);
        // The sound's 0.4s delay matches the tween's SetDelay.
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
            BlockLayer.Remove();
            // Set before restarting ShowUI so it takes the big-bar branch at the end.
            m_FirstBar = firstBigBar;
            StartCoroutine(ShowUI());
        });
    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// The sequence fades in 0.2s, moves over the given duration, fades out 0.2s, pauses 0.2s, then
    /// restarts forever until killed.
    /// </summary>
    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Reset to opaque white because a previous loop may have left it faded to alpha 0.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moved last among siblings so it draws over the other UI.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }
    #endregion


    #region Tool bar Animation Function
    /// <summary>
    /// 打开工具栏第一步：
    /// </summary>
    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        m_FirstBar.gameObject.SetActive(true);

        // Only children 1 up to 6 animate; child 0 is left alone. With 10 children i runs 1–6,
        // with 4 children 1–3.
        int childLimit  = 7;
        // Each child is shifted 200 left so the second loop can slide it back by +200 after the
        // bar itself has landed.
        for (int i = 1; i < (m_FirstBar.childCount < childLimit ? m_FirstBar.childCount : childLimit); i++)
        {
            RectTransform rect = m_FirstBar.GetChild(i) as RectTransform;
            Vector2 pos = rect.anchoredPosition;
            pos.x -= 200;
            rect.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
        // Yielding on WaitForCompletion resumes the coroutine only once the bar reaches x=85.
        yield return m_FirstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < (m_FirstBar.childCount < childLimit ? m_FirstBar.childCount : childLimit); i++)
        {
            RectTransform rect = m_FirstBar.GetChild(i) as RectTransform;
            rect.DOAnchorPosX(rect.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            // Staggers the children by 0.1s each.
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0);
        }

        if (m_FirstBar == firstSmallBar)
        {
            // Only the small bar gets the hand hint, moving from the bar's position to world point
            // (0.2, 0.5) over 1s.
            ShowHandTip(m_FirstBar.position, new Vector3(0.2f, 0.5f), 1);
        }

        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);

        // Big bar: store, home and more-game buttons drop in at 0.1s steps and the progress button
        // slides in at 0.5s, with sound delays matching; otherwise the progress bar appears.
        if (m_FirstBar == firstBigBar)
        {
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);

            btnStore.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
            btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
            btnMoregame.DOAnchorPosY(-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
            btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
            AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
        }
        else
        {
            ShowProgressBar();
        }
    }
    #endregion

    /// <summary>
    /// Deactivates three buttons instantly, without animation; btnProgress is not touched.
    /// </summary>
    public void HideUI()
    {
        btnStore.gameObject.SetActive(false);
        btnHome.gameObject.SetActive(false);
        btnMoregame.gameObject.SetActive(false);
    }

    public void HideFirstBar()
    {
        m_FirstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
        m_FirstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            m_FirstBar.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Timeline: first bar leaves after 0.4s, second bar enters after 1s and releases the block on
    /// landing, and the panel drops from half its height to 0 from 1.4s. A panel 300 tall starts at
    /// y=150.
    /// </summary>
    public void ShowSecondBar(RectTransform bar)
    {
        BlockLayer.Show("BlockLayer2");
        // Returns the previous panel to this object before the new one takes its place.
        ClearSecondBarContent();
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        firstBar.DOAnchorPosX(-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });

        //show sencond bar
        secondBar.gameObject.SetActive(true);

        bar.gameObject.SetActive(true);
        bar.SetParent(m_SecondContent);
        // SetParent keeps world transform by default, so scale is reset to fit the new parent.
        bar.localScale = Vector3.one;
        bar.anchoredPosition = new Vector2(0, bar.sizeDelta.y * 0.5f);
        // Content height matches the panel so the scroll range covers exactly it.
        m_SecondContent.sizeDelta = new Vector2(m_SecondContent.sizeDelta.x, bar.sizeDelta.y);
        m_SecondContent.anchoredPosition = Vector2.zero;

        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 1);
        secondBar.DOAnchorPosX(85, 0.4f).SetDelay(1).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
        bar.DOKill(false);
        bar.DOAnchorPosY(0, 0.75f).SetDelay(1.4f).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// The reverse of ShowSecondBar: second bar out after 0.4s, first bar back in after 0.9s, block
    /// released when the first bar lands.
    /// </summary>
    public void HideSecondBar()
    {
        BlockLayer.Show("BlockLayer2");
        secondBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f);
        secondBar.DOAnchorPosX(-120, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            secondBar.gameObject.SetActive(false);
        });

        // Reactivated at once so its slide-in can be scheduled while the second bar is still
        // leaving.
        firstBar.gameObject.SetActive(true);
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.9f);
        firstBar.DOAnchorPosX(85, 0.4f).SetDelay(0.9f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            BlockLayer.Remove();
        });
    }

    /// <summary>
    /// The panel is parked off-screen at (2000, 2000) under this object and deactivated, so it can
    /// be shown again later.
    /// </summary>
    void ClearSecondBarContent()
    {
        if (m_SecondContent.childCount > 0)
        {
            RectTransform child = m_SecondContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector3(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    public void ShowChecklistPopup(Transform btn)
    {
        BasePopUp.Show<CheckListPopup>("RingDesignCheckListPopup", btn);
    }

    public void ShowProgressChangeAnim()
    {
        btnProgress.DOKill(false);
        // FastBeyond360 makes 360 a full spin rather than no change; rotation is reset to identity
        // afterwards.
        btnProgress.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
    }

    /// <summary>
    /// Timeline: first bar leaves at once, the progress button slides out after 0.55s and is
    /// destroyed, the bottom bar rises at 2s and then shows the ring color icons.
    /// </summary>
    public void StartDecoration()
    {
        HideFirstBar();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.55f);
        // The graphic is hidden first so the button vanishes while its transform still moves.
        btnProgress.GetComponent<Graphic>().enabled = false;
        btnProgress.DOLocalMoveX(78, 0.4f).SetEase(Ease.InBack).SetDelay(0.55f).OnComplete(() =>
        {
            Destroy(btnProgress.gameObject);
        });
        AudioManager.Instance.PlaySoundEffect("lv4/time_to_creative", 1, 2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 2);
        bottomBar.gameObject.SetActive(true);
        bottomBar.DOAnchorPosY(270, 0.4f).SetEase(Ease.OutBack).SetDelay(2).OnComplete(() =>
        {
            ShowBottomContent(ringColorIcons);
        });
    }

    void ShowBottomContent(RectTransform bar)
    {
        ClearBottomBarContent();
        bar.gameObject.SetActive(true);
        bar.SetParent(m_bottomContent);
        bar.localScale = Vector3.one;
        // The panel starts 30% of its width to the right and slides to 0 over 1s; a panel 1000
        // wide starts at x=300.
        bar.anchoredPosition = new Vector2(bar.sizeDelta.x * 0.3f, 0);
        // Content width matches the panel for the horizontal scroll.
        m_bottomContent.sizeDelta = new Vector2(bar.sizeDelta.x, m_bottomContent.sizeDelta.y);
        m_bottomContent.anchoredPosition = Vector2.zero;
        bar.DOKill(false);
        bar.DOAnchorPosX(0, 1).SetDelay(0.1f).SetEase(Ease.OutBack);
    }

    public void HideBottomBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0);
        // The bottom bar is destroyed after sliding away, so StartDecoration cannot bring it back.
        bottomBar.DOAnchorPosY(-200, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(bottomBar.gameObject);
        });
    }


    void ClearBottomBarContent()
    {
        if (m_bottomContent.childCount > 0)
        {
            RectTransform child = m_bottomContent.GetChild(0) as RectTransform;
            child.SetParent(transform);
            child.anchoredPosition = new Vector3(2000, 2000);
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finishes decorating: plays the star sound, hides the bottom bar, then starts the ring
    /// particles and the story on RingDesignManager.
    /// </summary>
    public void OnClickCompleteBtn()
    {
        AudioManager.Instance.PlaySoundEffect("lv4/Star_Dust_SFX", 1, 0);
        HideBottomBar();
        RingDesignManager.Instance.ringParticle.Play();
        RingDesignManager.Instance.ShowStory();

    }
}
