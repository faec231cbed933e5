/*
 * Drives the room's tool menus, which slide in and out with DOTween. A tap on a tool icon plays a
 * short character line while a block layer stops input, then either opens a popup or swaps the
 * first menu for a second menu that holds that tool's content panel. Closing the second menu runs
 * the step-complete callback and brings the first menu back. CompleteStep records each finished
 * step on DordaniaRoomPageManager, shows a tick on the icon and unlocks the Mask tool once steps 1
 * to 5 are done. A separate question panel swaps between a question list and one chosen question;
 * its answer handlers start coroutines on the page manager.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class DordaniaRoomUIController : MonoBehaviour
{
    /// <summary>
    /// The main tool bar. It slides to x 90 when shown and to x -148 when hidden, and CompleteStep
    /// and SetCompelteState find its children by name, such as "Pizza/complete" or "Mask/lock".
    /// </summary>
    public RectTransform firstMenu;

    public RectTransform secondMenu;
    /// <summary>
    /// Parent that ShowSecondMenu moves each content panel into and resizes to that panel's height.
    /// ClearSecondBarContent only moves its first child back out.
    /// </summary>
    public RectTransform secondMenuContenRoot;
 
    public RectTransform secondMenuTwo;
    public RectTransform secondMenuTwoContent;
    
    public RectTransform btnStore;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnDone;

    /// <summary>
    /// Holds the ScribbleTool that OnClickMask sets up. The Image on its first child shows the mask
    /// sprite picked in OnclickMaskItem.
    /// </summary>
    public RectTransform MaskTool;
    public RectTransform question;

    public RectTransform conten1;
    public RectTransform content2;
    public RectTransform content3;
    public RectTransform content4;
    public RectTransform content5;

    /// <summary>
    /// Indexed from 1 by OnclickMaskItem, so item 1 shows Mask[0].
    /// </summary>
    public Sprite[] Mask;
    public Sprite QuestRead;

    /// <summary>
    /// Set by OnClickQuestion. The answer handlers hide it, so a question must have been opened
    /// before any of them runs.
    /// </summary>
    private GameObject currentQuest;

    void Start() {
    }

    public void ShowUI() {
        ShowFirstMenu();

    }

    public void ShowFirstMenu() {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu open");
        // Slides the bar in to x 90 over one second. HideFirstMenu sends it back to x -148 in half
        // that time.
        firstMenu.DOAnchorPosX(90, 1.0f).SetEase(Ease.InOutBack).OnComplete(() => {
        });
    }

    public void UnlockLevel() {
        // The true argument also collects inactive children. Only Full_Level tools and buttons are
        // unlocked, and buttons get Unlock(true), while UnlockToolIcons passes false.
        ToolIconButton[] toolButtons = firstMenu.GetComponentsInChildren<ToolIconButton>(true);        
        BaseTool[] preTools = firstMenu.GetComponentsInChildren<BaseTool>(true);
        foreach (var preTool in preTools)
        {
            if (preTool.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                preTool.Unlock();
            }
        }
        foreach (var toolBtn in toolButtons)
        {
            if (toolBtn.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                toolBtn.Unlock(true);
            }
        }
    }

    public void UnlockDecoration()
    {
        UnlockToolIcons(conten1.transform);
        UnlockToolIcons(content2.transform);
        UnlockToolIcons(content3.transform);
        UnlockToolIcons(content4.transform);
        UnlockToolIcons(content5.transform);
    }

    void UnlockToolIcons(Transform icons)
    {
        // Unity's bool conversion skips a panel that is unassigned or destroyed, so a missing
        // content field is passed over.
        if(icons)
        {
            ToolIconButton[] toolButtons = icons.GetComponentsInChildren<ToolIconButton>(true);        
            foreach (var toolBtn in toolButtons)
            {   
                 toolBtn.Unlock(false);
            }
        }
    }
    
    public void HideFirstMenu() {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu close");
        firstMenu.DOAnchorPosX(-148, 0.5f).SetEase(Ease.InOutBack);
    }

    public void ShowSecondMenu(RectTransform content,UnityEngine.Events.UnityAction callback = null) {
		
		// Input stays blocked until the menu has finished sliding in, about 1.4 seconds later.
		BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu open");
        secondMenu.gameObject.SetActive(true);
        content.gameObject.SetActive(true);

        content.SetParent(secondMenuContenRoot);
        content.localScale = Vector3.one;
        // The panel starts half its own height above its final place. With a height of 600 it
        // starts at y 300 and, after 1.4 seconds, slides down to 0.
        content.anchoredPosition = new Vector2(0, content.sizeDelta.y * 0.5f);
        secondMenuContenRoot.sizeDelta = new Vector2(secondMenuContenRoot.sizeDelta.x, content.sizeDelta.y);
        secondMenuContenRoot.anchoredPosition = Vector2.zero;

        // The menu waits 1.0 second so the first menu can slide out first. The content waits 1.4
        // seconds so it drops in after the menu arrives.
        secondMenu.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).SetDelay(1.0f).OnComplete(() =>{
			
			BlockLayer.Remove();
		});

        content.DOKill();
        content.DOAnchorPosY(0, 0.75f).SetEase(Ease.InOutSine).SetDelay(1.4f);

        var closeButton = secondMenu.Find("CloseBtn").GetComponent<UITouchScale>();
        // A fresh UnityEvent replaces the old one, so listeners from earlier opens are dropped and
        // each tap of the close button runs only this opening's handlers. The step callback is
        // added before OnClickSecondMenu.
        closeButton.onTouchDown = new UnityEngine.Events.UnityEvent();
        if(callback != null)
            closeButton.onTouchDown.AddListener(callback);

        closeButton.onTouchDown.AddListener(OnClickSecondMenu);
    }

    public void HideSecondMenu() {
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/menu close");
        secondMenu.DOAnchorPosX(-120, 0.3f).OnComplete(() => {
			// The panel is returned only after the slide-out, so it stays visible while the menu
			// moves away.
			ClearSecondBarContent();
        });
    }

    private void ClearSecondBarContent() {
        if (secondMenuContenRoot.childCount > 0)
        {
            RectTransform containRect = secondMenuContenRoot.GetChild(0) as RectTransform;
            // The panel goes back under this controller, 2000 units off screen and inactive, so a
            // later ShowSecondMenu can reparent it again.
            containRect.SetParent(this.transform);
            containRect.anchoredPosition = new Vector2(2000, 2000);
            containRect.gameObject.SetActive(false);
        }
    }

    public void OnClickPizza(Transform trans) {
		StartCoroutine(PlayPizzaSound(trans));
    }

    IEnumerator PlayPizzaSound(Transform trans) {
        
        // Each tool coroutine follows the same order: block input, play the talking animation with
        // a sound and a line of text, wait 2.5 seconds, then go back to the breathing animation
        // before the next UI step.
        BlockLayer.Show("BlockLayer2");
        
        CharactorDordania.Instance.PlayAnimation("dordania_mouth");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.1/pizza1");
        CharactorDordania.Instance.ShowTextWithEnter("Let me make \na pizza.");
        
        yield return new WaitForSeconds(2.5f);
       
        CharactorDordania.Instance.PlayAnimation("dordania_breath");

        // The popup is opened before the block is lifted, so no tap can land between the two.
        BasePopUp.Show<MakeupPizzaPopup>("MakePizzaPopup", trans);
        BlockLayer.Remove();
    }

    public void OnClickJuicer(Transform trans) {
        StartCoroutine(PlayJuicerSound(trans));
    }

    IEnumerator PlayJuicerSound(Transform trans) {
        BlockLayer.Show("BlockLayer2");
        CharactorDordania.Instance.PlayAnimation("dordania_mouth");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.1/tool2");
        CharactorDordania.Instance.ShowTextWithEnter("What flavor will \nthey like?");
        
        yield return new WaitForSeconds(2.5f);
        CharactorDordania.Instance.PlayAnimation("dordania_breath");

        BasePopUp.Show<MakeupJuicePopup>("MakeJuicePopup",trans);

        BlockLayer.Remove();
    }

    public void OnClickShoes(RectTransform tran) {
        StartCoroutine(PlayShoesSound(tran));
    }

    IEnumerator PlayShoesSound(RectTransform trans) {
        BlockLayer.Show("BlockLayer2");
        CharactorDordania.Instance.PlayAnimation("dordania_mouth");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.1/tool4");
        CharactorDordania.Instance.ShowTextWithEnter("Choose a slipper \nto wear.");
        yield return new WaitForSeconds(2.5f);
        CharactorDordania.Instance.PlayAnimation("dordania_breath");
        // The block is lifted before ShowSecondMenu, which shows its own block until the menu has
        // slid in.
        BlockLayer.Remove();

        HideFirstMenu();
        ShowSecondMenu(trans, OnClickCompleteShoes);
    }

    public void OnClickCompleteShoes() {
        CompleteStep(4);
    }

    public void OnClickClothe(RectTransform trans) {
        StartCoroutine(PlayClotheSound(trans));
    }

    IEnumerator PlayClotheSound(RectTransform trans) {
        BlockLayer.Show("BlockLayer2");

        CharactorDordania.Instance.PlayAnimation("dordania_mouth");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.1/tool3");
        CharactorDordania.Instance.ShowTextWithEnter("Which one to wear \ntonight.");
        
        yield return new WaitForSeconds(2.5f);
       
        CharactorDordania.Instance.PlayAnimation("dordania_breath");
        BlockLayer.Remove();

        HideFirstMenu();
        ShowSecondMenu(trans, OnClickCompleteCloth);
        
        // Only the clothes step also brings in secondMenuTwo, 1.0 second in and at the same time
        // as the main second menu. Its content starts half its height up and drops to 0 once the
        // slide ends.
        secondMenuTwo.DOAnchorPosX(-97, 0.5f).SetDelay(1.0f).OnComplete(() =>{			
			secondMenuTwoContent.anchoredPosition = new Vector2(0, secondMenuTwoContent.sizeDelta.y * 0.5f);

			secondMenuTwoContent.DOKill();
			secondMenuTwoContent.DOAnchorPosY(0, 0.5f).SetEase(Ease.InOutSine);
		});
    }

    public void OnClickCompleteCloth() {
        CompleteStep(3);
    }

    public void OnClickSecondMenu() {
        HideSecondMenu();
        ShowFirstMenu();
        // Sends secondMenuTwo back out to x 117 on every close, even for tools that never brought
        // it in.
        secondMenuTwo.DOAnchorPosX(117, 0.3f);
    }

    public void OnClickHandWear(RectTransform handwear) {
        StartCoroutine(PlayHandWearSound(handwear));
    }

    IEnumerator PlayHandWearSound(RectTransform handwear) {
        BlockLayer.Show("BlockLayer2");
        
        CharactorDordania.Instance.PlayAnimation("dordania_mouth");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.1/tool5");
        CharactorDordania.Instance.ShowTextWithEnter("Is love a mistake?");
        
        yield return new WaitForSeconds(2.5f);
       
        CharactorDordania.Instance.PlayAnimation("dordania_breath");
        BlockLayer.Remove();

        HideFirstMenu();
        ShowSecondMenu(handwear, OnclickCompleteHandWear);
    }

    public void OnclickCompleteHandWear() {
        CompleteStep(5);
    }

    public void OnClickMask(RectTransform mask) {
        // Unlike the other tools, opening the mask menu has no spoken line. The line plays when
        // the menu is closed, in Complete6Anim.
        HideFirstMenu();
        ShowSecondMenu(mask,OnCompleteTool6);
        // The shared scribble tool is pointed at Dordania's mask painter and checker each time this
        // menu opens.
        MaskTool.GetComponent<ScribbleTool>().painterCanvas = CharactorDordania.Instance.Mask.GetComponent<RenderTexturePainter>();
        
        MaskTool.GetComponent<ScribbleTool>().check = CharactorDordania.Instance.Mask.GetComponent<PaintCompleteChecker>();
        
        
    }

    public void OnCompleteTool6() {
        StartCoroutine(Complete6Anim());       
    }

	IEnumerator Complete6Anim () {
		
		BlockLayer.Show("BlockLayer2");
        
        CharactorDordania.Instance.PlayAnimation("dordania_mouth");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.1/tool6");
        CharactorDordania.Instance.ShowTextWithEnter("Oh, they arrived.");
        
        yield return new WaitForSeconds(2.5f);
       
        CharactorDordania.Instance.PlayAnimation("dordania_breath");
        BlockLayer.Remove();

        // Step 6 is marked only after the 2.5 second line, so its tick and the level check come
        // after the speech.
        CompleteStep(6);
	}

    public void OnclickMaskItem(int index) {
        // Moves the tool to (205, 182) in 0.1 seconds, changes its sprite out of view, then brings
        // it to (-123, 352) in 0.5 seconds.
        MaskTool.DOAnchorPos(new Vector2(205, 182), 0.1f).OnComplete(() => {
            MaskTool.GetChild(0).GetComponent<Image>().sprite = Mask[index - 1];
            MaskTool.DOAnchorPos(new Vector2(-460 + 337, 252 + 100), 0.5f).SetEase(Ease.InOutBack);
        });
    }

    public void CompleteStep(int index) {

        // Steps 1 and 2 delay their tick by 1.3 seconds. The others use the default 0.5. An index
        // outside 1 to 6 only reruns the unlock check and the level check below.
        switch (index) {
            case 1: //pizza
                SetCompelteState("Pizza", 1.3f);
                DordaniaRoomPageManager.Instance.STEP_1 = true;
                break;
            case 2:
                SetCompelteState("FruitJuice", 1.3f);
                firstMenu.Find("FruitJuice/Image/Image").gameObject.SetActive(true);
                // The juice icon's inner image takes the drink colour at drinkColorIndex on the
                // page manager.
                firstMenu.Find("FruitJuice/Image/Image").GetComponent<Image>().color = DordaniaRoomPageManager.Instance.drinkColor[DordaniaRoomPageManager.Instance.drinkColorIndex];
                DordaniaRoomPageManager.Instance.STEP_2 = true;
                break;
            case 3:
                SetCompelteState("Night");
                DordaniaRoomPageManager.Instance.STEP_3 = true;
                break;
            case 4:
                DordaniaRoomPageManager.Instance.STEP_4 = true;
                SetCompelteState("Slipper");
                break;
            case 5:
                DordaniaRoomPageManager.Instance.STEP_5 = true;
                SetCompelteState("HairBand");
                break;
            case 6:
                DordaniaRoomPageManager.Instance.STEP_6 = true;
                SetCompelteState("Mask");
                break;
        }

        // Step 6 plays no part here, so the Mask tool unlocks as soon as steps 1 to 5 are set,
        // whatever order they were finished in.
        if(DordaniaRoomPageManager.Instance.STEP_1 && DordaniaRoomPageManager.Instance.STEP_2 && DordaniaRoomPageManager.Instance.STEP_3 && DordaniaRoomPageManager.Instance.STEP_4 && DordaniaRoomPageManager.Instance.STEP_5 ) {

            firstMenu.Find("Mask").GetComponent<UITouchScale>().enabled = true;
            firstMenu.Find("Mask").GetComponent<ToolIconButton>().enabled = true;

            firstMenu.Find("Mask/lock").gameObject.SetActive(false);
        }

        // Runs after every step, whether or not this call finished the level.
        DordaniaRoomPageManager.Instance.CheckLevelComplete(true);

    }

    void SetCompelteState(string child, float delay = 0.5f) {

        // The tick's scale as set in the scene is kept, set to zero and then grown back to. A tick
        // at (1,1,1) grows from nothing to full size over 0.5 seconds after the delay, and the
        // sound plays when it reaches full size.
        Vector3 complete = firstMenu.Find(child + "/complete").localScale;
        firstMenu.Find(child + "/complete").localScale = Vector3.zero;

        firstMenu.Find(child + "/complete").gameObject.SetActive(true);

        firstMenu.Find(child + "/complete").DOScale(complete, 0.5f).SetEase(Ease.InOutBack).SetDelay(delay).OnComplete(() => {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/dagou");
        }); 

    }

    public void ShowQuestion () {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");       
        question.DOAnchorPosX(51, 1.0f).SetEase(Ease.InOutBack);
    }

    public void HideQuestion () {
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        // Removes the block that the question handlers show just before calling this, once the 0.2
        // second slide-out ends.
        question.DOAnchorPosX(-1246, 0.2f).SetEase(Ease.InOutBack).OnComplete(() =>{
			     BlockLayer.Remove();
        });
    }

    public void OnClickQuestion2(Image img)
    {
        // Any image passed in is marked as read. Only the names "q1" and "q2" unlock list entries
        // 1 and 2, which means removing their lock overlay and turning their button scripts on.
        img.sprite = QuestRead;
        if(img.gameObject.name == "q1")
        {
            question.Find("question").GetChild(1).Find("lock").gameObject.SetActive(false);
            question.Find("question").GetChild(1).GetComponent<ToolIconButton>().enabled = true;
            question.Find("question").GetChild(1).GetComponent<UITouchScale>().enabled = true;
        }
        if(img.gameObject.name == "q2")
        {
            question.Find("question").GetChild(2).Find("lock").gameObject.SetActive(false);
            question.Find("question").GetChild(2).GetComponent<ToolIconButton>().enabled = true;
            question.Find("question").GetChild(2).GetComponent<UITouchScale>().enabled = true;
        }
    }

    public void OnClickQuestion(GameObject quest) {
        currentQuest = quest;
        // Hides the question list so that only the chosen question shows. The answer handlers undo
        // this.
        question.Find("question").gameObject.SetActive(false);
        quest.SetActive(true);

    }

    public void OnClickQuestion1() {
        BlockLayer.Show("BlockLayer2");
        HideQuestion();
        // These coroutines run on the page manager's own MonoBehaviour, so they follow its
        // lifetime, not this controller's.
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.question1A());
    }

    public void OnClickQustion1A () {
        BlockLayer.Show("BlockLayer2");
        HideQuestion();
        // Closes the open question and restores the list so the panel is ready the next time it is
        // shown.
        currentQuest.SetActive(false);
        question.Find("question").gameObject.SetActive(true);
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.Answer1A());
    }

    public void OnClickQuestion1B () {
        BlockLayer.Show("BlockLayer2");
        HideQuestion();
        currentQuest.SetActive(false);
        question.Find("question").gameObject.SetActive(true);
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.question1B());
    }

    public void OnClickQuestion2() {
        BlockLayer.Show("BlockLayer2");
        HideQuestion();
        // Like OnClickQuestion1 and OnClickQuestion3, this leaves currentQuest and the question
        // list as they are.
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.question2A());
    }

    public void OnClickQuestion2A () {
        BlockLayer.Show("BlockLayer2");
        HideQuestion();
        currentQuest.SetActive(false);
        question.Find("question").gameObject.SetActive(true);
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.answer2A());
    }

    public void OnClickQuestion2B () {

		BlockLayer.Show("BlockLayer2");
        HideQuestion();
        currentQuest.SetActive(false);
        question.Find("question").gameObject.SetActive(true);
        // Starts question2B, not an answer coroutine, as OnClickQuestion1B does with question1B.
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.question2B());
    }

    public void OnClickQuestion3 () {
        BlockLayer.Show("BlockLayer2");
        HideQuestion();
        // Only the third question starts a coroutine, with no A or B handler here.
        DordaniaRoomPageManager.Instance.StartCoroutine(DordaniaRoomPageManager.Instance.question3());
    }
}
