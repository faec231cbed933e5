using StandIn;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Scene Level4: Harry designs a CD. The disc (colour, shading, stickers, pen painter) with its drop zones and the pen, the box
/// with its sticker and covers, the projector with the on/off buttons, and the two-level tool menu.
/// </summary>
public static class Level4Scene
{
    // Items per tool; each loads Level4/<file>_<n>.png.
    const int Colours = 2, Shadings = 2, Stickers = 3, Boxes = 2, Pens = 2;

    public static void Register()
    {
        Host.RegisterScene("Level4", Build);
    }

    static void Build()
    {
        Prefabs.EnsureCharacters();
        Canvas canvas = Kit.Stage();
        Kit.Go("SpriteLayerInputManager").AddComponent<SpriteLayerInputManager>();
        var page = Kit.Add<CDDesignManager>("CDDesignManager");
        var view = Kit.Add<CDDesignViewController>("GameView");
        page.viewController = view;
        page.SmallStarParticle = Kit.Particle("SmallStarParticle", view.transform);
        page.levelfinishParticle = Kit.Particle("levelfinishParticle", view.transform);

        view.Harry = Kit.Go("Harry", view.transform, -9, -2.5f).transform;
        BuildDisc(view);
        BuildProjector(view);
        BuildBox(view);
        view.TipsObj = Kit.Sprite("tips", view.transform, 2.5f, 2, 3, 1).transform;
        view.TipsObj.gameObject.SetActive(false);
        view.Text = Kit.Sprite("Text", view.transform, 3, 2.5f, 4, 2).transform;
        Kit.Add<TextMesh>("text", view.Text).gameObject.AddComponent<MeshRenderer>();
        view.Text.gameObject.SetActive(false);

        page.uiController = BuildMenus(canvas.transform, view);
        view.BtnComPlete = Edge(Kit.Button("BtnComPlete", canvas.transform, view.OnClickCompete).transform, 1, 113, -250);
        Kit.CommButtons(canvas.transform);
    }

    /// <summary>The disc "CD/diy" as SetGift finds it: colour, shading, the sticker container and the painter; the pen beside it.</summary>
    static void BuildDisc(CDDesignViewController view)
    {
        view.cdRoot = Kit.Go("CD", view.transform).transform;
        view.cdRoot.localPosition = new Vector3(-0.12f, -0.87f, -11);
        view.cdRotate = Kit.Go("diy", view.cdRoot).transform;
        view.color = Kit.Sprite("Color", view.cdRotate, 0, 0, 4, 4);
        view.diwen = Kit.Sprite("Diwen", view.cdRotate, 0, 0, 4, 4);
        view.stickContainer = Kit.Go("￥StickeContainer", view.cdRotate).transform;
        // The template every sticker is cloned from: hidden, draggable, stays where it is dropped.
        var template = Kit.Sprite("sticker", view.stickContainer, 1.2f, 0.8f, 1, 1, true);
        template.gameObject.AddComponent<SpriteDrag>().releaseAutoBack = false;
        template.gameObject.SetActive(false);
        view.painter = Kit.Add<RenderTexturePainter>("painter", view.cdRotate);
        view.painter.size = new Vector2(4, 4);
        view.painter.gameObject.AddComponent<PaintCompleteChecker>().size = new Vector2(4, 4);
        // The pen beside the disc strokes its painter.
        var pen = Kit.Sprite("pen", view.transform, -4, -2, 1, 1, true);
        pen.gameObject.AddComponent<SpriteDrag>();
        pen.gameObject.AddComponent<SpriteScribbleTool>().painters = new[] { view.painter };
        // Stickers stay only over the disc (zhuangshi2) and off its hole (zhuangshi1).
        Kit.Go("zhuangshi2", view.cdRoot).AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
        Kit.Go("zhuangshi1", view.cdRoot).AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
    }

    static void BuildProjector(CDDesignViewController view)
    {
        view.cdProjector = Kit.Sprite("projector", view.transform, 8, -0.5f, 5, 5).transform;
        view.cdProjectRotate = Kit.Sprite("turntable", view.cdProjector, 0, 0, 3, 3).transform;
        view.btnOn = Kit.Sprite("on", view.cdProjector, 3, -2, 1, 1, true).transform;
        view.btnOff = Kit.Sprite("off", view.cdProjector, 3, -2, 1, 1, true).transform;
        view.btnOff.gameObject.SetActive(false);
    }

