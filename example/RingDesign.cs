/*
 * Builds scene Level5 and its three prefabs, and registers each builder with Host by name. Build
 * makes the page manager with its particles and a story clip, then the world view, the UI bound to
 * that view, the story view and the black transition block. BuildView must run before BuildUI
 * because the UI tools take their trigger colliders from sprites that Spots finds by name inside
 * the view. Each tool's drag and trigger events and each icon and tab click call into the view or
 * the UI controller through persistent listeners.
 */
using Spine.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene Level5 (map stage "20d"): the ring design page behind the Level4 scene lock. The storyboard, then a stone
/// polished into a ring, the tool steps on the ring and its decoration, then the story and the present.
/// The view sits in screen pixels (72 px a unit, centred) so the UI tools' trigger points meet its colliders.
/// Also the page's prefabs: ScenLocked, StoryBoardPopup and RingDesignCheckListPopup.
/// </summary>
public static class RingDesignScene
{
    /// <summary>
    /// Pixels per world unit: the view is scaled by this, so 1 unit of sprite layout covers 72
    /// screen pixels.
    /// </summary>
    const float Unit = 72f;
    /// <summary>
    /// Icon counts per set: ring styles, ring colours, and the gems of each size.
    /// </summary>
    const int Styles = 2, Colours = 3, Gems = 2;
    /// <summary>
    /// White with zero alpha, so holes and foam exist as spots but draw nothing at first.
    /// </summary>
    static readonly Color Clear = new Color(1, 1, 1, 0);

