using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene Level3, the cinema: the box office (time, seat, movie, print), the ticket, the seats with popcorn and
/// drinks, the movie screen, the tool menu; and its popups ChoseTimePopUp, ChoseSeatPopUp, ChoseMoivePopUp and
/// CornCupPopUp.
/// </summary>
public static class Level3Scene
{
    static readonly string[] Times = { "time1", "time2", "time3" };
    static readonly string[] Seats = { "seat1", "seat2", "seat3" };
    static readonly string[] Movies = { "movie1", "movie2" };

    public static void Register()
    {
        Host.RegisterScene("Level3", Build);
        Host.RegisterPrefab("ChoseTimePopUp", () => Choices<ChoseTimePopup>("ChoseTimePopUp", Times, p => p.OnClickItem));
        Host.RegisterPrefab("ChoseSeatPopUp", () => Choices<ShoseSeatPopup>("ChoseSeatPopUp", Seats, p => p.OnClickItem));
        Host.RegisterPrefab("ChoseMoivePopUp", () => Choices<ChoseMoviePopup>("ChoseMoivePopUp", Movies, p => p.OnClickItem));
        Host.RegisterPrefab("CornCupPopUp", BuildCornPopup);
    }

    static void Build()
    {
        Prefabs.EnsureCharacters();
        Canvas canvas = Kit.Stage();
        Kit.Go("SpriteLayerInputManager").AddComponent<SpriteLayerInputManager>();
        var page = Kit.Add<CinemaPageManage>("CinemaPageManage");

        // The positions below are authored for this view scale (see the camera moves in the view).
        var view = Kit.Add<CinemaViewContoller>("GameView");
        view.transform.localScale = Vector3.one * 0.88f;
        Transform v = view.transform;
        page.viewController = view;
        page.SmallStarParticle = Kit.Particle("SmallStarParticle", v);
        page.levelfinishParticle = Kit.Particle("levelfinishParticle", v);

        view.dordania = Kit.Go("dordania", v, -12, -2).transform;
        view.dordania.localScale = Vector3.one * 0.5f;
        view.harry = Kit.Go("harry", v, 12, -2).transform;
        view.harry.localScale = Vector3.one * 0.5f;

        // The box office: each box's collider waits for its prompt, its notice points at it.
        view.BoxTime = Box("time", v, -4.5f);
        view.BoxSeat = Box("seat", v, -1.5f);
        view.BoxMovie = Box("movie", v, 1.5f);
        view.BoxTicket = Box("print", v, 4.5f);
        view.timeNotice = Hidden(Kit.Sprite("notice", view.BoxTime, 0, 1.2f, 0.6f, 0.6f));
        view.SeatNotice = Hidden(Kit.Sprite("notice", view.BoxSeat, 0, 1.2f, 0.6f, 0.6f));
        view.MovieNotice = Hidden(Kit.Sprite("notice", view.BoxMovie, 0, 1.2f, 0.6f, 0.6f));

        // The main screen shows one chosen time, seat and movie, named as the popups hand them.
        view.mainScreen = Kit.Go("mainScreen", v, 0, 3.8f).transform;
        view.mainTime = Choice("mainTime", view.mainScreen, -3, Times);
        view.mainSeat = Choice("mainSeat", view.mainScreen, 0, Seats);
        view.mainMovie = Choice("mainMovie", view.mainScreen, 3, Movies);

        // The ticket comes out of the printer at nothing and grows when printed; touching it takes it.
        view.ticketRoot = Kit.Go("ticketRoot", v, 4.5f, 0).transform;
        var ticket = Kit.Sprite("ticket", view.ticketRoot, 0, 0, 2, 1, true);
        ticket.transform.localScale = Vector3.zero;
        view.ticket = ticket.transform;
        ticket.gameObject.AddComponent<SpriteDrag>().onBeginDrag.AddPersistentListener(view.OnTouchTicket);
        view.ticketTips = Kit.Sprite("ticketTips", ticket.transform, 0, 1, 1, 1).transform;
        view.ticketTips.gameObject.SetActive(false);
        view.loveSprite = Kit.Blank(200, 100);
        view.teribleSprite = Kit.Blank(200, 100);

        // The seats, where the camera goes after the ticket.
        view.corn = Hidden(Kit.Sprite("corn", v, 14.1f, -4.3f));
        view.drink = Hidden(Kit.Sprite("drink", v, 13.5f, -4.6f));
        view.drink1 = Hidden(Kit.Sprite("drink1", v, 17.6f, -4.6f));
        view.movieRoot = Kit.Go("movieRoot", v, 15.64f, 1.5f).transform;
        view.love = Kit.Armature("love", view.movieRoot, 0, 0, "lvoe", 4f);
        view.terible = Kit.Armature("terible", view.movieRoot, 0, 0, "terror", 3.6f);
        view.love.gameObject.SetActive(false);
        view.terible.gameObject.SetActive(false);
        view.movieRoot.gameObject.SetActive(false);

        view.bgMusicMovie = Resources.Load<AudioClip>("Music/lv3_movie");
        view.bgMusicTalk = Resources.Load<AudioClip>("Music/lv3_talk");
        view.bgMusicLove = Resources.Load<AudioClip>("Music/lv3_love");
        view.bgMusicTerible = Resources.Load<AudioClip>("Music/lv3_terror");

        BuildUi(canvas.transform, page, view);
        Kit.CommButtons(canvas.transform, view.OnClickMapButton);
    }

