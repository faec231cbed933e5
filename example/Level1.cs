/*
 * Registers the Level1 scene and its two popup prefabs, and builds each of them in code. The scene
 * builder lays out a scaled world view with the characters, a full-screen story layer of drag
 * pieces, and a UI root whose menus and panels start hidden or off screen. Clicks and drags are
 * wired as persistent listeners to the page, view, UI controller or popup. Drags only fire over a
 * Collider2D, so every drop target first goes through Box. The popup builders wire each stage of
 * pizza or juice making, and most stages start disabled or hidden.
 */
using System;
using DragonBones;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene Level1 (Dordania's room): dress-up menus and the mask tool, the pizza and drinks served to Nicki and Jenny,
/// the question panel, the phone call; and its popups MakePizzaPopup and MakeJuicePopup.
/// </summary>
public static class Level1Scene
{
    public static void Register()
    {
        Host.RegisterScene("Level1", Build);
        Host.RegisterPrefab("MakePizzaPopup", BuildPizza);
        Host.RegisterPrefab("MakeJuicePopup", BuildJuice);
    }

    static void Build()
    {
        // The characters are made before the camera and canvas.
        Prefabs.EnsureCharacters();
        Canvas canvas = Kit.Stage();
        var page = Kit.Add<DordaniaRoomPageManager>("DordaniaRoomPageManager");
        // Indexed by the fruit dropped in the juicer (fruit objects "0" to "3").
        page.drinkColor = new[] { new Color(1, 0.5f, 0), new Color(0.9f, 0.1f, 0.2f), new Color(1, 0.9f, 0.2f), new Color(0.5f, 0.2f, 0.6f) };
        page.levelfinishParticle = Kit.Particle("levelfinishParticle", null);

        // The room is wider than the screen: Dordania walks in on the left; the camera pans right to where the girls sit.
        var view = Kit.Add<DordaniaRoomGameViewController>("GameView");
        // The x positions below are in the view's local units, so each lands at 0.88 of that
        // distance on screen.
        view.transform.localScale = new Vector3(0.88f, 0.88f, 1);
        page.viewController = view;
        view.charactor = Kit.Go("charactor", view.transform, -10, -1.42f).transform;
        page.SmallStarParticle = Kit.Particle("SmallStarParticle", view.transform);
        // Each name/seconds pair after the breath clip becomes an animation. Nicki gets three
        // clips of 1.5, 2.3 and 1.8 seconds, and Jenny gets two of 1.8 seconds.
        page.Nicki = Friend<CharactorNicki>("Nicki", view.transform, 11, "nic_sit_breath", "nic_lv1_1", 1.5f, "nic_lv1_2", 2.3f, "nic_lv1_3", 1.8f);
        page.Jenny = Friend<CharactorJenny>("Jenny", view.transform, 19, "jenny_sit_breath", "jenny_lv1_1", 1.8f, "jenny_lv1_2", 1.8f);
        // Harry's bubble hangs straight off the view at x 15, between the seats at 11 and 19,
        // rather than on a seat.
        page.HarryText = Bubble("HarryText", view.transform, 15, 4).gameObject;

        // What is served once Done is pressed; each piece waits off screen.
        RectTransform story = Kit.Ui("Story", canvas.transform, 0, 0, Screen.width, Screen.height);
        // The Plane gets a 300 × 200 collider, the size of its rect, because it is the pizza's
        // drop target. It starts at y -600, below the screen.
        page.Plane = Box(Kit.Image("Plane", story, -122, -600, 300, 200)).gameObject;
        page.Pizza = Kit.Image("Pizza", story, 900, -354, 260, 160).gameObject;
        // The drag sits on the pizza child, so that child moves and the Pizza parent stays put.
        // OnDragPizzaComplete fires once the child is over the Plane's collider.
        Drag(Kit.Image("pizza", page.Pizza.transform, 0, 20, 200, 120), page.OnDragPizzaComplete, page.Plane.transform);
        page.PizzaNotice = Hint("PizzaNotice", story, 98, -200);
        // The three cups start at the same spot, (-800, -250), and each gets its own collider so
        // the big glass can be dropped on any of them.
        page.Cup1 = Cup("Cup1", story);
        page.Cup2 = Cup("Cup2", story);
        page.Cup3 = Cup("Cup3", story);
        Image glass = Kit.Image("BigGlass", story, 800, -182, 120, 160);
        Kit.Image("glass", glass.transform, 0, 0, 120, 160);
        // The pour image starts hidden, while the glass and juice images are shown.
        Kit.Image("pour", glass.transform, 0, 0, 120, 160).gameObject.SetActive(false);
        Kit.Image("juice", glass.transform, 0, -10, 100, 130);
        // Any of the three cup colliders raises OnClickBigGlass with the glass's trigger tool.
        Drag(glass, page.OnClickBigGlass, page.Cup1.transform, page.Cup2.transform, page.Cup3.transform);
        page.BigGlass = glass.gameObject;
        page.DrinkNotice = Hint("DrinkNotice", story, 233, -40);

        RectTransform uiRoot = Kit.Ui("UI", canvas.transform, 0, 0, Screen.width, Screen.height);
        var ui = uiRoot.gameObject.AddComponent<DordaniaRoomUIController>();
        page.uiController = ui;
        // The three mask sprites and the read-state question sprite are blank placeholders.
        ui.Mask = new[] { Kit.Blank(), Kit.Blank(), Kit.Blank() };
        ui.QuestRead = Kit.Blank();
        // One 40 × 40 badge is shared by every video-locked item below.
        Sprite badge = Kit.Blank(40, 40);

        // Second-menu contents, parked under the controller until a tool opens them.
        ui.conten1 = Content(uiRoot, "pajamas", badge, view.OnChangeTshirt);
        ui.content3 = Content(uiRoot, "slipper", badge, view.OnChangeShoes);
        ui.content4 = Content(uiRoot, "hairband", badge, view.OnChangeHandWear);
        // The mask items get two handlers, so each click calls OnChangeMask and then
        // OnclickMaskItem, both with the item's number.
        ui.content5 = Content(uiRoot, "mask", badge, view.OnChangeMask, ui.OnclickMaskItem);

        // Anchor pins the menu to the left edge, and the offset of -148 puts its 140-wide rect
        // fully past that edge, from -218 to -78.
        ui.firstMenu = Anchor(Kit.Ui("firstMenu", uiRoot, -148, 0, 140, 720), 0, 0.5f);
        // The tools are spaced 100 apart, from y 250 for Pizza down to -250 for Mask.
        ToolIconButton pizza = Tool(ui.firstMenu, "Pizza", 250);
        pizza.onClickEvent.AddPersistentListener(ui.OnClickPizza, pizza.transform);
        ToolIconButton juice = Tool(ui.firstMenu, "FruitJuice", 150);
        juice.onClickEvent.AddPersistentListener(ui.OnClickJuicer, juice.transform);
        // Inside the juicer tool, the outer 80 × 80 image stays shown and its 60 × 60 child starts
        // hidden.
        Kit.Image("Image", Kit.Image("Image", juice.transform, 0, 0, 80, 80).transform, 0, 0, 60, 60).gameObject.SetActive(false);
        Tool(ui.firstMenu, "Night", 50).onClickEvent.AddPersistentListener(ui.OnClickClothe, ui.conten1);
        Tool(ui.firstMenu, "Slipper", -50).onClickEvent.AddPersistentListener(ui.OnClickShoes, ui.content3);
        Tool(ui.firstMenu, "HairBand", -150).onClickEvent.AddPersistentListener(ui.OnClickHandWear, ui.content4);
        ToolIconButton mask = Tool(ui.firstMenu, "Mask", -250);
        mask.onClickEvent.AddPersistentListener(ui.OnClickMask, ui.content5);
        Kit.Image("lock", mask.transform, 0, 0, 60, 60);
        // The Mask tool starts locked, so neither its click nor its press animation responds. Its
        // lock image stays shown.
        Lock(mask, true);

        ui.secondMenu = Anchor(Kit.Ui("secondMenu", uiRoot, -120, 0, 160, 720), 0, 0.5f);
        Kit.Image("bg", ui.secondMenu, 0, 0, 160, 720);
        // The close button has only the press-scale component and gets no listener here.
        Kit.Image("CloseBtn", ui.secondMenu, 0, 300, 80, 80).gameObject.AddComponent<UITouchScale>();
        ui.secondMenuContenRoot = Kit.Ui("content", ui.secondMenu, 0, -40, 160, 540);
        // The clothes tool's second panel (shorts) comes in on the right.
        ui.secondMenuTwo = Anchor(Kit.Ui("secondMenuTwo", uiRoot, 117, 0, 160, 720), 1, 0.5f);
        // content2 and secondMenuTwoContent are one and the same object. Its items change only the
        // shorts.
        ui.content2 = ui.secondMenuTwoContent = Kit.Ui("jeans", ui.secondMenuTwo, 0, 0, 160, 540);
        Items(ui.content2, "jeans", badge, new UnityAction<int>[] { view.OnChangeShort });

        // The mask brush appears above Dordania when a mask is chosen; dragging it over her face paints the mask.
        // Closing the mask menu ticks step 6 (OnClickMask hands the close button OnCompleteTool6).
        RectTransform maskTool = Anchor(Kit.Image("MaskTool", uiRoot, 205, -300, 100, 100), 0.5f, 0);
        Kit.Image("Image", maskTool, 0, 0, 80, 80);
        // The brush drags itself, because dragTarget is its own rect.
        maskTool.gameObject.AddComponent<UGUIDrag>().dragTarget = maskTool;
        maskTool.gameObject.AddComponent<ScribbleTool>();
        ui.MaskTool = maskTool;

        // The question panel: the list (q1 unlocks q2, q2 unlocks q3) and the two answer pages.
        ui.question = Kit.Ui("question", uiRoot, -1246, 0, 600, 560);
        Kit.Image("bg", ui.question, 0, 0, 600, 560);
        // The list has the same name, question, as the panel it sits in.
        RectTransform list = Kit.Ui("question", ui.question, 0, 0, 600, 560);
        RectTransform answer1 = Answers(ui.question, "answer1", ui.OnClickQustion1A, ui.OnClickQuestion1B);
        RectTransform answer2 = Answers(ui.question, "answer2", ui.OnClickQuestion2A, ui.OnClickQuestion2B);
        // q1 is the only question unlocked at the start.
        ToolIconButton q1 = Question(list, "q1", 150, false);
        // q1 passes its own Image to OnClickQuestion2, then calls OnClickQuestion1, then opens
        // answer1.
        q1.onClickEvent.AddPersistentListener<Image>(ui.OnClickQuestion2, q1.GetComponent<Image>());
        q1.onClickEvent.AddPersistentListener(ui.OnClickQuestion1);
        q1.onClickEvent.AddPersistentListener(ui.OnClickQuestion, answer1.gameObject);
        ToolIconButton q2 = Question(list, "q2", 0, true);
        q2.onClickEvent.AddPersistentListener<Image>(ui.OnClickQuestion2, q2.GetComponent<Image>());
        // The explicit UnityAction picks the parameterless OnClickQuestion2. The overload taking
        // an Image is wired on the line before.
        q2.onClickEvent.AddPersistentListener(new UnityAction(ui.OnClickQuestion2));
        q2.onClickEvent.AddPersistentListener(ui.OnClickQuestion, answer2.gameObject);
        Question(list, "q3", -150, true).onClickEvent.AddPersistentListener(ui.OnClickQuestion3);

        // Pinned to the right edge, x 80 holds the 120-wide button from 20 to 140 px, past the
        // edge.
        ui.btnDone = Anchor(Kit.Button("btnDone", uiRoot, page.OnClickComplete, 80, -250, 120, 120), 1, 0.5f);
        // CommButtons moves its bar to the first sibling, so it draws behind Story and UI even
        // though it is added last.
        Kit.CommButtons(canvas.transform);
    }

    /// <summary>
    /// T is the character script put on the armature object. breath is added after the name/seconds
    /// pairs in lines, so it gets the next animation index.
    /// </summary>
    static UnityArmatureComponent Friend<T>(string name, Transform view, float x, string breath, params object[] lines) where T : Component
    {
        // The seat uses the lower-cased name, such as nicki, and the same y of -1.42 as Dordania.
        Transform seat = Kit.Go(name.ToLower(), view, x, -1.42f).transform;
        UnityArmatureComponent arm = Kit.Armature(name, seat, 0, 0, lines);
        // The breath clip is added with 2 seconds and an extra argument of 0, which the Armature
        // pairs do not pass.
        arm.AddAnimation(breath, 2f, 0);
        arm.gameObject.AddComponent<T>();
        // The seat's speech bubble is made hidden and is not returned.
        Bubble("text", seat, 0, 4);
        return arm;
    }

    static Transform Bubble(string name, Transform parent, float x, float y)
    {
        // The bubble is a 4 × 2 unit sprite. Its text child gets a TextMesh and a MeshRenderer on
        // the same object.
        SpriteRenderer bubble = Kit.Sprite(name, parent, x, y, 4, 2);
        Kit.Add<TextMesh>("text", bubble.transform).gameObject.AddComponent<MeshRenderer>();
        bubble.gameObject.SetActive(false);
        return bubble.transform;
    }

    static GameObject Cup(string name, Transform parent)
    {
        // The cup's collider takes the cup's 100 × 120 size.
        Image cup = Box(Kit.Image(name, parent, -800, -250, 100, 120));
        // With fillAmount 0 the juice starts empty.
        Kit.Image("juice", cup.transform, 0, 0, 90, 110).fillAmount = 0;
        return cup.gameObject;
    }

    static RectTransform Anchor(Component c, float x, float y)
    {
        var rt = (RectTransform)c.transform;
        // Both anchors go to one point, so the anchoredPosition that Kit.Ui already set is now
        // measured from that point. For example, (1, 0.5) means from the middle of the right edge.
        rt.anchorMin = rt.anchorMax = new Vector2(x, y);
        return rt;
    }

    /// <summary>A hint image that never takes a tap, hidden until the scripts show it.</summary>
    static GameObject Hint(string name, Transform parent, float x, float y, bool active = false)
    {
        Image img = Kit.Image(name, parent, x, y, 60, 60);
        img.raycastTarget = false;
        img.gameObject.SetActive(active);
        return img.gameObject;
    }

    static T Box<T>(T c) where T : Component
    {
        // The collider uses the rect's sizeDelta in canvas pixels. c must sit on a RectTransform,
        // or the cast throws InvalidCastException.
        c.gameObject.AddComponent<BoxCollider2D>().size = ((RectTransform)c.transform).sizeDelta;
        return c;
    }

    /// <summary>A UI drag whose trigger raises onTrigger over one of the targets' colliders.</summary>
    static CollisionTriggerTool Drag(Component c, UnityAction<CollisionTriggerTool> onTrigger, params Transform[] targets)
    {
        var drag = c.gameObject.AddComponent<UGUIDrag>();
        // The drag moves the component's own rect.
        drag.dragTarget = (RectTransform)c.transform;
        var tool = c.gameObject.AddComponent<CollisionTriggerTool>();
        tool.drager = drag;
        // Each target is looked up for a Collider2D. A target without one leaves a null entry in
        // the array.
        tool.colliders = Array.ConvertAll(targets, t => t.GetComponent<Collider2D>());
        tool.onTrigger.AddPersistentListener(onTrigger);
        return tool;
    }

    /// <summary>An icon with the press animation and a ToolIconButton.</summary>
    static ToolIconButton Icon(string name, Transform parent, float x, float y, float w = 100, float h = 100)
    {
        Image img = Kit.Image(name, parent, x, y, w, h);
        img.gameObject.AddComponent<UITouchScale>();
        return img.gameObject.AddComponent<ToolIconButton>();
    }

    /// <summary>A first-menu tool with its hidden tick.</summary>
    static ToolIconButton Tool(Transform menu, string name, float y)
    {
        ToolIconButton tool = Icon(name, menu, 0, y, 90, 90);
        // The tick sits at the tool's lower right, 30 px right and 30 px down, and starts hidden.
        Kit.Image("complete", tool.transform, 30, -30, 40, 40).gameObject.SetActive(false);
        return tool;
    }

    static void Lock(ToolIconButton icon, bool locked)
    {
        // Locking disables both the click component and the press scale. Unlocking enables both
        // again.
        icon.enabled = !locked;
        icon.GetComponent<UITouchScale>().enabled = !locked;
    }

    static RectTransform Content(Transform parent, string name, Sprite badge, params UnityAction<int>[] handlers)
    {
        RectTransform content = Kit.Ui(name, parent, 2000, 2000, 160, 540);
        Items(content, name, badge, handlers);
        content.gameObject.SetActive(false);
        return content;
    }

    /// <summary>Items 1 to 3 call the handlers with their number; the third waits behind a video unlock.</summary>
    static void Items(RectTransform content, string name, Sprite badge, UnityAction<int>[] handlers)
    {
        for (int i = 1; i <= 3; i++)
        {
            // Items go at y = 330 - 165i, which gives 165, 0 and -165 for i = 1 to 3.
            ToolIconButton item = Icon(name + i, content, 0, 330 - 165 * i, 120, 120);
            foreach (UnityAction<int> handler in handlers)
            {
                // Each handler gets its own listener, fixed to this item's number.
                item.onClickEvent.AddPersistentListener(handler, i);
            }
            if (i == 3)
            {
                // The id joins the level prefix, panel name and number, for example lv1_pajamas3.
                item.id = "lv1_" + name + i;
                item.lockType = ToolIconButton.LockType.Video;
                item.adUnlockSprite = badge;
            }
        }
    }

    static ToolIconButton Question(Transform list, string name, float y, bool locked)
    {
        ToolIconButton q = Icon(name, list, 0, y, 500, 120);
        // The lock image at x 200 is shown only when the question starts locked.
        Kit.Image("lock", q.transform, 200, 0, 60, 60).gameObject.SetActive(locked);
        Lock(q, locked);
        return q;
    }

    static RectTransform Answers(Transform panel, string name, UnityAction a, UnityAction b)
    {
        // An answer page fills the panel with A above and B below, and starts hidden.
        RectTransform page = Kit.Ui(name, panel, 0, 0, 600, 560);
        Kit.Button("A", page, a, 0, 100, 400, 120);
        Kit.Button("B", page, b, 0, -100, 400, 120);
        page.gameObject.SetActive(false);
        return page;
    }

    static UITouchScale CompleteButton(Transform container, UnityAction onClick)
    {
        // At x 700 in a 1100-wide container, the button starts past the container's right
        // half-width of 550.
        var btn = Kit.Image("BtnComplete", container, 700, -200, 120, 80).gameObject.AddComponent<UITouchScale>();
        btn.onTouchClick.AddPersistentListener(onClick);
        return btn;
    }

    static GameObject[] Topping(Transform pan, string name, float y, out Vector3[] spots)
    {
        // The group covers the pan and starts hidden.
        RectTransform group = Kit.Ui(name, pan, 0, 0, 400, 300);
        group.gameObject.SetActive(false);
        var pieces = new GameObject[3];
        spots = new Vector3[3];
        for (int i = 0; i < 3; i++)
        {
            // All three pieces start at (550, -400), away from the pan.
            pieces[i] = Kit.Image(name + i, group, 550, -400, 40, 40).gameObject;
            // The spots are spaced 100 apart across the pan. With y 80 for ham, they are (-100,
            // 80), (0, 80) and (100, 80).
            spots[i] = new Vector3(-100 + 100 * i, y, 0);
        }
        return pieces;
    }

    static GameObject BuildPizza()
    {
        // The sprites set next are blank placeholders.
        var p = Kit.Popup<MakeupPizzaPopup>("MakePizzaPopup", 1100, 700);
        RectTransform c = p.container;
        p.bakeOn = Kit.Blank();
        p.fire = Kit.Blank();
        p.bakeClose = Kit.Blank();
        p.pizza = Kit.Blank();

        // The pan: the pan image, the dough (child 1, baked later) and the topping groups laid on it.
        RectTransform pan = Box(Kit.Ui("PanRoot", c, -150, 40, 400, 300));
        Kit.Image("pan", pan, 0, 0, 400, 300);
        Kit.Image("dough", pan, 0, 0, 320, 240);
        // The topping groups are added after the pan image and dough, so they draw on top of the
        // dough.
        p.HamObjs = Topping(pan, "ham", 80, out p.HamPos);
        p.OlivesObjs = Topping(pan, "olives", 40, out p.OlivesPos);
        p.GreenPepperObjs = Topping(pan, "green_pepper", 0, out p.GreenPepperPos);
        p.TomatoObjs = Topping(pan, "tomato", -40, out p.TomatoPos);
        p.CheeseObjs = Topping(pan, "cheese", -80, out p.CheesePos);
        p.PanRoot = pan.gameObject;
        p.Pan = pan.gameObject.AddComponent<ToolIconButton>();
        p.Pan.onClickEvent.AddPersistentListener(p.OnClickBakePizza);

        // The toppings, in the order their drags unlock: only ham can be dragged at first.
        RectTransform items = Kit.Ui("itemContent", c, 0, -280, 1000, 140);
        string[] names = { "ham", "olives", "green_pepper", "tomato", "cheese" };
        for (int i = 0; i < names.Length; i++)
        {
            // The icons sit 150 apart, from x -300 to 300.
            CollisionTriggerTool tool = Drag(Kit.Image(names[i], items, -300 + 150 * i, 0, 100, 100), p.OnColliderTriger, pan);
            // Only the first icon, ham, starts with its drag enabled.
            tool.drager.enabled = i == 0;
        }
        // Kit.At finds the ham icon by name under items. The hint shows when the popup opens and
        // hides once ham is dragged.
        Kit.At(items, "ham").GetComponent<UGUIDrag>().onBeginDrag.AddPersistentListener(p.HideHamNotice);
        p.hamNoitce = Hint("hamNotice", items, -300, 90);
        p.onShowEvent.AddPersistentListener(p.ShowHamNotice);
        p.itemContent = items.gameObject;

        // The oven slides in after the cheese: its back (behind the pan once it is in), fire, doors and knob.
        RectTransform oven = Kit.Ui("BakeRoot", c, 700, 40, 420, 420);
        Kit.Image("back", oven, 0, 0, 420, 420).raycastTarget = false;
        p.BakeFire = Kit.Image("fire", oven, 0, -20, 280, 200).gameObject;
        // The fire starts fully transparent and ignores taps.
        p.BakeFire.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        p.BakeFire.GetComponent<Image>().raycastTarget = false;
        p.Open = Icon("door", oven, 0, -20, 300, 250);
        p.Open.onClickEvent.AddPersistentListener(p.OnClickOpenBake);
        // BakeCloseImg and Open refer to one object, the closed door.
        p.BakeCloseImg = p.Open.gameObject;
        p.Close = Icon("doorOpen", oven, 0, -180, 300, 100);
        p.Close.onClickEvent.AddPersistentListener(p.OnClickCloseBake);
        // The open door starts both disabled and hidden.
        p.Close.enabled = false;
        p.BakeOpenImg = p.Close.gameObject;
        p.BakeOpenImg.SetActive(false);
        p.BakeComplete = Icon("doorDone", oven, 0, -20, 300, 250);
        p.BakeComplete.onClickEvent.AddPersistentListener(p.OnClickBakeComplete);
        p.BakeComplete.gameObject.SetActive(false);
        // BakeButtonOn and ToolBakeOn refer to the same knob object.
        p.ToolBakeOn = Icon("knob", oven, 150, 170, 60, 60);
        p.ToolBakeOn.onClickEvent.AddPersistentListener(p.OnclickOnBakeButton);
        p.BakeButtonOn = p.ToolBakeOn.gameObject;
        oven.gameObject.SetActive(false);
        p.BakeRoot = oven.gameObject;

        p.BakeOpenNotice = Hint("BakeOpenNotice", c, 450, 250);
        // The hand gets a 1-second legacy clip that does not play by itself.
        Kit.Animation(Kit.Ui("hand", p.BakeOpenNotice.transform, 0, 0, 60, 60).gameObject, "bakeopen1", 1f);
        p.BackeOnNotic = Hint("BakeOnNotice", c, 450, 150);
        p.PickePizzaNotice = Hint("PickPizzaNotice", c, -450, 150);

        // The cast reaches BasePopUp's Close method, because p.Close names the popup's
        // ToolIconButton field.
        p.BtnClose = Kit.Button("BtnClose", c, ((BasePopUp)p).Close, -450, 300, 80, 80).gameObject;
        p.BtnComplete = CompleteButton(c, p.OnClickComplete).gameObject;
        // Only the close button's image is listed in animDisables.
        p.animDisables = new Graphic[] { p.BtnClose.GetComponent<Image>() };
        return p.gameObject;
    }

    static GameObject BuildJuice()
    {
        var p = Kit.Popup<MakeupJuicePopup>("MakeJuicePopup", 1100, 700);
        RectTransform c = p.container;
        p.Water = Kit.Blank();

        // The juicer takes a fruit; its lid closes on the top spot; the knob runs it.
        Image juicer = Box(Kit.Image("juicer", c, -18, 60, 260, 380));
        p.JuicerWater = Fill("JuicerWater", juicer.transform, 0, -40, 220, 240);
        p.DropWater = Fill("DropWater", c, 110, -110, 20, 80);
        // top is an invisible rect whose collider is the lid's drop spot.
        RectTransform top = Box(Kit.Ui("top", c, -18, 288, 200, 80));
        p.BtnOn = (RectTransform)Icon("BtnOn", c, -18, -100, 80, 80).transform;
        p.BtnOn.GetComponent<ToolIconButton>().onClickEvent.AddPersistentListener(p.OnClickOnButton, p.BtnOn);
        // The On button starts disabled.
        p.BtnOn.GetComponent<ToolIconButton>().enabled = false;

        ToolIconButton glass = Icon("Glass", c, 160, -160, 100, 140);
        // The glass hands its own rect to OnClickJuicerGlass.
        glass.onClickEvent.AddPersistentListener(p.OnClickJuicerGlass, (RectTransform)glass.transform);
        p.Glass = (RectTransform)glass.transform;
        p.GlassWater = Fill("GlassWater", p.Glass, 0, -10, 80, 110);
        p.GlassDrop1 = Kit.Image("GlassDrop1", p.Glass, -50, 60, 20, 40);
        p.GlassDrop2 = Kit.Image("GlassDrop2", p.Glass, -50, 20, 20, 40);
        p.GlassDrop1.gameObject.SetActive(false);
        p.GlassDrop2.gameObject.SetActive(false);
        // The cup has no collider of its own.
        p.Cup = Kit.Ui("Cup", c, 300, 100, 120, 160);
        p.CupWater = Fill("CupWater", p.Cup, 0, -10, 100, 130);
        p.CupDropWater = Fill("CupDropWater", p.Cup, -40, 100, 20, 80);

        p.menu = Kit.Ui("menu", c, 0, -290, 1000, 120);
        p.content1 = Kit.Ui("content1", p.menu, 0, 0, 1000, 120);
        for (int i = 0; i < 4; i++)
        {
            // The fruit objects are named 0 to 3 and set 200 apart, from x -300 to 300. Each one
            // hides the drag hint as it starts to move.
            CollisionTriggerTool fruit = Drag(Kit.Image(i.ToString(), p.content1, -300 + 200 * i, 0, 100, 100), p.OnDragTrigger, juicer.transform);
            fruit.drager.onBeginDrag.AddPersistentListener(p.HideDragNotice);
        }
        p.Gai = (RectTransform)Drag(Kit.Image("Gai", c, 360, 200, 200, 60), p.OnDragGaizi, top).transform;
        // The lid cannot be dragged until the scripts enable it.
        p.Gai.GetComponent<UGUIDrag>().enabled = false;
        p.Gai.GetComponent<UGUIDrag>().onBeginDrag.AddPersistentListener(p.HideGaiziNotice);

        // Of the four hints, only the fruit hint starts shown.
        p.FruitDragNotice = (RectTransform)Hint("FruitDragNotice", c, -300, -190, true).transform;
        p.GaiziNotice = (RectTransform)Hint("GaiziNotice", c, 360, 280).transform;
        p.BtnNotice = (RectTransform)Hint("BtnNotice", c, 60, -100).transform;
        p.GlassNotice = (RectTransform)Hint("GlassNotice", c, 160, -40).transform;

        // Here the method group resolves to the popup's Close, because this popup's button field
        // is CloseBtn.
        p.CloseBtn = (RectTransform)Kit.Button("CloseBtn", c, p.Close, -500, 300, 80, 80).transform;
        p.CompleteBtn = (RectTransform)CompleteButton(c, p.OnClickComplete).transform;
        p.animDisables = new Graphic[] { p.CloseBtn.GetComponent<Image>() };
        return p.gameObject;
    }

    static Image Fill(string name, Transform parent, float x, float y, float w, float h)
    {
        Image img = Kit.Image(name, parent, x, y, w, h);
        // Each fill starts empty and lets taps pass through.
        img.fillAmount = 0;
        img.raycastTarget = false;
        return img;
    }
}
