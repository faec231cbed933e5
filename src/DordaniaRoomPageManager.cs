/*
 * Drives one story level: Dordania enters and sits, a pizza is dragged onto a plate, a drink is
 * poured into three cups, Nicki and Jenny question her, and a phone call ends the level and loads
 * the map. Control passes through coroutines chained by callbacks. OnClickComplete starts
 * ShowStory, dropping the pizza calls OnDragPizzaComplete, and each glass drop calls
 * OnClickBigGlass. After the third pour, uiController.ShowQuestion runs, and each question or
 * answer coroutine calls it again until question3 starts ShowStory4. Shared state is the static
 * Instance, the cupStep pour counter and the IsInAnim flag. Timing rests on fixed WaitForSeconds
 * delays matched to tween lengths and voice clips.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DordaniaRoomPageManager : GamePageManager
{
    /// <summary>
    /// Set in Awake. ShowStory2 reads the drink colours through it, so it must be assigned before
    /// the pizza is dropped.
    /// </summary>
    public static DordaniaRoomPageManager Instance;

    public ParticleSystem SmallStarParticle;

    public DordaniaRoomUIController uiController;
    public DordaniaRoomGameViewController viewController;

    public DragonBones.UnityArmatureComponent Nicki, Jenny;

    /// <summary>
    /// Palette for the drink liquid. ShowStory2 applies drinkColor[drinkColorIndex] to the glass's
    /// three child images and to each cup's fill, so the index must lie within the array.
    /// </summary>
    public Color[] drinkColor;
    public int drinkColorIndex;

    /// <summary>
    /// Guard shared by every question and answer coroutine: one that starts while it is true exits
    /// at once. question3 leaves it true after starting ShowStory4, so no later dialogue coroutine
    /// can run.
    /// </summary>
    public bool IsInAnim = false;

    public GameObject Pizza, Plane;
    public GameObject BigGlass, Cup1, Cup2, Cup3;
    public GameObject Quest1, Quest2, Quest3, Done;
    public GameObject HarryText;


    public GameObject PizzaNotice;
    public GameObject DrinkNotice;

    /// <summary>
    /// Counts calls to OnClickBigGlass. ShowStory3 moves on to the closing dialogue only when it
    /// reads exactly 3.
    /// </summary>
    private int cupStep = 0;

    private void Awake()
    {
        // With multi-touch off, Input reports a single touch, so a second finger does not add a
        // parallel touch during the drag sequences.
        Input.multiTouchEnabled = false;
        Instance = this;
    }

    protected override void Init()
    {
    }

    public void DFPAdsCompleteCallback(int adsType)
    {
    }

    /// <summary>
    /// The position is local to the particle's parent, so callers pass a local position, not a
    /// world one.
    /// </summary>
    public void PlayParticle(Vector3 pos)
    {
        SmallStarParticle.transform.localPosition = pos;
        SmallStarParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/UI/congratulations");
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_girlstalk", false);
        // The intro coroutine belongs to viewController but is started on this component, so it
        // stops if this manager's object is deactivated.
        StartCoroutine(viewController.ShowDordania());
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockDecoration();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevel();
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        // All six step flags must be set. Only then does the Done button slide in to x = -70;
        // OnClickComplete slides it back out to x = 80.
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5 && STEP_6)
        {
            uiController.btnDone.DOAnchorPosX(-70, 0.5f);
            return true;
        }

        return false;
    }

    private IEnumerator ShowStory()
    {
        // Input stays blocked through the menu hiding, Dordania's line and the camera pan.
        BlockLayer.Show("BlockLayer2");

        yield return new WaitForSeconds(1);

        uiController.HideFirstMenu();
        uiController.HideSecondMenu();

        yield return new WaitForSeconds(1);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/2 - Coming in, girls");
        viewController.dordania.GetComponent<Animator>().Play("lv1_2");
        CharactorDordania.Instance.ShowTextWithEnter("Coming in, girls.", 2);

        yield return new WaitForSeconds(2);
        CharactorDordania.Instance.Mask.gameObject.SetActive(false);

        float xmove = 13.26f;
        // The pan target scales with the view's x scale relative to 0.88. At 0.88 the camera goes
        // to 13.26; at 0.66 it goes to 13.26 × 0.75 = 9.945.
        xmove = xmove * viewController.transform.localScale.x / 0.88f;
        Camera.main.transform.DOLocalMoveX(xmove, 0.5f);

        yield return new WaitForSeconds(0.2f);

        // Dordania is placed at the sitting spot while the camera is still panning, so the jump in
        // position is less visible.
        viewController.charactor.localPosition = new Vector3(15f, -1.42f, 0);
        viewController.dordania.GetComponent<Animator>().Play("lv1_dordania_sit");
        CharactorDordania.Instance.HideShoes();

        yield return new WaitForSeconds(1);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        // The plane slides in first and the pizza follows in its completion callback. The hint
        // appears only when the pizza has arrived.
        Plane.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-122, -152), 0.5f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
            Pizza.GetComponent<RectTransform>().DOAnchorPos(new Vector2(98, -354), 0.5f).OnComplete(() =>
            {
                PizzaNotice.gameObject.SetActive(true);
            });
        });

        // Input is released right after the tweens start, about a second before the hint shows,
        // not when they finish.
        BlockLayer.Remove();
    }

    public void OnDragPizzaComplete(CollisionTriggerTool tool)
    {
        PizzaNotice.gameObject.SetActive(false);
        // The hint is hidden before the serving sequence starts, so it never overlaps the moving
        // plate.
        StartCoroutine(ShowStory2(tool));
    }

    private IEnumerator ShowStory2(CollisionTriggerTool tool)
    {
        // The glass's three child images and each cup's fill get the same colour before they come
        // on screen, so every pour matches.
        BigGlass.transform.GetChild(0).GetComponent<Image>().color = Instance.drinkColor[Instance.drinkColorIndex];
        BigGlass.transform.GetChild(1).GetComponent<Image>().color = Instance.drinkColor[Instance.drinkColorIndex];
        BigGlass.transform.GetChild(2).GetComponent<Image>().color = Instance.drinkColor[Instance.drinkColorIndex];

        Cup1.transform.GetChild(0).GetComponent<Image>().color = Instance.drinkColor[Instance.drinkColorIndex];
        Cup2.transform.GetChild(0).GetComponent<Image>().color = Instance.drinkColor[Instance.drinkColorIndex];
        Cup3.transform.GetChild(0).GetComponent<Image>().color = Instance.drinkColor[Instance.drinkColorIndex];

        // The dropped item is locked and reparented to the plane, then tweened to its anchor.
        // SetParent keeps world scale by default, so localScale is reset to one before and after
        // the tween.
        tool.drager.enabled = false;
        tool.drager.dragTarget.transform.SetParent(Plane.transform);
        tool.drager.dragTarget.transform.localScale = Vector3.one;
        tool.drager.dragTarget.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 0),0.5f).OnComplete(() =>
        {
            tool.drager.dragTarget.transform.localScale = Vector3.one;
        });
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/mian fen");
        yield return new WaitForSeconds(1f);
        // The plane shrinks to 40% and moves aside while the pizza slides off to x = 806, making
        // room for the cups.
        Plane.transform.DOScale(Vector3.one*0.4f, 0.5f);
        Plane.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-36, -326), 0.5f);
        Pizza.GetComponent<RectTransform>().DOAnchorPosX(806, 0.2f);

        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        // Cups enter right to left with delays of 0, 0.3 and 0.5 s. Only the tweens are delayed,
        // so the three swing sounds start together.
        Cup3.GetComponent<RectTransform>().DOAnchorPosX(67, 0.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        Cup2.GetComponent<RectTransform>().DOAnchorPosX(-62, 0.5f).SetDelay(0.3f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        Cup1.GetComponent<RectTransform>().DOAnchorPosX(-192, 0.5f).SetDelay(0.5f);

        // 1.5 s covers the last cup's 0.5 s delay plus its 0.5 s tween before the glass enters.
        yield return new WaitForSeconds(1.5f);
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        BigGlass.GetComponent<RectTransform>().DOAnchorPosX(233, 0.5f).OnComplete(() =>
        {
            DrinkNotice.SetActive(true);
        });
    }


    public void HideObj(GameObject obj)
    {
        obj.SetActive(false);
    }


    public void OnClickBigGlass(CollisionTriggerTool tool)
    {
        print(tool.currentCollider.gameObject.name);
        // Dragging is turned off for the pour. The counter is raised before the coroutine starts,
        // so ShowStory3 already sees the new count.
        tool.drager.enabled = false;
        cupStep++;

        StartCoroutine(ShowStory3(tool));
    }

    /// <summary>
    /// Pours into the cup the glass hit, chosen by the collider's object name. A name other than
    /// Cup1, Cup2 or Cup3 skips the pour but still returns the glass, checks cupStep and clears the
    /// collider entry.
    /// </summary>
    private IEnumerator ShowStory3(CollisionTriggerTool tool)
    {
        BlockLayer.Show("BlockLayer2");
        // Shared fill counter. The cup names differ, so only one branch runs per call and
        // whichever matches starts with it at 0.
        float i = 0;
        if (tool.currentCollider.gameObject.name.Equals("Cup1"))
        {
            // The glass moves above Cup1 (x = -25; Cup2 uses 110 and Cup3 uses 237) and tilts 79
            // degrees.
            BigGlass.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-25, -182), 0.5f);

            yield return new WaitForSeconds(0.5f);

            BigGlass.transform.DOLocalRotate(new Vector3(0, 0, 79), 0.5f);
            yield return new WaitForSeconds(0.3f);
            // Child 0 is shown while upright and child 1 while tilted; they swap 0.3 s into the
            // tilt.
            BigGlass.transform.GetChild(0).gameObject.SetActive(false);
            BigGlass.transform.GetChild(1).gameObject.SetActive(true);
            AudioManager.Instance.PlayMusic("Sounds/Tools/drink_use");
            // Child 2 fills from origin 1 in 0.1 steps every 0.1 s, about one second. The cup's
            // own fill then rises the same way.
            BigGlass.transform.GetChild(2).GetComponent<Image>().fillOrigin = 1;
            while (i<1)
            {
                i += 0.1f;
                BigGlass.transform.GetChild(2).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            i = 0;
            while (i < 1)
            {
                i += 0.1f;
                Cup1.transform.GetChild(0).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            i = 1;
            // With the origin switched to 0, child 2 empties from the end opposite to where it
            // filled, in 0.2 steps, roughly half a second.
            BigGlass.transform.GetChild(2).GetComponent<Image>().fillOrigin = 0;
            while (i > 0)
            {
                i -= 0.2f;
                BigGlass.transform.GetChild(2).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }
            // The sound was started with PlayMusic, so it is ended here by its path.
            AudioManager.Instance.StopMusicByPath("Sounds/Tools/drink_use");

            BigGlass.transform.DOLocalRotate(Vector3.zero, 0.5f);
            yield return new WaitForSeconds(0.3f);
            BigGlass.transform.GetChild(0).gameObject.SetActive(true);
            BigGlass.transform.GetChild(1).gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
        }

        if (tool.currentCollider.gameObject.name.Equals("Cup2"))
        {
            // Same pour as Cup1, at x = 110. Here the glass children swap back right after the
            // return rotation starts, without the 0.3 s wait.
            BigGlass.GetComponent<RectTransform>().DOAnchorPos(new Vector2(110, -182), 0.5f);

            yield return new WaitForSeconds(0.5f);

            BigGlass.transform.DOLocalRotate(new Vector3(0, 0, 79), 0.5f);
            yield return new WaitForSeconds(0.3f);
            BigGlass.transform.GetChild(0).gameObject.SetActive(false);
            BigGlass.transform.GetChild(1).gameObject.SetActive(true);
            AudioManager.Instance.PlayMusic("Sounds/Tools/drink_use");
            BigGlass.transform.GetChild(2).GetComponent<Image>().fillOrigin = 1;
            
            while (i < 1)
            {
                i += 0.1f;
                BigGlass.transform.GetChild(2).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            i = 0;
            while (i < 1)
            {
                i += 0.1f;
                Cup2.transform.GetChild(0).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }
            BigGlass.transform.GetChild(2).GetComponent<Image>().fillOrigin = 0;
            i = 1;
            while (i > 0)
            {
                i -= 0.2f;
                BigGlass.transform.GetChild(2).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            AudioManager.Instance.StopMusicByPath("Sounds/Tools/drink_use");
            BigGlass.transform.DOLocalRotate(Vector3.zero, 0.5f);

            BigGlass.transform.GetChild(0).gameObject.SetActive(true);
            BigGlass.transform.GetChild(1).gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
        }

        if (tool.currentCollider.gameObject.name.Equals("Cup3"))
        {
            // Same pour again, at x = 237, ending the same way as the Cup2 branch.
            BigGlass.GetComponent<RectTransform>().DOAnchorPos(new Vector2(237, -182), 0.5f);

            yield return new WaitForSeconds(0.5f);

            BigGlass.transform.DOLocalRotate(new Vector3(0, 0, 79), 0.5f);
            yield return new WaitForSeconds(0.3f);
            BigGlass.transform.GetChild(0).gameObject.SetActive(false);
            BigGlass.transform.GetChild(1).gameObject.SetActive(true);
            AudioManager.Instance.PlayMusic("Sounds/Tools/drink_use");
            BigGlass.transform.GetChild(2).GetComponent<Image>().fillOrigin = 1;
            while (i < 1)
            {
                i += 0.1f;
                BigGlass.transform.GetChild(2).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            i = 0;
            while (i < 1)
            {
                i += 0.1f;
                Cup3.transform.GetChild(0).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            BigGlass.transform.GetChild(2).GetComponent<Image>().fillOrigin = 0;
            i = 1;
            while (i > 0)
            {
                i -= 0.2f;
                BigGlass.transform.GetChild(2).GetComponent<Image>().fillAmount = i;
                yield return new WaitForSeconds(0.1f);
            }

            AudioManager.Instance.StopMusicByPath("Sounds/Tools/drink_use");
            BigGlass.transform.DOLocalRotate(Vector3.zero, 0.5f);

            BigGlass.transform.GetChild(0).gameObject.SetActive(true);
            BigGlass.transform.GetChild(1).gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
        }

        // Dragging comes back only after the pour animation has finished.
        tool.drager.enabled = true;
        tool.drager.BackPosition(-1);

        yield return new WaitForSeconds(1f);

        // After the third pour the glass leaves to x = 602 and the cups gather at half size.
        // Dordania's line plays for 2.5 s, then the question menu opens.
        if (cupStep == 3)
        {
            BigGlass.GetComponent<RectTransform>().DOAnchorPosX(602, 0.5f);
            Cup1.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-187,-272), 0.5f);
            Cup1.transform.DOScale(Vector3.one * 0.5f, 0.5f);
            Cup2.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-6,-199), 0.5f);
            Cup2.transform.DOScale(Vector3.one * 0.5f, 0.5f);
            Cup3.GetComponent<RectTransform>().DOAnchorPos(new Vector2(122,-289), 0.5f);
            Cup3.transform.DOScale(Vector3.one * 0.5f, 0.5f);

            yield return new WaitForSeconds(2);
            AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/3 - I feel bad these days");
            viewController.dordania.GetComponent<Animator>().Play("lv1_3");
            CharactorDordania.Instance.ShowTextWithEnter("I feel bad these \ndays.", 2.5f, true, true);

            yield return new WaitForSeconds(2.5f);

            uiController.ShowQuestion();
        }

        // The entry for the cup just used is set to null in tool.colliders. Entries already null
        // are skipped by the check.
        for (int a = 0; a < tool.colliders.Length; a++)
        {
            if (tool.colliders[a]!=null && tool.colliders[a].transform == tool.currentCollider.transform)
            {
                tool.colliders[a] = null;
            }
        }

        // Input is released only now, after the pour and any closing dialogue.
        BlockLayer.Remove();
    }

    /// <summary>
    /// Nicki's question: her voice, DragonBones clip and bubble run for 1.5 s, then she returns to
    /// her idle loop and the menu shows again. Like every question and answer here it is an
    /// iterator, so it does nothing unless run with StartCoroutine.
    /// </summary>
    public IEnumerator question1A()
    {
        if (IsInAnim)
        { yield break;}
        IsInAnim = true;

        AudioManager.Instance.PlaySoundEffect("Nicki/lv1/1 - What's your feeling towards Harry");
        Nicki.animation.Play("nic_lv1_1", -1);
        StartCoroutine(ShowText(Nicki.transform.parent.Find("text"), "What's your feeling \ntowards Harry.", 1.5f));
        yield return new WaitForSeconds(1.5f);
        Nicki.animation.Play("nic_sit_breath", -1);

        uiController.ShowQuestion();
        IsInAnim = false;
    }

    /// <summary>
    /// Dordania's reply to Nicki's question. It holds the guard for the 3 s of her line, then shows
    /// the menu again.
    /// </summary>
    public IEnumerator Answer1A()
    {
        if (IsInAnim)
        { yield break; }
        IsInAnim = true;

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/4 - Me I like him for sure。");
        viewController.dordania.GetComponent<Animator>().Play("lv1_4");
        CharactorDordania.Instance.ShowTextWithEnter("Me? I like him \nfor sure.", 3, true, true);
        yield return new WaitForSeconds(3);

        uiController.ShowQuestion();
        IsInAnim = false;
    }

    public IEnumerator question1B()
    {
        if (IsInAnim)
        { yield break; }
        IsInAnim = true;

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/5 - Me After so many things, I'm really not sure what my feelings are towards him");
        viewController.dordania.GetComponent<Animator>().Play("lv1_5");
        // The long line is split into two bubbles shown for 4 and 2 s, and the 6 s wait equals
        // their sum.
        CharactorDordania.Instance.ShowText(new[] { "Me? After so many \nthings, I'm really \nnot sure what my ", "feelings are towards \nhim." }, new[] { 4, 2f }, true);
        yield return new WaitForSeconds(6f);

        uiController.ShowQuestion();
        IsInAnim = false;
    }


    /// <summary>
    /// Jenny's question, built like question1A but timed to her 1.8 s line.
    /// </summary>
    public IEnumerator question2A()
    {
        if (IsInAnim)
        { yield break; }
        IsInAnim = true;

        AudioManager.Instance.PlaySoundEffect("Jenny/lv.1/1 - Are you okay if he's with another girl");
        Jenny.animation.Play("jenny_lv1_1", -1);
        StartCoroutine(ShowText(Jenny.transform.parent.Find("text"), "Are you okay if he's \nwith another girl.", 1.8f));
        yield return new WaitForSeconds(1.8f);
        Jenny.animation.Play("jenny_sit_breath", -1);

        uiController.ShowQuestion();
        IsInAnim = false;
    }

    public IEnumerator answer2A()
    {
        if (IsInAnim)
        { yield break; }
        IsInAnim = true;

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/6 - No way! I can't take it");
        viewController.dordania.GetComponent<Animator>().Play("lv1_6");
        CharactorDordania.Instance.ShowTextWithEnter("No way! I can't \ntake it.", 3, true, true);
        yield return new WaitForSeconds(3);

        uiController.ShowQuestion();
        IsInAnim = false;
    }

    public IEnumerator question2B()
    {
        if (IsInAnim)
        { yield break; }
        IsInAnim = true;


        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/7 - Another girl I don't know.");
        // The bubble is shown before the animator clip starts; both run within the same 3 s wait.
        CharactorDordania.Instance.ShowTextWithEnter("Another girl? \nI don't know...", 3, true, true);
        viewController.dordania.GetComponent<Animator>().Play("lv1_7");
        yield return new WaitForSeconds(3);

        uiController.ShowQuestion();
        IsInAnim = false;
    }

    /// <summary>
    /// Ends the dialogue: Nicki suggests a date, Dordania replies, then ShowStory4 runs the ending
    /// without waiting for the menu.
    /// </summary>
    public IEnumerator question3()
    {
        if (IsInAnim)
        {
            yield break;
        }
        IsInAnim = true;

        AudioManager.Instance.PlaySoundEffect("Nicki/lv1/2 - Why not go movie with him and make it a date");
        Nicki.animation.Play("nic_lv1_2", -1);
        StartCoroutine(ShowText(Nicki.transform.parent.Find("text"), "Why not go movie with \nhim and make it a date.", 2.3f));
        yield return new WaitForSeconds(2.3f);
        Nicki.animation.Play("nic_sit_breath", -1);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/8 - You guys really think it's gonna work");
        viewController.dordania.GetComponent<Animator>().Play("lv1_8");
        CharactorDordania.Instance.ShowText(new[] {"You guys really \nthink it's gonna \nwork?"},
            new[] {3f}, true, true);

        yield return new WaitForSeconds(3);
        StartCoroutine(ShowStory4());
        IsInAnim = true;
    }

    public void OnClickComplete()
    {
        // The story starts first and the Done button then slides out to x = 80, so it cannot be
        // pressed twice during the intro.
        StartCoroutine(ShowStory());
        uiController.btnDone.DOAnchorPosX(80, 0.2f);
    }

    /// <summary>
    /// Closing scene with no input block and no guard of its own. The friends speak, Dordania
    /// calls, Harry's lines show in HarryText, then progress is saved and the map loads.
    /// </summary>
    IEnumerator ShowStory4()
    {
        AudioManager.Instance.PlaySoundEffect("Jenny/lv.1/2 - Yea, tell him your feelings");
        Jenny.animation.Play("jenny_lv1_2", -1);
        StartCoroutine(ShowText(Jenny.transform.parent.Find("text"), "Yea, tell him your \nfeelings.", 1.8f));
        // The wait is 0.3 s longer than Jenny's 1.8 s bubble, so her bubble hides before Nicki
        // speaks.
        yield return new WaitForSeconds(2.1f);
        Jenny.animation.Play("jenny_sit_breath", -1);

        AudioManager.Instance.PlaySoundEffect("Nicki/lv1/3 - I think Harry likes you, too");
        Nicki.animation.Play("nic_lv1_3", -1);
        StartCoroutine(ShowText(Nicki.transform.parent.Find("text"), "I think Harry likes you, \ntoo.", 1.8f));
        yield return new WaitForSeconds(1.8f);
        Nicki.animation.Play("nic_sit_breath", -1);

        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/9 - Okay...let me call him");
        viewController.dordania.GetComponent<Animator>().Play("lv1_9");
        CharactorDordania.Instance.ShowTextWithEnter("Okay...let me \ncall him.", 3, true, true);
        yield return new WaitForSeconds(3);
        CharactorDordania.Instance.PlayAnimation("lv1_phone_breath");

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
        // Two 2 s rings separate Dordania's call from Harry's answer.
        yield return new WaitForSeconds(2);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
        yield return new WaitForSeconds(2);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/10 - Are you asleep already Let's go to a movie tomorrow night");
        viewController.dordania.GetComponent<Animator>().Play("lv1_10");
        CharactorDordania.Instance.ShowText(new[] {"Are you asleep \nalready? Let's go to \na movie tomorrow ", "night."},
            new[] {3f,1f}, true, true);
        yield return new WaitForSeconds(4);

        AudioManager.Instance.PlaySoundEffect("Harry/lv.1/lv.1 H1");
        StartCoroutine(ShowText(HarryText.transform, "Not yet. Sure. Let's meet \nat 8 o'clock at the cinema \ngate.", 5));
        yield return new WaitForSeconds(5f);

        AudioManager.Instance.PlaySoundEffect("Harry/lv.1/lv.1 H2");
        StartCoroutine(ShowText(HarryText.transform, "Have a nice sleep.", 1.5f));
        yield return new WaitForSeconds(1.5f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/11 - You too");
        viewController.dordania.GetComponent<Animator>().Play("lv1_11");
        CharactorDordania.Instance.ShowTextWithEnter("You too.", 1, true, true);
        yield return new WaitForSeconds(1);

        // Progress only goes up: if currentLv is already 2 or more, it and the save are left
        // untouched.
        if (UnlockManager.currentLv < 2)
        {
            UnlockManager.currentLv = 2;
            UnlockManager.instance.SaveCurrentlv();
        }
        float xmove = 13.4f;
        // Same scaling as the intro pan: 13.4 at scale 0.88 and 10.05 at 0.66. This places the
        // finish particle at the seated scene.
        xmove = xmove * viewController.transform.localScale.x / 0.88f;
        levelfinishParticle.transform.localPosition = new Vector3(xmove, 0.4f, 0);
        levelfinishParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/magicfinish");
        yield return new WaitForSeconds(2);
        // Dordania's look is saved and her shoes are restored before the map loads. This undoes
        // HideShoes from the intro.
        CharactorDordania.Instance.SaveChractor();
        CharactorDordania.Instance.ShowShoes();
        // Loading.Create comes last, so the look and the level record are saved before the page
        // changes.
        UnlockManager.instance.SaveLevelPlay("Level1");
        Loading.Create("MapPage");
    }

    //成功
    public void ShowStoryComplete()
    {
        // Public entry that only starts ShowLevelComplete, for callers that cannot start a
        // coroutine themselves.
        StartCoroutine(ShowLevelComplete());
    }

    /// <summary>
    /// Raises the unlocked map level to 2 in both the shared page data and UnlockManager, only if
    /// it is lower. It then records a completion and opens the present popup after a 0.1 s beat.
    /// </summary>
    private IEnumerator ShowLevelComplete()
    {
        if (UnlockManager.instance.GetUnlockMapLevel() < 2)
        {
            BasePageManager.sharedData["UnlockedMap"] = 2;
            UnlockManager.instance.SetMapLevel(2);
        }

        UnlockManager.instance.SaveLvCompleteCount();

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        yield return new WaitForSeconds(0.1f);

        BasePopUp.Show<PresentPopupController>("PresentPopup");
    }

    /// <summary>
    /// Pops up a text bubble. The root's scale on entry is the target size, so the root must be at
    /// full size when called; it is zeroed, shown and tweened back over 0.5 s.
    /// </summary>
    private IEnumerator ShowText(Transform textroot, string content, float time)
    {
        var scale = textroot.localScale;
        textroot.localScale = Vector3.zero;
        textroot.gameObject.SetActive(true);
        textroot.DOScale(scale, 0.5f).SetEase(Ease.InOutBack);
        textroot.GetChild(0).GetComponent<TextMesh>().text = content;
        // The mesh renderer is put on the Popup sorting layer at order 10, so the 3D TextMesh
        // sorts with the 2D sprites rather than on its default layer.
        textroot.GetChild(0).GetComponent<MeshRenderer>().sortingLayerName = "Popup";
        textroot.GetChild(0).GetComponent<MeshRenderer>().sortingOrder = 10;

        yield return new WaitForSeconds(time);
        // The root is hidden after time seconds. Callers wait the same time before the next line,
        // so bubbles on one root do not overlap.
        textroot.gameObject.SetActive(false);
    }
}