    /// <summary>
    /// Program finds this method by reflection and calls it before the first scene loads.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Level5", Build);
        Host.RegisterPrefab("ScenLocked", BuildSceneLock);
        Host.RegisterPrefab("StoryBoardPopup", BuildStoryBoard);
        Host.RegisterPrefab("RingDesignCheckListPopup", BuildCheckList);
    }

    /// <summary>
    /// The order matters: the view is built before the UI because BuildUI reads the view's spots
    /// and callbacks.
    /// </summary>
    static void Build()
    {
        Canvas canvas = Kit.Stage();
        var page = Kit.Add<RingDesignManager>("RingDesignManager");
        page.replaceParticle = Kit.Particle("replaceParticle", page.transform);
        page.quanpingParticle = Kit.Particle("quanpingParticle", page.transform);
        page.quanpingsmallParticle = Kit.Particle("quanpingsmallParticle", page.transform);
        page.togetherParticle = Kit.Particle("togetherParticle", page.transform);
        page.ringParticle = Kit.Particle("ringParticle", page.transform);
        page.levelfinishParticle = Kit.Particle("levelfinishParticle", page.transform);
        // 44100 samples at 44100 Hz on one channel, so the clip lasts one second.
        page.stroyBgm = AudioClip.Create("lv4/ring_story_bgm", 44100, 1, 44100, false);

        var view = BuildView();
        page.viewController = view;
        var ui = BuildUI(canvas.transform, view);
        page.uiController = ui;
        page.storyViewController = BuildStory(canvas.transform);

        // A full-screen block whose in and out animations each run for 1 second.
        var black = Kit.Ui("ScenesBlackBlock", canvas.transform, 0, 0, Screen.width, Screen.height);
        Kit.Animation(black.gameObject, "ScenesBlackBlockIn", 1f, "ScenesBlackBlockOut", 1f);
        black.gameObject.AddComponent<ScenesBlackBlock>();
    }

    /// <summary>The stone over the spine ring, then the ring with the tools' spots; hidden until the storyboard ends.</summary>
    static RingDesignViewController BuildView()
    {
        var view = Kit.Add<RingDesignViewController>("GameView");
        // The view is centred in screen pixels, so a local offset of 1 lands 72 px from the
        // centre.
        view.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        view.transform.localScale = Vector3.one * Unit;
        view.preLoadTextures = new BasePageManager.Asset[0];
        view.container = Kit.Go("container", view.transform).transform;
        // The ring container starts 12 units (864 px) left of the centre.
        view.ringContainer = Kit.Go("ringContainer", view.container, -12, 0).transform;

        view.ringAnim = Kit.Add<SkeletonAnimation>("ringAnim", view.ringContainer);
        view.ringAnim.AddAnimation("animation", 1f);
        foreach (string slot in new[] { "ring_1", "ring_2", "ring_3" })
        {
            view.ringAnim.AddSlot(slot);
        }
        // The stone shares the container with the spine ring, whose three slots are ring_1 to
        // ring_3; the trailing true is also used on every sprite Spots reads a collider from.
        view.stone = Kit.Sprite("stone", view.ringContainer, 0, 0, 3, 3, true);

        view.newRing = Kit.Go("newRing", view.ringContainer).transform;
        view.ring = Kit.Sprite("ring", view.newRing, 0, 0, 4, 4);
        // One entry per hole, index i - 1 for Hole i.
        view.HoleRotation = new RingDesignViewController.Tool5Pos[5];
        for (int i = 1; i <= 5; i++)
        {
            // x runs -1.6, -0.8, 0, 0.8, 1.6 for holes 1 to 5, and the drill's tilt is 10 * (i -
            // 3), so -20 to 20 degrees. On a 1024 px wide screen, hole 3 gives pos x = 512 - 85 +
            // 72 * 1.2 * 0.5 = 470.2 with no tilt.
            float x = -2.4f + 0.8f * i;
            Kit.Sprite("Hole" + i, view.ring.transform, x, 0, 0.5f, 0.5f, true).color = Clear;
            // Where the drill stands over the hole, in its bar's space (bar at x 85, ring zoomed 1.2 at x 0.5).
            view.HoleRotation[i - 1] = new RingDesignViewController.Tool5Pos
            {
                pos = new Vector3(Screen.width / 2f - 85 + Unit * 1.2f * (0.5f + x), 0, 0),
                rotation = new Vector3(0, 0, 10 * (i - 3)),
            };
        }
        // Three pieces on the top row at x -0.8, 0 and 0.8; these are tool 1's spots.
        for (int i = 1; i <= 3; i++)
        {
            Kit.Sprite("Piece" + i, view.newRing, -1.6f + 0.8f * i, 1.6f, 0.5f, 0.5f, true);
        }
        // Four columns at x -1.2, -0.4, 0.4 and 1.2, each stacking a spray spot (y 0.8), a dirt
        // spot (-0.8) and a fire spot (-1.6) whose p1 and p2 children sit 0.3 to either side.
        for (int i = 1; i <= 4; i++)
        {
            float x = -2f + 0.8f * i;
            var fire = Kit.Sprite("Fire" + i, view.newRing, x, -1.6f, 0.5f, 0.5f, true);
            Kit.Go("p1", fire.transform, -0.3f, 0);
            Kit.Go("p2", fire.transform, 0.3f, 0);
            // Child 0 is the foam the spray puts on; it is what tool 6 wipes.
            var spray = Kit.Sprite("Spray" + i, view.newRing, x, 0.8f, 0.5f, 0.5f, true);
            Kit.Sprite("foam", spray.transform, 0, 0, 0.5f, 0.5f, true).color = Clear;
            Kit.Sprite("Dirt" + i, view.newRing, x, -0.8f, 0.5f, 0.5f, true);
        }
        // The ring's care layer and five gem renderers, the big gem at the centre and the medium
        // and small pairs mirrored about x 0.
        view.ringCare = Kit.Add<SpriteRenderer>("ringCare", view.newRing);
        view.bigDiamod = Kit.Add<SpriteRenderer>("bigDiamod", view.newRing, 0, 0.6f);
        view.leftmediumDiamod = Kit.Add<SpriteRenderer>("leftmediumDiamod", view.newRing, -0.8f, 0.5f);
        view.rightMediumDiamod = Kit.Add<SpriteRenderer>("rightMediumDiamod", view.newRing, 0.8f, 0.5f);
        view.leftSmallDiamod = Kit.Add<SpriteRenderer>("leftSmallDiamod", view.newRing, -1.6f, 0.3f);
        view.rightSmallDiamod = Kit.Add<SpriteRenderer>("rightSmallDiamod", view.newRing, 1.6f, 0.3f);
        view.gameObject.SetActive(false);
        return view;
    }

    /// <summary>
    /// Returns the colliders of prefix1 to prefixN in order. Pieces, fires, sprays and dirt sit
    /// under newRing, while holes sit under the ring sprite, so the lookup falls back to the ring.
    /// Every name must exist in one of the two, or the next step throws. With foam set, it takes
    /// child 0 of each spot instead.
    /// </summary>
    static Collider2D[] Spots(RingDesignViewController view, string prefix, int count, bool foam = false)
    {
        var list = new Collider2D[count];
        for (int i = 0; i < count; i++)
        {
            Transform spot = view.newRing.Find(prefix + (i + 1)) ?? view.ring.transform.Find(prefix + (i + 1));
            list[i] = (foam ? spot.GetChild(0) : spot).GetComponent<Collider2D>();
        }
        return list;
    }

    static RingDesignUIcontroller BuildUI(Transform canvas, RingDesignViewController view)
    {
        var rt = Kit.Ui("UIController", canvas, 0, 0, Screen.width, Screen.height);
        var ui = rt.gameObject.AddComponent<RingDesignUIcontroller>();
        var comm = rt.gameObject.AddComponent<CommUIButtonController>();

        // The polishing bar: child 0 is the bar's back, then the tool.
        ui.firstSmallBar = Edge(Kit.Ui("firstSmallBar", rt, 0, 0, 150, 600), 0, 0.5f, -90, 0);
        Kit.Image("bg", ui.firstSmallBar, 0, 0, 150, 600);
        // The polishing tool takes the single stone collider through the params list.
        var polish = Tool("Tool0", ui.firstSmallBar, 0, view.OnToolHoverStone, view.stone.GetComponent<Collider2D>());
        // Dragging zooms the view out and hides the hand tip; letting go zooms back in and calls
        // StoneColorout.
        polish.drager.onBeginDrag.AddPersistentListener(view.ZoomOut);
        polish.drager.onBeginDrag.AddPersistentListener(ui.HideHandTip);
        polish.drager.onEndDrag.AddPersistentListener(view.ZoomIn);
        polish.drager.onEndDrag.AddPersistentListener(view.StoneColorout);

        // The big bar's tools stand at y 250, 150, 50, -50 and -150.
        ui.firstBigBar = Edge(Kit.Ui("firstBigBar", rt, 0, 0, 150, 700), 0, 0.5f, -90, 0);
        Kit.Image("bg", ui.firstBigBar, 0, 0, 150, 700);
        Tool("Tool1", ui.firstBigBar, 250, view.OnTool1Hover, Spots(view, "Piece", 3));
        Tool("Tool2", ui.firstBigBar, 150, view.OnTool2Hover, Spots(view, "Fire", 4));
        Collider2D[] sprays = Spots(view, "Spray", 4);
        var spray = Tool("Tool3", ui.firstBigBar, 50, view.OnTool3Hover, sprays);
        Kit.Particle("spray", spray.transform);
        // One tip per spray spot, each placed on the matching spray and kept under newRing.
        spray.draggingTips = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            spray.draggingTips[i] = Tip("SprayTip" + (i + 1), view.newRing, sprays[i].transform);
        }
        // Tool 6 shares tool 3's slot at y 50 and starts hidden; its spots are the foam children
        // rather than the sprays.
        Tool("Tool6", ui.firstBigBar, 50, view.OnTool6Hover, Spots(view, "Spray", 4, true)).gameObject.SetActive(false);
        Tool("Tool4", ui.firstBigBar, -50, view.onTool4Hover, Spots(view, "Dirt", 4));
        var drill = Tool("Tool5", ui.firstBigBar, -150, view.onTool5Hover, Spots(view, "Hole", 5));
        // The five hole tips go under one container, so the drill can show or hide them together;
        // Tip also hides each tip on its own.
        drill.draggingTip = Kit.Go("HoleTips", view.newRing);
        for (int i = 1; i <= 5; i++)
        {
            Tip("Hole" + i, drill.draggingTip.transform, view.ring.transform.Find("Hole" + i));
        }
        drill.draggingTip.SetActive(false);

        // The style bar: its scroll content takes the chosen icon set; OK brings the tool bar.
        ui.secondBar = Edge(Kit.Ui("secondBar", rt, 0, 0, 150, 600), 0, 0.5f, -120, 0);
        ui.secondBar.gameObject.SetActive(false);
        // A nested ScrollBar, Viewport and Content of 150 x 500 each; the Content starts empty.
        Kit.Ui("Content", Kit.Ui("Viewport", Kit.Ui("ScrollBar", ui.secondBar, 0, 0, 150, 500), 0, 0, 150, 500), 0, 0, 150, 500);
        Kit.Button("BtnOk", ui.secondBar, ui.ShowBigBar, 0, -280, 90, 60);
        // The style icons Style_1 and Style_2 are parked under the root with no Icon child.
        ui.ringStyleIcons = Icons("ringStyleIcons", rt, "Style_", 1, Styles, view.ChangeRingStyle, false);

        ui.handTip = Kit.Ui("handTip", rt, 0, 0, 80, 80);
        Kit.Image("hand", ui.handTip, 0, 0, 80, 80).raycastTarget = false;
        ui.handTip.gameObject.SetActive(false);

        // The progress bar is anchored at top centre and lifted 50 px above that edge.
        ui.proBar = Edge(Kit.Ui("proBar", rt, 0, 0, 400, 60), 0.5f, 1, 0, 50).gameObject.AddComponent<ProgressBar>();
        ui.proBar.bar = Kit.Ui("bar", ui.proBar.transform, 0, 0, 30, 30);
        ui.proBar.lights = Kit.Ui("lights", ui.proBar.transform, -270, 0, 60, 60);
        ui.proBar.probar = Kit.Ui("probar", ui.proBar.transform, 0, 0, 30, 40);

        // Home, store and more-games are anchored at top centre, 120 px apart, 100 px above the
        // edge; more-games is only an image.
        ui.btnHome = Edge(Kit.Button("btnHome", rt, comm.OnClickHomeButton).transform, 0.5f, 1, -120, 100);
        ui.btnStore = Edge(Kit.Button("btnStore", rt, comm.OnClickStore).transform, 0.5f, 1, 0, 100);
        ui.btnMoregame = Edge(Kit.Image("btnMoregame", rt).transform, 0.5f, 1, 120, 100);
        var progress = Kit.Image("btnProgress", rt).gameObject.AddComponent<Button>();
        // The button passes its own transform to ShowChecklistPopup.
        progress.onClick.AddPersistentListener(ui.ShowChecklistPopup, progress.transform);
        ui.btnProgress = Edge(progress.transform, 1, 0.5f, 100, 200);

        // The decoration bar: colours first in the content; the tabs switch the icon sets.
        ui.bottomBar = Edge(Kit.Ui("bottomBar", rt, 0, 0, 900, 200), 0.5f, 0, 0, -200);
        var viewport = Kit.Ui("Viewport", ui.bottomBar, 0, 0, 800, 120);
        ui.m_bottomContent = Kit.Ui("Content", viewport, 0, 0, 800, 120);
        // The colour icons are numbered from 0 (Color_0 to Color_2) and stay under the root; the
        // three gem sets sit in the viewport, with Icon children.
        ui.ringColorIcons = Icons("ringColorIcons", rt, "Color_", 0, Colours, view.ChangeRingColor, false);
        ui.bigDiamodIcons = Icons("bigDiamodIcons", viewport, "Big_", 1, Gems, view.ChangeBigDiamod, true);
        ui.mediumDiamodIcons = Icons("mediumDiamodIcons", viewport, "Medium_", 1, Gems, view.ChangeMediumDiamod, true);
        ui.smallDiamodIcons = Icons("smallDiamodIcons", viewport, "Small_", 1, Gems, view.ChangeSmallDiamod, true);
        RectTransform[] sets = { ui.ringColorIcons, ui.bigDiamodIcons, ui.mediumDiamodIcons, ui.smallDiamodIcons };
        string[] tabs = { "TabColor", "TabBig", "TabMedium", "TabSmall" };
        // Tab i stands at x -330 + 150 i (-330, -180, -30, 120). Each tab adds one listener per
        // set with SetActive(i == j), so tapping TabBig shows only bigDiamodIcons.
        for (int i = 0; i < tabs.Length; i++)
        {
            var tab = Kit.Image(tabs[i], ui.bottomBar, -330 + 150 * i, 80, 120, 50).gameObject.AddComponent<Button>();
            for (int j = 0; j < sets.Length; j++)
            {
                tab.onClick.AddPersistentListener<bool>(sets[j].gameObject.SetActive, i == j);
            }
        }
        Kit.Button("btnComplete", ui.bottomBar, ui.OnClickCompleteBtn, 400, 80, 90, 60);
        return ui;
    }

    /// <summary>A drag tool in a bar: its drag, and its trigger calling hover over the given spots.</summary>
    static CollisionTriggerTool Tool(string name, Transform bar, float y, UnityAction<CollisionTriggerTool> hover, params Collider2D[] spots)
    {
        // A 90 x 90 image at x 0 in the bar. The drag moves this image itself, and the trigger
        // passes the tool to hover.
        var img = Kit.Image(name, bar, 0, y, 90, 90);
        var drag = img.gameObject.AddComponent<UGUIDrag>();
        drag.dragTarget = img.rectTransform;
        var tool = img.gameObject.AddComponent<CollisionTriggerTool>();
        tool.drager = drag;
        tool.colliders = spots;
        tool.onTrigger.AddPersistentListener(hover);
        return tool;
    }

    static GameObject Tip(string name, Transform parent, Transform over)
    {
        var tip = Kit.Sprite(name, parent, 0, 0, 0.5f, 0.5f).gameObject;
        // Setting the world position places the tip over its spot whatever the parent is.
        tip.transform.position = over.position;
        tip.SetActive(false);
        return tip;
    }

    /// <summary>An icon set parked hidden; each icon (named prefix + n, its sprite on child Icon) calls pick(icon).</summary>
    static RectTransform Icons(string name, Transform parent, string prefix, int first, int count, UnityAction<GameObject> pick, bool icon)
    {
        // The set is 110 px per icon wide. Icon x = 110 (n - first) - 55 (count - 1), which
        // centres the row: for count 2, -55 and 55; for count 3, -110, 0 and 110. pick receives
        // the icon's GameObject.
        var set = Kit.Ui(name, parent, 0, 0, 110 * count, 110);
        for (int n = first; n < first + count; n++)
        {
            var img = Kit.Image(prefix + n, set, 110 * (n - first) - 55 * (count - 1), 0, 100, 100);
            if (icon)
            {
                Kit.Image("Icon", img.transform, 0, 0, 60, 60).raycastTarget = false;
            }
            img.gameObject.AddComponent<ToolIconButton>().onClickEvent.AddPersistentListener(pick, img.gameObject);
        }
        return set;
    }

    /// <summary>The story played at the end: a spine animation and its skip button.</summary>
    static StoryViewController BuildStory(Transform canvas)
    {
        var story = Kit.Add<StoryViewController>("StoryView");
        // This name matches the skeleton's 10-second animation. The zero scale keeps the skeleton
        // invisible until it is shown.
        story.animationName = "story";
        story.skeleton = Kit.Add<SkeletonAnimation>("storyAnim", story.transform);
        story.skeleton.AddAnimation("story", 10f);
        story.skeleton.transform.localScale = Vector3.zero;
        // The skip button is anchored top-right at (-100, -60), gets empty touch events and starts
        // hidden.
        var skip = Edge(Kit.Image("btnSkip", canvas).transform, 1, 1, -100, -60).gameObject.AddComponent<UITouchScale>();
        skip.onTouchDown = new UnityEvent();
        skip.onTouchClick = new UnityEvent();
        skip.gameObject.SetActive(false);
        story.btnSkip = skip.transform;
        return story;
    }

    /// <summary>
    /// Setting anchorMin and anchorMax to one point makes x and y an offset from that point of the
    /// parent. The cast throws if t is not a RectTransform.
    /// </summary>
    static RectTransform Edge(Transform t, float ax, float ay, float x, float y)
    {
        var rt = (RectTransform)t;
        rt.anchorMin = rt.anchorMax = new Vector2(ax, ay);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }

    static GameObject BuildSceneLock()
    {
        // The root has no parent; a full-screen mask sits under a 200 x 200 centred lock button.
        var root = Kit.Ui("ScenLocked", null, 0, 0, Screen.width, Screen.height);
        var c = root.gameObject.AddComponent<ScenLockedController>();
        c.mask = Kit.Image("mask", root, 0, 0, Screen.width, Screen.height);
        c.lockBtn = Kit.Button("lockBtn", root, c.OnClickLock, 0, 0, 200, 200).transform;
        return root.gameObject;
    }

    /// <summary>The storyboard: its preloader shows entry 0 (the background) on bg.</summary>
    static GameObject BuildStoryBoard()
    {
        var p = Kit.Popup<StoryBoardPopup>("StoryBoardPopup", 1000, 600);
        p.bg = Kit.Ui("bg", p.container, 0, 0, 1000, 600).gameObject.AddComponent<RawImage>();
        p.txtInfo = Kit.Text("txtInfo", p.container, 0, -250, 900, 80);
        var preload = p.gameObject.AddComponent<PreLoadResourcesManager>();
        // Entry 0 targets bg, which is the background the storyboard's preloader fills.
        preload.preLoadResources = new[] { new PreLoadResourcesManager.PreLoadResource { target = p.bg } };
        return p.gameObject;
    }

    static GameObject BuildCheckList()
    {
        var p = Kit.Popup<CheckListPopup>("RingDesignCheckListPopup", 600, 700);
        p.bg = Kit.Image("bg", p.container, 0, 0, 600, 700);
        var steps = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            // The five step marks sit at x 200, from y 240 down to -240 in 120 px steps.
            steps[i] = Kit.Image("step" + (i + 1), p.container, 200, 240 - 120 * i, 60, 60);
        }
        p.step1 = steps[0];
        p.step2 = steps[1];
        p.step3 = steps[2];
        p.step4 = steps[3];
        p.step5 = steps[4];
        // The close button's graphic is listed in animDisables.
        p.animDisables = new Graphic[] { Kit.Button("btnClose", p.container, p.Close, 270, 320, 80, 80).GetComponent<Graphic>() };
        return p.gameObject;
    }
}
