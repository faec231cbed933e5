/*
 * Plays the first level through the test host as a player would. Taps go to world positions, drags
 * move the pointer in small steps, and CompleteStep is called directly where a test only needs the
 * state. The properties re-read the page singletons on every access, so they refer to the scene
 * loaded by Play. Each test starts from Play and checks step flags, menu positions, sprites,
 * logged audio and saved progress. Clean asserts that no errors or error lines were logged.
 */
using System.Collections.Generic;
using Bone2D;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level1Tests : WorldTest
{
    /// <summary>
    /// These are re-read on every use rather than cached, so each test sees the instances of its
    /// own freshly loaded scene.
    /// </summary>
    static DordaniaRoomPageManager Page { get { return DordaniaRoomPageManager.Instance; } }
    static DordaniaRoomUIController Ui { get { return Page.uiController; } }
    static CharactorDordania Dordania { get { return CharactorDordania.Instance; } }

    /// <summary>Loads the level and plays the intro until the first menu is in.</summary>
    static void Play()
    {
        Program.Register();
        Host.LoadScene("Level1");
        // 7.5 s covers the intro until the first menu has slid in.
        Host.Run(7.5f);
    }

    static void Tap(Transform t, float wait)
    {
        // The transform's position is passed to the pointer as it stands.
        Host.Tap(t.position);
        Host.Run(wait);
    }

    static Transform Tool(string name)
    {
        return Ui.firstMenu.Find(name);
    }

    /// <summary>Presses on from and drags through the points in small moves, then releases.</summary>
    static void Drag(Vector2 from, params Vector2[] points)
    {
        Host.PointerDown(from);
        Host.Step();
        foreach (Vector2 to in points)
        {
            // Each segment is split into eight moves, each followed by a step. From (0,0) to
            // (80,40) the pointer passes (10,5), (20,10) and so on up to (80,40), and the next
            // segment starts where this one ended.
            for (int i = 1; i <= 8; i++)
            {
                Host.PointerMove(Vector2.Lerp(from, to, i / 8f));
                Host.Step();
            }
            from = to;
        }
        Host.PointerUp(from);
        Host.Step();
    }

    static T Popup<T>() where T : Component
    {
        // GetComponentInChildren skips inactive objects and returns null once the popup is gone,
        // which tests use to check that it closed.
        return GameObject.FindGameObjectWithTag("Canvas").GetComponentInChildren<T>();
    }

    static void Clean()
    {
        Assert.Empty(Host.Errors);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("error:"));
    }

    /// <summary>Ticks steps 1 to 5 as the pizza, juice and clothes menus do.</summary>
    static void DressAndServe()
    {
        for (int step = 1; step <= 5; step++)
        {
            // Sets the steps directly without opening each menu. The 2 s run lets the menu react.
            Ui.CompleteStep(step);
        }
        Host.Run(2);
    }

    [Fact]
    public void J9_IntroThenDressUpTicksEachStep()
    {
        Play();
        Assert.Contains("audio play: Dordania/lv.1/1 - I better get everything ready before my friends come over", Host.Log);
        // After the intro the first menu rests at x 90 and the default shorts use the 01 texture.
        Assert.Equal(90, Ui.firstMenu.anchoredPosition.x, 1);
        Assert.Equal("Level1/Short/jeans_hip_01.png", Dordania.ShortDefault.GetComponent<SpriteMesh>().texture.name);

        Tap(Tool("Night"), 4.5f);
        Assert.Contains("audio play: Tools/lv.1/tool3", Host.Log);
        // Choosing pajamas2 and jeans2 and closing must show the shirt, switch the shorts to the
        // 02 texture and tick step 3.
        Tap(Ui.conten1.Find("pajamas2"), 0.3f);
        Tap(Ui.content2.Find("jeans2"), 0.3f);
        Tap(Ui.secondMenu.Find("CloseBtn"), 2);
        Assert.True(Dordania.Tshirt.gameObject.activeSelf);
        Assert.Equal("Level1/Short/jeans_hip_02.png", Dordania.ShortDefault.GetComponent<SpriteMesh>().texture.name);
        Assert.True(Page.STEP_3);
        Assert.True(Tool("Night/complete").gameObject.activeSelf);

        Tap(Tool("Slipper"), 4.5f);
        // Slippers and hairband tick steps 4 and 5, and the first menu returns to x 90.
        Tap(Ui.content3.Find("slipper1"), 0.3f);
        Tap(Ui.secondMenu.Find("CloseBtn"), 2);
        Tap(Tool("HairBand"), 4.5f);
        Tap(Ui.content4.Find("hairband2"), 0.3f);
        Tap(Ui.secondMenu.Find("CloseBtn"), 2);
        Assert.True(Dordania.ShoesSlotImgLeft.gameObject.activeSelf);
        Assert.True(Dordania.HandWear.gameObject.activeSelf);
        Assert.True(Page.STEP_4 && Page.STEP_5);
        Assert.True(Tool("HairBand/complete").gameObject.activeSelf);
        Assert.Equal(90, Ui.firstMenu.anchoredPosition.x, 1);
        Clean();
    }

    [Fact]
    public void J10_ToppingsInOrderThenTheOvenTickStep1()
    {
        Play();
        Tap(Tool("Pizza"), 5);
        var pizza = Popup<MakeupPizzaPopup>();
        Transform pan = pizza.PanRoot.transform;
        // The toppings must go onto the pan in this order. Each drop is given 2.5 s before that
        // topping has to be shown in the pan.
        foreach (string topping in new[] { "ham", "olives", "green_pepper", "tomato", "cheese" })
        {
            Drag(pizza.itemContent.transform.Find(topping).position, pan.position);
            Host.Run(2.5f);
            Assert.True(pan.Find(topping).gameObject.activeSelf);
        }
        Host.Run(2.5f);
        // Tapping BakeCloseImg and then the pan moves the pan under BakeRoot. BakeOpenImg and
        // BakeButtonOn start the bake, and 11 s later the pan's second child shows the baked
        // sprite.
        Tap(pizza.BakeCloseImg.transform, 1);
        Tap(pan, 2.5f);
        Assert.Same(pizza.BakeRoot.transform, pan.parent);
        Tap(pizza.BakeOpenImg.transform, 1);
        Tap(pizza.BakeButtonOn.transform, 11);
        Assert.Equal(pizza.pizza, pan.GetChild(1).GetComponent<Image>().sprite);
        // BakeComplete hides the oven. BtnComplete sets step 1, shows the tick and closes the
        // popup.
        Tap(pizza.BakeComplete.transform, 5);
        Assert.False(pizza.BakeRoot.activeSelf);
        Tap(pizza.BtnComplete.transform, 3);
        Assert.True(Page.STEP_1);
        Assert.True(Tool("Pizza/complete").gameObject.activeSelf);
        Assert.Null(Popup<MakeupPizzaPopup>());
        Clean();
    }

    [Fact]
    public void J11_FruitLidKnobAndPourTickStep2WithTheFruitsColour()
    {
        Play();
        Tap(Tool("FruitJuice"), 5);
        var juice = Popup<MakeupJuicePopup>();
        // Dropping the fruit named "2" into the juicer sets drinkColorIndex to 2 and tints the
        // glass water with drinkColor[2].
        Drag(juice.content1.Find("2").position, juice.JuicerWater.transform.position);
        Host.Run(1.5f);
        Assert.Equal(2, Page.drinkColorIndex);
        Assert.Equal(Page.drinkColor[2], juice.GlassWater.color);
        Drag(juice.Gai.position, juice.transform.Find("container/top").position);
        Host.Run(1.5f);
        // BtnOn fills the glass within 8 s and tapping the glass fills the cup within 5 s.
        // CompleteBtn then sets step 2 and tints the tool's icon with the same colour.
        Tap(juice.BtnOn, 8);
        Assert.Equal(1, juice.GlassWater.fillAmount, 2);
        Tap(juice.Glass, 5);
        Assert.Equal(1, juice.CupWater.fillAmount, 2);
        Tap(juice.CompleteBtn, 3);
        Assert.True(Page.STEP_2);
        Image icon = Tool("FruitJuice/Image/Image").GetComponent<Image>();
        Assert.True(icon.gameObject.activeSelf);
        Assert.Equal(Page.drinkColor[2], icon.color);
        Clean();
    }

    [Fact]
    public void J12_MaskDoneStoryPoursQuestionsCallThenMap()
    {
        Play();
        // An empty MapPage scene is registered so the level's ending has a scene to load.
        Host.RegisterScene("MapPage", () => { });
        DressAndServe();
        Tap(Tool("Mask"), 2.5f);
        Tap(Ui.content5.Find("mask1"), 1);
        PaintMask();
        Assert.True(Dordania.Mask.GetComponent<PaintCompleteChecker>().Progress >= 0.9f);
        Tap(Ui.secondMenu.Find("CloseBtn"), 3.5f);
        Assert.True(Page.STEP_6);
        // Step 6 must play its tool voice exactly once, and the done button slides in to x -70.
        Assert.Single(Host.Log, l => l == "audio play: Tools/lv.1/tool6");
        Assert.Equal(-70, Ui.btnDone.anchoredPosition.x, 1);

        Tap(Ui.btnDone, 6);
        Assert.Contains("audio play: Dordania/lv.1/2 - Coming in, girls", Host.Log);
        Drag(Page.Pizza.transform.Find("pizza").position, Page.Plane.transform.position);
        Host.Run(4.5f);
        Assert.NotNull(Page.Plane.transform.Find("pizza"));
        foreach (GameObject cup in new[] { Page.Cup1, Page.Cup2, Page.Cup3 })
        {
            Vector2 glass = Page.BigGlass.transform.position, target = cup.transform.position;
            // Each pour lifts the glass 220 px, carries it across at that height and lowers it
            // onto the cup, giving three drag segments.
            Drag(glass, glass + new Vector2(0, 220), new Vector2(target.x, glass.y + 220), target);
            Host.Run(8);
            Assert.Equal(1, cup.transform.GetChild(0).GetComponent<Image>().fillAmount, 2);
        }
        Host.Run(4);
        Assert.Equal(51, Ui.question.anchoredPosition.x, 1);

        Transform list = Ui.question.Find("question");
        // q2 stays disabled until q1 has been answered.
        Assert.False(list.Find("q2").GetComponent<ToolIconButton>().enabled);
        Tap(list.Find("q1"), 3);
        Tap(Ui.question.Find("answer1/A"), 4.5f);
        Assert.True(list.Find("q2").GetComponent<ToolIconButton>().enabled);
        Tap(list.Find("q2"), 3.5f);
        Tap(Ui.question.Find("answer2/B"), 4.5f);
        Tap(list.Find("q3"), 5.5f);
        Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 35);

        // Each line's first index must exceed the one before it. at starts at 0 and IndexOf gives
        // -1 for a missing line, so a missing or out-of-order line fails the test.
        int at = 0;
        foreach (string line in new[] { "Nicki/lv1/1 - What's your feeling towards Harry", "Dordania/lv.1/4 - Me I like him for sure。",
            "Jenny/lv.1/1 - Are you okay if he's with another girl", "Dordania/lv.1/7 - Another girl I don't know.",
            "Nicki/lv1/2 - Why not go movie with him and make it a date", "Sounds/Tools/Phone Ringing", "Harry/lv.1/lv.1 H1" })
        {
            int i = Host.Log.IndexOf("audio play: " + line);
            Assert.True(i > at, line);
            at = i;
        }
        Assert.True(Host.Log.IndexOf("scene: MapPage") > at);
        // Finishing saves CurrentLv 2 and marks Level1 with 1.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        Clean();
    }

    /// <summary>Drags the mask brush from where it waits across Dordania's mask, row by row over its checker.</summary>
    static void PaintMask()
    {
        var checker = Dordania.Mask.GetComponent<PaintCompleteChecker>();
        Transform mask = checker.transform;
        var points = new List<Vector2>();
        for (int row = 0; row < checker.gridCount; row++)
        {
            // Rows are sampled at their centres. With gridCount 4, row 0 gives (0.5/4 - 0.5) =
            // -0.375 of the height and row 3 gives +0.375.
            float y = ((row + 0.5f) / checker.gridCount - 0.5f) * checker.size.y;
            // Even rows go from the left edge to the right and odd rows go back, so the whole path
            // is one snaking stroke.
            foreach (float x in row % 2 == 0 ? new[] { -0.5f, 0.5f } : new[] { 0.5f, -0.5f })
            {
                // Local mask points go to world space and then to screen pixels for the pointer.
                points.Add(Camera.main.WorldToScreenPoint(mask.TransformPoint(new Vector3(x * checker.size.x, y, 0))));
            }
        }
        Drag(Ui.MaskTool.position, points.ToArray());
    }

    [Fact]
    public void ToppingDraggedOutOfOrderDoesNothing()
    {
        Play();
        Tap(Tool("Pizza"), 5);
        var pizza = Popup<MakeupPizzaPopup>();
        Transform cheese = pizza.itemContent.transform.Find("cheese");
        Vector3 start = cheese.position;
        // Cheese comes last in the topping order, so dropping it first must send it back to where
        // it started.
        Drag(start, pizza.PanRoot.transform.position);
        Host.Run(2);
        Assert.Equal(start, cheese.position);
        Assert.False(pizza.PanRoot.transform.Find("cheese").gameObject.activeSelf);
        // The first topping, ham, must still be draggable.
        Assert.True(pizza.itemContent.transform.Find("ham").GetComponent<UGUIDrag>().enabled);
    }

    [Fact]
    public void MaskStaysLockedUntilSteps1To5()
    {
        Play();
        for (int step = 1; step <= 4; step++)
        {
            Ui.CompleteStep(step);
        }
        Host.Run(2);
        Tap(Tool("Mask"), 2);
        // With only steps 1 to 4 done, the second menu stays at -120 and the lock stays shown.
        Assert.Equal(-120, Ui.secondMenu.anchoredPosition.x, 1);
        Assert.True(Tool("Mask/lock").gameObject.activeSelf);

        // Step 5 hides the lock at once, and the Mask tool then slides the menu in to 85.
        Ui.CompleteStep(5);
        Assert.False(Tool("Mask/lock").gameObject.activeSelf);
        Tap(Tool("Mask"), 2);
        Assert.Equal(85, Ui.secondMenu.anchoredPosition.x, 1);
    }

    [Fact]
    public void SecondQuestionOrAnswerWhileOnePlaysIsIgnored()
    {
        Play();
        Ui.ShowQuestion();
        Host.Run(1.5f);
        Transform list = Ui.question.Find("question");
        Tap(list.Find("q1"), 0.5f);
        Assert.True(Page.IsInAnim);
        // While IsInAnim is true, an answer and another question are invoked directly. Neither may
        // log its voice line, and afterwards the panel is back at 51.
        Ui.question.Find("answer1/A").GetComponent<Button>().onClick.Invoke();
        list.Find("q3").GetComponent<ToolIconButton>().onClickEvent.Invoke();
        Host.Run(3);
        Assert.DoesNotContain("audio play: Dordania/lv.1/4 - Me I like him for sure。", Host.Log);
        Assert.DoesNotContain("audio play: Nicki/lv1/2 - Why not go movie with him and make it a date", Host.Log);
        Assert.False(Page.IsInAnim);
        Assert.Equal(51, Ui.question.anchoredPosition.x, 1);
    }

    [Fact]
    public void MaskSpriteSentToTheRoomViewIsIgnored()
    {
        Play();
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one * 0.5f, 100);
        // A Mask sprite sent to the view's loader must leave the mask hidden and its sprite
        // unchanged.
        Page.viewController.LoadShoesComplete(CharactorData.CharactorPart.Mask, sprite);
        Assert.False(Dordania.Mask.gameObject.activeSelf);
        Assert.NotEqual(sprite, Dordania.Mask.GetComponent<SpriteRenderer>().sprite);
    }
}
