/*
 * Runs the juice-making step of a room popup. OnDragTrigger takes a dropped fruit, tints every
 * juice image with the chosen drink colour and enables dragging Gai. OnDragGaizi hides the
 * collected fruit and enables the juicer button. OnClickOnButton then runs StartJuice, which fills
 * the juicer, pours into the glass and slides CompleteBtn in, after which the glass can be tapped
 * to pour into the cup through DropJuicerWater. Each step enables the control the next one needs,
 * so they run in this order.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MakeupJuicePopup : BasePopUp
{
    public Image JuicerWater, GlassWater, DropWater, CupWater, CupDropWater, GlassDrop1, GlassDrop2;
    public RectTransform Glass, Gai, Cup, CloseBtn, CompleteBtn, BtnNotice, FruitDragNotice, GlassNotice, menu,
        GaiziNotice, content1, BtnOn;
    public Sprite Water;

    /// <summary>
    /// Fruit objects already dropped into the juicer, kept so OnDragGaizi can hide them all once
    /// Gai is placed.
    /// </summary>
    private List<GameObject> fruit = new List<GameObject>();
    /// <summary>
    /// Disabling the clicked ToolIconButton first keeps a second click from starting another
    /// StartJuice coroutine.
    /// </summary>
    public void OnClickOnButton(RectTransform rect)
    {
        rect.GetComponent<ToolIconButton>().enabled = false;

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/1 common pick");
        BtnNotice.gameObject.SetActive(false);
        StartCoroutine(StartJuice(rect));
    }

    protected override void OnUnlockContents()
    {
        base.OnUnlockContents();
        UnlockToolIcons(content1.transform);
    }


    /// <summary>
    /// Unlocks every BaseTool under the given transform, including inactive ones because of the
    /// true argument; a null transform does nothing.
    /// </summary>
    void UnlockToolIcons(Transform icons)
    {
        if (icons)
        {
            foreach (var tool in icons.GetComponentsInChildren<BaseTool>(true))
            {
                tool.Unlock();
            }
        }
    }

    /// <summary>
    /// Steps Image.fillAmount values every 0.1 seconds, so each loop takes about one second; the
    /// tweens run alongside while the waits keep the stages in order.
    /// </summary>
    IEnumerator StartJuice(RectTransform rect)
    {
        rect.DOLocalRotate(Vector3.zero, 0.5f);
        yield return new WaitForSeconds(0.5f);
        JuicerWater.fillAmount = 0.5f;
        AudioManager.Instance.PlayMusic("Sounds/Tools/hairdrier");
        for (float i = 0;i < 1;)
        {
            i += 0.1f;
            yield return new WaitForSeconds(0.1f);
            JuicerWater.fillAmount = i;
        }
        rect.DOLocalRotate(new Vector3(0, 0, -70), 0.5f);
        for(float i=0;i<1;)
        {
            i += 0.1f;
            yield return new WaitForSeconds(0.1f);
            DropWater.fillAmount = i;
        }
        print(DropWater.fillOrigin);
        AudioManager.Instance.StopMusicByPath("Sounds/Tools/hairdrier");
        // JuicerWater empties as GlassWater fills, since the two amounts sum to 1 at each step.
        for (float i = 0; i < 1;)
        {
            i += 0.1f;
            yield return new WaitForSeconds(0.1f);
            JuicerWater.fillAmount = 1-i;
            GlassWater.fillAmount = i;
        }
        JuicerWater.fillOrigin = 1;
        DropWater.fillOrigin = 0;
        for(float i = 1; i > 0;)
        {
            i -= 0.1f;
            yield return new WaitForSeconds(0.1f);
            DropWater.fillAmount = i;
        }
        // After a one-second pause CloseBtn slides away, and CompleteBtn slides in only when that
        // tween completes.
        yield return new WaitForSeconds(1f);
        CloseBtn.DOAnchorPosX(-535, 0.5f).OnComplete(()=> {
            CompleteBtn.DOAnchorPosX(326, 0.5f);
        });
    }

    public void OnClickJuicerGlass(RectTransform rect)
    {
        // Disabled until the pour ends so a second tap cannot start another pour.
        rect.GetComponent<ToolIconButton>().enabled = false;
        GlassNotice.gameObject.SetActive(false);
        StartCoroutine(DropJuicerWater(rect));
    }

    /// <summary>
    /// Flips the glass with a negative x scale, moves and tilts it over the cup, then shows the two
    /// drop images in place of GlassWater while the pour plays.
    /// </summary>
    IEnumerator DropJuicerWater(RectTransform rect)
    {
        rect.DOScale(new Vector3(-0.5f, 0.5f, 0), 0.5f);
        rect.DOAnchorPos(new Vector2(120, 237), 0.5f);
        yield return new WaitForSeconds(1f);
        rect.DOLocalRotate(new Vector3(0, 0, -75.4f), 0.5f);
        GlassWater.gameObject.SetActive(false);
        GlassDrop1.gameObject.SetActive(true);
        GlassDrop2.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Sounds/Tools/drink_use");
        // With 0.2 steps the falling stream fills in about five ticks, half as many as the cup
        // fill below.
        for (float i = 0;i < 1;)
        {
            i += 0.2f;
            CupDropWater.fillAmount = i;
            yield return new WaitForSeconds(0.1f);
        }
        // CupWater rises as CupDropWater shrinks, the two amounts summing to 1 at each step.
        for(float i=0;i<1;)
        {
            i += 0.1f;
            CupWater.fillAmount = i;
            CupDropWater.fillAmount = 1 - i;
            yield return new WaitForSeconds(0.1f);
        }
        AudioManager.Instance.StopMusicByPath("Sounds/Tools/drink_use");
        GlassWater.gameObject.SetActive(true);
        GlassDrop1.gameObject.SetActive(false);
        GlassDrop2.gameObject.SetActive(false);
        rect.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        rect.DOAnchorPos(new Vector2(120, 132), 0.5f);
        yield return new WaitForSeconds(1f);
        // The button is re-enabled only after the glass is back in place, so the pour can be
        // repeated.
        rect.GetComponent<ToolIconButton>().enabled = true;
    }

    /// <summary>
    /// Disabling the drag right away means Gai can be dropped only once.
    /// </summary>
    public void OnDragGaizi(CollisionTriggerTool tool)
    {
        tool.drager.enabled = false;
        // Gai lifts first, and the fruit is hidden only at the top of that move before Gai settles
        // back down.
        Gai.DOAnchorPos(new Vector2(-18, 414), 0.5f).OnComplete(()=> {
            for(int i = 0; i < fruit.Count;i++)
            {
                fruit[i].gameObject.SetActive(false);
            }
            Gai.DOAnchorPos(new Vector2(-18, 288), 0.5f);
            //btn启用
            BtnOn.GetComponent<ToolIconButton>().enabled = true;
            BtnNotice.gameObject.SetActive(true);
        });
    }

    public void OnDragTrigger(CollisionTriggerTool tool)
    {
        //juice颜色
        DordaniaRoomPageManager.Instance.drinkColorIndex = int.Parse(tool.gameObject.name);
        // The index just parsed from the dropped object's name must be valid for drinkColor;
        // int.Parse throws on a name that is not an integer.
        CupDropWater.color = DordaniaRoomPageManager.Instance.drinkColor[DordaniaRoomPageManager.Instance.drinkColorIndex];
        GlassWater.color = DordaniaRoomPageManager.Instance.drinkColor[DordaniaRoomPageManager.Instance.drinkColorIndex];
        DropWater.color = DordaniaRoomPageManager.Instance.drinkColor[DordaniaRoomPageManager.Instance.drinkColorIndex];
        JuicerWater.color = DordaniaRoomPageManager.Instance.drinkColor[DordaniaRoomPageManager.Instance.drinkColorIndex];
        tool.drager.enabled = false;
        // Recorded before the move so OnDragGaizi can hide it later.
        fruit.Add(tool.drager.dragTarget.gameObject);
        tool.drager.dragTarget.transform.DOLocalMove(new Vector3(11, 324, 0), 0.5f).OnComplete(() => {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/2 common place");
            tool.drager.dragTarget.transform.DOScale(Vector3.one * 0.4f, 0.5f);
            // Gai's drag and its notice are enabled only after the fruit has settled at y 183.
            tool.drager.dragTarget.transform.DOLocalMoveY(183, 0.5f).OnComplete(()=> {
                Gai.GetComponent<UGUIDrag>().enabled = true;
                GaiziNotice.gameObject.SetActive(true);
            });
            // The menu slides down and is deactivated at the end of that tween.
            menu.DOAnchorPosY(-750, 0.5f).OnComplete(()=> {
                menu.gameObject.SetActive(false);
            });
        });
    }

    public void HideGaiziNotice()
    {
        GaiziNotice.gameObject.SetActive(false);
    }

    public void HideDragNotice()
    {
        FruitDragNotice.gameObject.SetActive(false);
    }

    public void OnClickComplete()
    {
        CompleteBtn.GetComponent<UITouchScale>().enabled = false;
        // UITouchScale is disabled first, then step 2 is reported before the popup closes.
        DordaniaRoomPageManager.Instance.uiController.CompleteStep(2);
        Close();
    }
}
