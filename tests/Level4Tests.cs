/*
 * Drives the Level4 disc-design scene with simulated taps and drags, then checks the sprites,
 * sounds, saved progress and scene change that result. The helpers wrap the design manager's UI
 * and view controllers. StartLevel must come first in each test; after it, tools are opened, items
 * picked and tools closed in that order. Each helper advances the simulated clock by a fixed
 * amount that the next step relies on. Every test ends by asserting that the host logged no
 * errors.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class Level4Tests : WorldTest
{
    static CDDesignUIController Ui { get { return CDDesignManager.Instance.uiController; } }
    static CDDesignViewController View { get { return CDDesignManager.Instance.viewController; } }

    static Vector2 OnScreen(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    static void Tap(Transform t)
    {
        // A RectTransform already sits in screen space, so its position is tapped as is; world
        // objects are projected through the main camera first, and the cast drops z.
        Host.Tap(t is RectTransform ? (Vector2)t.position : OnScreen(t.position));
        Host.Run(0.1f);
    }

    static void StartLevel()
    {
        Program.Register();
        Host.LoadScene("Level4");
        // Nothing else can run until the first menu has moved past x 89, and the test fails if
        // that doesn't happen within the limit.
        Assert.True(Host.RunUntil(() => Ui.firstMenu.anchoredPosition.x > 89, 20));
    }

    static void OpenTool(int tool)
    {
        Tap(Ui.firstMenu.Find("Tool" + tool));
        Host.Run(2.5f);
    }

    static void PickItem(int tool, int item)
    {
        Tap(Ui.secondMenuContenRoot.Find("Tool" + tool + "Items/item" + item));
        Host.Run(0.3f);
    }

    static void CloseTool(int tool)
    {
        Tap(Ui.secondMenu.Find("CloseBtn"));
        Host.Run(1.5f);
        // Every tool that closes must leave its complete mark active on the first menu.
        Assert.True(Ui.firstMenu.Find("Tool" + tool + "/complete").gameObject.activeSelf);
    }

    /// <summary>Adds sticker n (n > 2: a dragged one) and drops it at world point to; the new sticker.</summary>
    static Transform DragNewSticker(int n, Vector3 to)
    {
        PickItem(3, n);
        // This assumes the picked sticker is appended as the container's last child.
        Transform sticker = View.stickContainer.GetChild(View.stickContainer.childCount - 1);
        Drag(sticker.position, to);
        // The returned transform may have been destroyed on drop, so callers compare it with null
        // through Unity's overloaded equality.
        return sticker;
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        Host.PointerDown(OnScreen(from));
        // Each pointer event gets its own frame, so the down, the move and the up are seen
        // separately.
        Host.Step();
        Host.PointerMove(OnScreen(to));
        Host.Step();
        Host.PointerUp(OnScreen(to));
        Host.Run(0.2f);
    }

    /// <summary>Complete: the disc onto the projector, played, stopped and boxed, the cover closed.</summary>
    static void PlayDiscAndCloseBox()
    {
        // The complete button has to slide in past x -69 before it can be tapped.
        Assert.True(Host.RunUntil(() => Ui.complete.anchoredPosition.x < -69, 2));
        Tap(Ui.complete);
        Host.Run(2.5f);
        Assert.True(View.TipsObj.gameObject.activeSelf);
        Tap(View.btnOn);
        Host.Run(6.5f);
        Tap(View.btnOff);
        Host.Run(3f);
        Tap(View.CoverBox);
        Host.Run(2.5f);
    }

    static string File(SpriteRenderer sr)
    {
        return sr.sprite.texture.name;
    }

    [Fact]
    public void DesignedDiscIsGivenAndTheMapLoads()
    {
        StartLevel();
        OpenTool(1);
        PickItem(1, 2);
        CloseTool(1);
        OpenTool(2);
        PickItem(2, 1);
        CloseTool(2);
        // Texture names carry the level folder as well as the file, so the check covers both.
        Assert.Equal("Level4/colour_2.png", File(View.color));
        Assert.Equal("Level4/shading_1.png", File(View.diwen));

        OpenTool(3);
        // Child 0 is a template already in the container, and picked stickers follow it.
        Transform template = View.stickContainer.GetChild(0);
        PickItem(3, 1);
        // Sticker 1 lands at the container's local origin, while sticker 2 takes the template's
        // local position.
        Assert.Equal(Vector2.zero, (Vector2)View.stickContainer.GetChild(1).localPosition);
        PickItem(3, 2);
        Assert.Equal((Vector2)template.localPosition, (Vector2)View.stickContainer.GetChild(2).localPosition);
        Assert.Equal("Level4/stickers_2.png", File(View.stickContainer.GetChild(2).GetComponent<SpriteRenderer>()));
        // Sticker 3 dropped at (5, 2, 0) is removed, so the container still holds only the
        // template and two stickers.
        Assert.True(DragNewSticker(3, new Vector3(5, 2, 0)) == null);
        Assert.Equal(3, View.stickContainer.childCount);
        CloseTool(3);

        OpenTool(4);
        // The box sits at local x 0.5 while tool 4 is open and moves to 7 once it closes.
        Assert.Equal(0.5f, View.boxRoot.localPosition.x, 3);
        PickItem(4, 2);
        Assert.Equal("Level4/box_2.png", File(View.boxStick));
        CloseTool(4);
        Assert.Equal(7f, View.boxRoot.localPosition.x, 3);
        OpenTool(5);
        PickItem(5, 1);
        Assert.Equal("Level4/pen_color_1.png", View.painter.sourceTexture.name);
        CloseTool(5);

        // Finishing must play the sign sound, reparent the disc into the box and swap cover 1 for
        // cover 3.
        PlayDiscAndCloseBox();
        Assert.Contains("audio play: Tools/lv.4/sign", Host.Log);
        Assert.Equal(View.boxRoot, View.cdRoot.parent);
        Assert.True(View.cover3.gameObject.activeSelf && !View.cover1.gameObject.activeSelf);

        Tap(View.BtnComPlete);
        // The box is kept here so the test can check that it moves under the gift slot's parent
        // and is hidden once the map has loaded.
        Transform gift = View.boxRoot;
        Assert.Equal(CharactorHarry.Instance.CDGiftDefault.parent, gift.parent);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 40));
        Assert.Contains("audio play: Sounds/Tools/Phone Ringing", Host.Log);
        Assert.Contains("audio play: Dordania/lv.4/1 - I really don’t think so... but...okay", Host.Log);
        // Completing level 4 raises the saved current level to 5 and records one play of Level4.
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(1, UnlockManager.instance.GetLevelPlay("Level4"));
        Assert.False(gift.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StickerStaysOnlyWhereDroppedOnTheDiscOffItsHole()
    {
        StartLevel();
        OpenTool(3);
        Vector3 centre = View.cdRoot.position;
        Transform kept = DragNewSticker(3, centre + new Vector3(-1, -1.2f, 0));
        Transform onHole = DragNewSticker(3, centre);
        Assert.True(kept != null && onHole == null);
        // The kept sticker is expected at world x -1.12, to two decimals.
        Assert.Equal(-1.12f, kept.position.x, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PenPaintsTheDiscInTheChosenColour()
    {
        StartLevel();
        OpenTool(5);
        PickItem(5, 2);
        // Dragging from the pen to a point off the disc centre must paint part of the mask.
        Drag(View.transform.Find("pen").position, View.cdRoot.position + new Vector3(0.75f, 0.75f, 0));
        Assert.True(View.painter.GetComponent<PaintCompleteChecker>().Progress > 0 && View.painter.Mask.Share > 0);
        Assert.Equal("Level4/pen_color_2.png", View.painter.sourceTexture.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressPastFiveIsNotLowered()
    {
        // Saved progress already past level 5 must stay at 6 after this level is completed.
        PlayerPrefs.SetInt("CurrentLv", 6);
        UnlockManager.currentLv = 6;
        StartLevel();
        for (int tool = 1; tool <= 5; tool++)
        {
            OpenTool(tool);
            CloseTool(tool);
            // The complete button is on screen, at x below 0, only after the fifth tool closes.
            Assert.Equal(tool == 5, Ui.complete.anchoredPosition.x < 0);
        }
        PlayDiscAndCloseBox();
        Tap(View.BtnComPlete);
        Assert.True(Host.RunUntil(() => Host.Log.Contains("scene: MapPage"), 40));
        Assert.Equal(6, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(1, UnlockManager.instance.GetLevelPlay("Level4"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StickerDraggedOutAndBackKeepsItsScale()
    {
        StartLevel();
        OpenTool(3);
        PickItem(3, 3);
        Transform sticker = View.stickContainer.GetChild(View.stickContainer.childCount - 1);
        Vector3 from = sticker.position;
        Host.PointerDown(OnScreen(from));
        Host.Step();
        // Within one press, the sticker moves out, a little further, then back to its start.
        foreach (Vector3 to in new[] { new Vector3(5, 2, 0), new Vector3(5.2f, 2, 0), from })
        {
            Host.PointerMove(OnScreen(to));
            Host.Step();
        }
        Host.PointerUp(OnScreen(from));
        Host.Run(0.2f);
        // Going out and back must leave the sticker at unit scale.
        Assert.Equal(Vector3.one, sticker.localScale);
        Assert.Empty(Host.Errors);
    }
}