    /// <summary>
    /// The box, off screen right: children 0, 1, 4 and 5 are sprites (SetGift re-orders them); "cover3" is the lid's
    /// tap area, enabled once the disc lies in the box.
    /// </summary>
    static void BuildBox(CDDesignViewController view)
    {
        view.boxRoot = Kit.Go("box", view.transform).transform;
        view.boxRoot.localPosition = new Vector3(7, -0.97f, -3);
        Kit.Sprite("boxBottom", view.boxRoot, 0, 0, 4.5f, 4.5f);
        view.boxStick = Kit.Sprite("boxStick", view.boxRoot, 0, -1.8f, 2, 0.6f);
        var coverBox = Kit.Go("cover3", view.boxRoot, 3.5f, 0).AddComponent<BoxCollider2D>();
        coverBox.size = new Vector2(2.5f, 4.5f);
        coverBox.enabled = false;
        view.CoverBox = coverBox.transform;
        view.CoverNotice = Kit.Sprite("CoverNotice", view.boxRoot, 3.5f, 2.5f, 1, 1).transform;
        view.CoverNotice.gameObject.SetActive(false);
        view.cover1 = Kit.Sprite("cover1", view.boxRoot, 3.5f, 0, 2.5f, 4.5f).transform;
        view.cover2 = Kit.Sprite("cover2", view.boxRoot, 2, 0, 1, 4.5f).transform;
        view.cover2.gameObject.SetActive(false);
        view.cover3 = Kit.Sprite("coverClosed", view.boxRoot, 0, 0, 4.5f, 4.5f).transform;
        view.cover3.gameObject.SetActive(false);
    }

    /// <summary>First menu (Tool1..Tool5, each with its hidden tick), the second menu and its item panels, complete.</summary>
    static CDDesignUIController BuildMenus(Transform canvas, CDDesignViewController view)
    {
        var rt = Kit.Ui("UIController", canvas, 0, 0, Screen.width, Screen.height);
        var ui = rt.gameObject.AddComponent<CDDesignUIController>();

        ui.firstMenu = Edge(Kit.Ui("firstMenu", rt, 0, 0, 140, 600), 0, -148, 0);
        for (int i = 1; i <= 5; i++)
        {
            var tool = Kit.Button<int>("Tool" + i, ui.firstMenu, ui.OnClickTool, i, 0, 240 - 120 * i, 110, 110);
            Kit.Image("complete", tool.transform, 35, -35, 40, 40).gameObject.SetActive(false);
        }

        ui.secondMenu = Edge(Kit.Ui("secondMenu", rt, 0, 0, 150, 600), 0, -120, 0);
        ui.secondMenu.gameObject.SetActive(false);
        var close = Kit.Image("CloseBtn", ui.secondMenu, 0, 330, 70, 70).gameObject.AddComponent<UITouchScale>();
        close.onTouchDown = new UnityEvent();
        close.onTouchClick = new UnityEvent();
        ui.secondMenuContenRoot = Kit.Ui("content", ui.secondMenu, 0, 0, 150, 560);

        ui.toolContents = new RectTransform[]
        {
            Panel(ui, 1, Colours, view.OnClickColor),
            Panel(ui, 2, Shadings, view.OnClickDiwen),
            Panel(ui, 3, Stickers, view.OnClickStick),
            Panel(ui, 4, Boxes, view.OnClickBoxStick),
            Panel(ui, 5, Pens, view.loadMaskTexture),
        };

        ui.complete = Edge(Kit.Button("complete", rt, ui.OnClickComplete).transform, 1, 86, 250);
        return ui;
    }

    /// <summary>A tool's item panel, parked hidden under the controller; item n calls handler(n).</summary>
    static RectTransform Panel(CDDesignUIController ui, int tool, int count, UnityAction<int> handler)
    {
        var panel = Kit.Ui("Tool" + tool + "Items", ui.transform, 2000, 2000, 130, 120 * count);
        for (int n = 1; n <= count; n++)
        {
            var item = Kit.Image("item" + n, panel, 0, panel.sizeDelta.y / 2 - 120 * n + 60, 110, 110);
            item.gameObject.AddComponent<ToolIconButton>().onClickEvent.AddPersistentListener(handler, n);
        }
        panel.gameObject.SetActive(false);
        return panel;
    }

    /// <summary>Anchors t at the left (side 0) or right (side 1) middle of its parent, at (x, y) from there.</summary>
    static RectTransform Edge(Transform t, float side, float x, float y)
    {
        var rt = (RectTransform)t;
        rt.anchorMin = rt.anchorMax = new Vector2(side, 0.5f);
        rt.anchoredPosition = new Vector2(x, y);
        return rt;
    }
}