    static Transform Box(string name, Transform v, float x)
    {
        var box = Kit.Sprite(name, v, x, 1.5f, 2, 1.5f, true);
        box.GetComponent<BoxCollider2D>().enabled = false;
        return box.transform;
    }

    static Transform Choice(string name, Transform parent, float x, string[] items)
    {
        Transform root = Kit.Go(name, parent, x, 0).transform;
        foreach (string item in items)
        {
            Hidden(Kit.Sprite(item, root, 0, 0, 2, 1));
        }
        return root;
    }

    static Transform Hidden(Component c)
    {
        c.gameObject.SetActive(false);
        return c.transform;
    }

    static void BuildUi(Transform canvas, CinemaPageManage page, CinemaViewContoller view)
    {
        var ui = Kit.Add<CinemaUIController>("CinemaUI", canvas);
        page.uiController = ui;

        // Drop spots over the seats for the popcorn and the drinks (the drink spot's name picks the cup).
        Transform spots = Kit.Ui("dropSpots", canvas, 0, -200, 600, 250);
        var cornSpot = Spot("popcorn", spots, -150);
        var cupSpot = Spot("cup_1", spots, 150);

        // The menu waits off the left edge until the characters sit.
        RectTransform menu = Kit.Ui("firstMenu", canvas, -148, 0, 140, 600);
        menu.anchorMin = menu.anchorMax = new Vector2(0, 0.5f);
        ui.firstMenu = menu;
        DragTool("Tool1", menu, 220, cornSpot, ui.OnDragTool1);
        DragTool("Tool2", menu, 110, cupSpot, ui.OnDragTool2);
        Tick(Kit.Button("Tool4", menu, ui.OnClickGlasses, 0, 0, 120, 100));
        Tick(Kit.Button("Tool5", menu, ui.OnClickMovie, 0, -110, 120, 100));
        Tick(Kit.Button("Tool6", menu, view.CompleteTool6, 0, -220, 120, 100));

        ui.printTips = Kit.Image("printTips", canvas, 285, 190, 160, 60).rectTransform;
        ui.printTips.gameObject.SetActive(false);

        // The complete button waits off the right edge until every step is done.
        var complete = (RectTransform)Kit.Button("complete", canvas, ui.OnClickComplete, 80, 0, 120, 120).transform;
        complete.anchorMin = complete.anchorMax = new Vector2(1, 0.5f);
        ui.complete = complete;
    }

    static Collider2D Spot(string name, Transform parent, float x)
    {
        var spot = Kit.Ui(name, parent, x, 0, 250, 250).gameObject.AddComponent<BoxCollider2D>();
        spot.size = new Vector2(250, 250);
        return spot;
    }

    // A menu tool whose icon is dragged onto its drop spot; the icon hides while the tool is in use.
    static void DragTool(string name, Transform menu, float y, Collider2D spot, UnityAction<CollisionTriggerTool> onTrigger)
    {
        RectTransform tool = Kit.Ui(name, menu, 0, y, 120, 100);
        var drag = tool.gameObject.AddComponent<UGUIDrag>();
        drag.dragTarget = Kit.Image("icon", tool, 0, 0, 120, 100).rectTransform;
        var trigger = tool.gameObject.AddComponent<CollisionTriggerTool>();
        trigger.drager = drag;
        trigger.colliders = new[] { spot };
        trigger.onTrigger.AddPersistentListener(onTrigger);
        Tick(tool);
    }

    static void Tick(Component tool)
    {
        Kit.Image("complete", tool.transform, 40, -30, 40, 40).gameObject.SetActive(false);
    }

    // Each choice's button hands over its own object, whose name the view looks for.
    static GameObject Choices<T>(string name, string[] items, System.Func<T, UnityAction<GameObject>> handler) where T : BasePopUp
    {
        var p = Kit.Popup<T>(name, 800, 500);
        var list = new List<Graphic>();
        UnityAction<GameObject> onClick = handler(p);
        for (int i = 0; i < items.Length; i++)
        {
            Button b = Kit.Button(items[i], p.container, (UnityAction)null, -250 + 250 * i, 0, 200, 200);
            b.onClick.AddPersistentListener(onClick, b.gameObject);
            list.Add(b.GetComponent<Graphic>());
        }
        p.animDisables = list.ToArray();
        return p.gameObject;
    }

    static GameObject BuildCornPopup()
    {
        var p = Kit.Popup<CornBoxPopup>("CornCupPopUp", 800, 500);
        var list = new List<Graphic>();
        p.content1 = Kit.Ui("content1", p.container, 0, 60, 700, 200);
        for (int i = 1; i <= 3; i++)
        {
            list.Add(Kit.Button("popcorn_box_" + i, p.content1, p.OnClickItem, i, -450 + 225 * i, 0, 180, 180).GetComponent<Graphic>());
        }
        var done = Kit.Image("btnComplete", p.container, 0, -170, 200, 90);
        var touch = done.gameObject.AddComponent<UITouchScale>();
        touch.onTouchDown = new UnityEvent();
        touch.onTouchClick = new UnityEvent();
        touch.onTouchClick.AddPersistentListener(p.OnComplete);
        p.btnComplete = done.transform;
        list.Add(done);
        list.Add(Kit.Button("CloseBtn", p.container, p.Close, 370, 220, 80, 80).GetComponent<Graphic>());
        p.animDisables = list.ToArray();
        return p.gameObject;
    }
}
