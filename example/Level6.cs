/*
 * Builds the Level6 scene when the host asks for it by name. It creates a page manager and a view
 * shrunk to 0.88 scale, then the decor sprites, the two characters and two speech bubbles, each
 * stored in the view's fields. Next comes a UI controller with a six-button first menu, a hidden
 * second menu, and one hidden item panel per tool. Every item icon calls its tool's view handler
 * with the item's number. A complete button closes the build.
 */
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene Level6: the restaurant Harry decorates (light, tree, tablecloth, chairs, candle, bouquet), then the ending
/// over at Dordania's home and the map.
/// </summary>
public static class Level6Scene
{
    /// <summary>
    /// Each tool's panel holds this many icons, and the panel's height is Items * 150 (450 for
    /// three).
    /// </summary>
    const int Items = 3;

    public static void Register()
    {
        Host.RegisterScene("Level6", Build);
    }

    static void Build()
    {
        Prefabs.EnsureCharacters();
        Canvas canvas = Kit.Stage();
        var page = Kit.Add<Level6PageManager>("Level6PageManager");

        // The camera offsets in the ending are tuned for this view scale.
        var view = Kit.Add<Level6ViewController>("GameView");
        view.transform.localScale = Vector3.one * 0.88f;
        Transform v = view.transform;
        page.viewController = view;
        view.light = Kit.Sprite("light", v, 0, 2.66f, 2, 1.5f);
        view.tree = Kit.Sprite("tree", v, -5.5f, 0, 2, 5);
        view.tableCloth = Kit.Sprite("tablecloth", v, 0, -1.4f, 5, 2);
        view.chairL = Kit.Sprite("chairL", v, -3, -1.6f, 3, 4);
        view.chairR = Kit.Sprite("chairR", v, 3, -1.6f, 3, 4);
        // Both chairs are drawn at half scale.
        view.chairL.transform.localScale = view.chairR.transform.localScale = Vector3.one * 0.5f;
        view.candleU = Kit.Sprite("candle", v, -0.8f, -0.3f, 0.5f, 1);
        view.candD = Kit.Sprite("candleD", v, -0.8f, -0.8f, 0.5f, 0.3f);
        view.huashu = Kit.Sprite("bouquet", v, 0.8f, -0.3f, 1, 1.2f);
        // Harry walks in from the spot the intro parks him at for the decorating.
        view.harry = Kit.Go("harry", v).transform;
        view.harry.localPosition = new Vector3(9.8f, -4.72f, -10);
        view.dordania = Kit.Go("dordania", v, 17, -4.72f).transform;
        // Both characters share the 0.4 scale. Dordania waits at x 17, further right than Harry's
        // 9.8.
        view.harry.localScale = view.dordania.localScale = Vector3.one * 0.4f;
        view.showText = Bubble("showText", v, 3.5f, 1.5f, "Umm...Okay");
        // The second bubble starts with empty text and sits at x 19, near Dordania.
        view.showText2 = Bubble("showText2", v, 19, 1.5f, "");
        page.SmallStarParticle = Kit.Particle("SmallStarParticle", v);
        page.levelfinishParticle = Kit.Particle("levelfinishParticle", v);

        var ui = Kit.Ui("UIController", canvas.transform, 0, 0, Screen.width, Screen.height).gameObject.AddComponent<Level6UIController>();
        page.uiController = ui;
        ui.firstMenu = Side("firstMenu", canvas.transform, -148, 140);
        // Tool1 to Tool6 step down by 100 from y 250, so Tool6 lands at -250. Each gets a hidden
        // tick in its corner.
        for (int i = 1; i <= 6; i++)
        {
            Button tool = Kit.Button<int>("Tool" + i, ui.firstMenu, ui.OnClickTool, i, 0, 250 - (i - 1) * 100, 90, 90);
            Kit.Image("complete", tool.transform, 30, -30, 40, 40).gameObject.SetActive(false);
        }

        ui.secondMenu = Side("secondMenu", canvas.transform, -120, 160);
        // The close icon sits at the top of the second menu, at y 280.
        Kit.Image("CloseBtn", ui.secondMenu, 0, 280, 80, 80).gameObject.AddComponent<UITouchScale>();
        ui.secondMenuContenRoot = Kit.Ui("contentRoot", ui.secondMenu, 0, -30, 160, 540);
        // Only the first menu is visible at start.
        ui.secondMenu.gameObject.SetActive(false);

        // Tool N's items, in the order of the first menu: light, tree, tablecloth, chair, candle, bouquet.
        var handlers = new UnityAction<int>[]
        {
            view.OnClickTool1Item, view.OnClickTreeItem, view.OnClickTool3Item,
            view.OnClickTool4Item, view.OnClickTool5Item, view.OnClickTool6Item
        };
        // Entry t holds tool t+1's panel, matching handlers[t].
        ui.toolContents = new RectTransform[6];
        for (int t = 0; t < 6; t++)
        {
            // Panels are parked at (2000, 2000) under the UI controller rather than inside the
            // second menu's content root.
            RectTransform content = Kit.Ui("toolContent" + (t + 1), ui.transform, 2000, 2000, 140, Items * 150);
            for (int k = 1; k <= Items; k++)
            {
                // Icons are spaced 150 apart and centred on the panel: y = (Items-1)*75 -
                // (k-1)*150 gives 150, 0 and -150 for k = 1, 2 and 3.
                var icon = Kit.Image("item" + k, content, 0, (Items - 1) * 75 - (k - 1) * 150, 120, 120).gameObject.AddComponent<ToolIconButton>();
                // k is bound into the persistent listener, so item 2 of the tree panel calls
                // OnClickTreeItem(2).
                icon.onClickEvent.AddPersistentListener(handlers[t], k);
            }
            content.gameObject.SetActive(false);
            ui.toolContents[t] = content;
        }

        Button complete = Kit.Button("complete", canvas.transform, view.OnClickComplete, 97, -260, 120, 120);
        ui.complete = (RectTransform)complete.transform;
        // With both anchors at the right middle, the button's (97, -260) offset counts from the
        // right edge's middle.
        ui.complete.anchorMin = ui.complete.anchorMax = new Vector2(1, 0.5f);
        Kit.CommButtons(canvas.transform);
    }

    /// <summary>A menu panel anchored on the screen's left edge, waiting at x.</summary>
    static RectTransform Side(string name, Transform canvas, float x, float w)
    {
        // The two menus use this with x -148 (width 140) and x -120 (width 160), both 640 tall.
        RectTransform rt = Kit.Image(name, canvas, x, 0, w, 640).rectTransform;
        rt.anchorMin = rt.anchorMax = new Vector2(0, 0.5f);
        return rt;
    }

    /// <summary>A hidden speech bubble: sprite with a TextMesh child.</summary>
    static Transform Bubble(string name, Transform parent, float x, float y, string text)
    {
        SpriteRenderer bg = Kit.Sprite(name, parent, x, y, 4, 2);
        var mesh = Kit.Add<TextMesh>("text", bg.transform);
        mesh.gameObject.AddComponent<MeshRenderer>();
        mesh.text = text;
        // The text is set before hiding, so the bubble already carries it when shown.
        bg.gameObject.SetActive(false);
        return bg.transform;
    }
}
