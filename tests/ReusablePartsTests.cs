/*
 * Provides a base for tests that build a small scene in code, along with tests of shared UI
 * controls: touch squash, block layers, scroll buttons, a looping item row, a bouncing sprite and
 * a progress bar. PartsTest registers prefabs on construction, runs each builder as a scene of its
 * own and supplies screen helpers. Its Dispose asserts that the host logged no errors, so every
 * derived test fails on a logged error. Tests fill captured locals in the builder and use them
 * only after Load. Counts of exact log lines show how many times a sound played.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Loads a small scene fragment built as the editor holds it.</summary>
public abstract class PartsTest : WorldTest
{
    protected PartsTest()
    {
        // This runs for each test, because xUnit creates a new instance per test.
        Prefabs.Register();
    }

    public override void Dispose()
    {
        // The error check runs before base disposal tears down the world.
        Assert.Empty(Host.Errors);
        base.Dispose();
    }

    protected static void Load(Action build)
    {
        // The builder becomes the scene's content, and one Step after loading lets the new objects
        // update once before the test acts.
        Host.RegisterScene("Fragment", build);
        Host.LoadScene("Fragment");
        Host.Step();
    }

    protected static Vector2 Screen(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    // Press at the first point, a frame at each next one, release at the last.
    protected static void Drag(params Vector2[] points)
    {
        Host.PointerDown(points[0]);
        Host.Step();
        for (int i = 1; i < points.Length; i++)
        {
            Host.PointerMove(points[i]);
            Host.Step();
        }
        Host.PointerUp(points[points.Length - 1]);
        Host.Step();
    }

    protected static Vector2 X(float x)
    {
        // A screen point at height 360, used for the taps and drags made along one row.
        return new Vector2(x, 360);
    }

    protected static int Count(string line)
    {
        // Only exact matches count, so another path for the same sound adds nothing.
        return Host.Log.FindAll(l => l == line).Count;
    }
}

/// <summary>J29: UI controls.</summary>
public class ReusablePartsTests : PartsTest
{
    const string Click = "audio play: Sounds/UI/button_common";

    [Fact]
    public void ToolIconSquashesAndFiresButNotUnderBlockLayers()
    {
        UITouchScale touch = null;
        ToolIconButton icon = null;
        Load(() =>
        {
            var img = Kit.Image("Tool1", Kit.Stage().transform);
            touch = img.gameObject.AddComponent<UITouchScale>();
            icon = img.gameObject.AddComponent<ToolIconButton>();
        });
        int down = 0, clicks = 0, tools = 0;
        touch.onTouchDown.AddListener(() => down++);
        touch.onTouchClick.AddListener(() => clicks++);
        icon.onClickEvent.AddListener(() => tools++);

        Host.Tap(X(640));
        // A tap squashes the icon wider and flatter at once, fires each of the three events once
        // and plays one click; half a second later the icon is back at unit scale.
        Assert.True(icon.transform.localScale.x > 1 && icon.transform.localScale.y < 1);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { down, clicks, tools });
        Assert.Equal(1, Count(Click));
        Host.Run(0.5f);
        Assert.Equal(Vector3.one, icon.transform.localScale);

        BlockLayer.Show();
        // Show queues the blocks; Remove without a delay destroys the oldest by the next tap, and
        // a tap made while any block remains doesn't reach the icon.
        BlockLayer.Show("BlockLayer3");
        BlockLayer[] shown = BlockLayer.blocks.ToArray();
        BlockLayer.Remove();
        Host.Tap(X(640));
        Assert.True(shown[0] == null && shown[1] != null);
        // With a delay, the second block stays until the delay passes, so the tap in between adds
        // no tool event.
        BlockLayer.Remove(0.5f);
        Host.Tap(X(640));
        Assert.Equal(1, tools);
        Host.Run(0.5f);
        Assert.True(shown[1] == null);
        Host.Tap(X(640));
        Assert.Equal(2, tools);

        // A block destroyed elsewhere leaves the queue: the next Remove takes the live one.
        BlockLayer.Show();
        UnityEngine.Object.Destroy(BlockLayer.blocks.Peek().gameObject);
        Host.Step();
        BlockLayer.Show();
        BlockLayer.Remove(0.5f);
        // Running past the delay removes the live block, and the tap reaches the icon again.
        Host.Run(0.6f);
        Host.Tap(X(640));
        Assert.Equal(3, tools);
    }

    [Fact]
    public void TouchScaleSilentWhenOffToggleActsTurningOn()
    {
        UITouchScale touch = null;
        Button button = null;
        ToolIconButton toggleIcon = null;
        Load(() =>
        {
            var canvas = Kit.Stage();
            button = Kit.Image("Btn", canvas.transform, -200, 0).gameObject.AddComponent<Button>();
            touch = button.gameObject.AddComponent<UITouchScale>();
            var tg = Kit.Image("Toggle", canvas.transform, 200, 0).gameObject;
            tg.AddComponent<Toggle>();
            toggleIcon = tg.AddComponent<ToolIconButton>();
        });
        int heard = 0, toggled = 0;
        touch.onTouchDown.AddListener(() => heard++);
        touch.onTouchClick.AddListener(() => heard++);
        toggleIcon.onClickEvent.AddListener(() => toggled++);

        // Neither a non-interactable button nor a disabled UITouchScale may report touches or play
        // the click.
        button.interactable = false;
        Host.Tap(X(440));
        touch.enabled = false;
        button.interactable = true;
        Host.Tap(X(440));
        Host.Run(0.2f);
        Assert.Equal(0, heard);
        Assert.Equal(0, Count(Click));

        // Three taps leave the toggle on with two events, which fits a toggle that starts off and
        // fires on each tap that turns it on.
        Host.Tap(X(840));
        Host.Tap(X(840));
        Host.Tap(X(840));
        Assert.True(toggleIcon.GetComponent<Toggle>().isOn);
        Assert.Equal(2, toggled);
    }

    [Fact]
    public void ScrollButtonsStepATenthInsideTheBounds()
    {
        ScrollRect scroll = null;
        Load(() =>
        {
            var canvas = Kit.Stage();
            scroll = Kit.Ui("Scroll", canvas.transform, 0, 0, 400, 100).gameObject.AddComponent<ScrollRect>();
            scroll.content = Kit.Ui("Content", scroll.transform, 500, 0, 1400, 1000);
            for (int i = 0; i < 4; i++)
            {
                // The buttons sit at canvas x -450, -150, 150 and 450 at y -250, and each takes
                // its direction from its index.
                var b = Kit.Image("Btn" + i, canvas.transform, -450 + i * 300, -250).gameObject.AddComponent<Button>().gameObject.AddComponent<ScrollButtonController>();
                b.scrollRect = scroll;
                b.direction = (ScrollButtonController.Direction)i;
            }
        });
        Action<int, float> press = (i, v) =>
        {
            // With the canvas centre at screen (640, 360), these points hit the buttons: -450 +
            // 640 = 190 and -250 + 360 = 110.
            Host.Tap(new Vector2(190 + i * 300, 110));
            Host.Run(0.5f);
            // Buttons 0 and 1 move the horizontal position, and buttons 2 and 3 move the vertical
            // one.
            Assert.Equal(v, i < 2 ? scroll.horizontalNormalizedPosition : scroll.verticalNormalizedPosition, 3);
        };
        // Left at 0 stays at 0, right steps to 0.1 and then 0.2, left steps back to 0.1, and right
        // at 1 stays at 1.
        press(0, 0);
        press(1, 0.1f);
        press(1, 0.2f);
        press(0, 0.1f);
        scroll.horizontalNormalizedPosition = 1;
        press(1, 1);
        // Vertical 1 is the top: the top button goes up to it, the down button away.
        scroll.verticalNormalizedPosition = 0.9f;
        press(2, 1);
        press(2, 1);
        press(3, 0.9f);
        // Each of the eight presses plays the sound, including those held at a bound.
        Assert.Equal(8, Count("audio play: UI/button_common"));
    }

    [Fact]
    public void LoopViewDragsWrapsAndGlidesToATappedItem()
    {
        LoopView loop = null, bare = null;
        var items = new List<Transform>();
        Load(() =>
        {
            loop = Kit.Image("LoopView", Kit.Stage().transform, 0, 0, 1280, 200).gameObject.AddComponent<LoopView>();
            loop.Content = Kit.Ui("Content", loop.transform);
            // Items are laid out 110 apart, width plus space, so the five span 550.
            loop.ItemWidth = 100;
            loop.ItemSpace = 10;
            loop.DragSound = "Sounds/UI/slide";
            loop.Tips = Kit.Image("Tips", loop.transform, 0, 150).gameObject;
            loop.Tips.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                var icon = Kit.Image("item" + i, loop.Content, i * 110, 0).gameObject.AddComponent<ToolIconButton>();
                icon.onClickEvent.AddListener(() => loop.OnClickPositionCheck(icon.transform));
                items.Add(icon.transform);
            }
            // A second row without tips.
            bare = Kit.Ui("Bare", loop.transform, 0, -300).gameObject.AddComponent<LoopView>();
            bare.Content = Kit.Ui("Content", bare.transform);
            for (int i = 0; i < 3; i++)
            {
                Kit.Image("item" + i, bare.Content, i * 110, 0).gameObject.AddComponent<ToolIconButton>();
            }
        });
        Assert.True(Host.RunUntil(() => loop.Tips.activeSelf, 5));
        // A row without tips still leaves its item buttons enabled.
        Assert.True(bare.Content.GetChild(0).GetComponent<ToolIconButton>().enabled);

        // The expected 390 fits the first 15-pixel move being ignored: 985 to 825 moves item 0 by
        // -160, and wrapping by 550 puts it at 390 as the last child.
        Drag(X(1000), X(985), X(905), X(825));
        Assert.False(loop.Tips.activeSelf);
        Assert.Same(items[0], loop.Content.GetChild(4));
        Assert.Equal(390, items[0].localPosition.x, 3);

        // Likewise, 715 to 795 adds 80, giving 470, which wraps back by 550 to -80 and makes item
        // 0 the first child again.
        Drag(X(700), X(715), X(795));
        Assert.Same(items[0], loop.Content.GetChild(0));
        Assert.Equal(-80, items[0].localPosition.x, 3);

        // A tap starts a glide that blocks dragging and disables the item buttons until it ends.
        Host.Tap(X(670));
        Assert.False(loop.CanDrag);
        Assert.False(items[2].GetComponent<ToolIconButton>().enabled);
        Assert.True(Host.RunUntil(() => loop.CanDrag, 5));
        Assert.True(items[2].GetComponent<ToolIconButton>().enabled);
        Assert.InRange(items[1].localPosition.x, 139, 141);
        Assert.Same(items[4], loop.Content.GetChild(0));
        // After the glide, item 4 is wrapped in front of item 0, one stride of 110 to its left.
        Assert.Equal(items[0].localPosition.x - 110, items[4].localPosition.x, 3);
    }

    [Fact]
    public void MoreGameBouncesOnItsColliderNotThroughUi()
    {
        Image banner = null;
        Transform more = null;
        Load(() =>
        {
            var canvas = Kit.Stage();
            more = Kit.Sprite("MoreGame", null, 3, 2, 1, 1, true).transform;
            more.gameObject.AddComponent<MoreGameAnim>();
            banner = Kit.Image("Banner", canvas.transform, 216, 144);
        });
        Vector2 at = Screen(more.position);
        // With the banner active, a tap here must not reach the sprite; with the banner hidden, a
        // tap 100 pixels to the right misses the collider.
        Host.Tap(at);
        banner.gameObject.SetActive(false);
        Host.Tap(at + new Vector2(100, 0));
        Assert.Equal(Vector3.one, more.localScale);
        Assert.Equal(0, Count("audio play: UI/button_common"));

        // A direct tap bounces the sprite above unit scale and plays one click, and the sprite is
        // back at unit scale within 0.4.
        Host.Tap(at);
        Assert.True(more.localScale.x > 1);
        Host.Run(0.4f);
        Assert.Equal(Vector3.one, more.localScale);
        Assert.Equal(1, Count("audio play: UI/button_common"));
    }

    [Fact]
    public void ProgressBarClampsAndLightsSweepFromTheEnd()
    {
        ProgressBar bar = null;
        Load(() =>
        {
            bar = Kit.Add<ProgressBar>("ProgressBar", Kit.Stage().transform);
            bar.bar = Kit.Ui("bar", bar.transform);
            bar.lights = Kit.Ui("lights", bar.transform, 270);
            bar.probar = Kit.Ui("probar", bar.transform, 0, 0, 30, 20);
        });
        // Each call sets the value, waits 0.2 and checks bar x and probar width; a value of 0.5
        // expects 167.5 and 183.5, half of the full 335 and 367.
        Action<float, float, float> set = (value, x, width) =>
        {
            bar.progress = value;
            Host.Run(0.2f);
            Assert.Equal(x, bar.bar.anchoredPosition.x, 3);
            Assert.Equal(width, bar.probar.sizeDelta.x, 3);
        };
        set(0.5f, 167.5f, 183.5f);
        Assert.Equal(-270, bar.lights.anchoredPosition.x, 3);
        set(1.5f, 335, 367);
        // The value 1.5 was clamped to 1, which gave the full bar x of 335 and width of 367.
        Assert.Equal(1, bar.progress);
        set(-0.2f, 0, 30);
        // The value -0.2 was clamped to 0, which put the bar back at 0 and left the probar at its
        // starting width of 30.
        Assert.Equal(0, bar.progress);
        // After a further second, the lights have swept from -270 to 270.
        Host.Run(1);
        Assert.Equal(270, bar.lights.anchoredPosition.x, 3);
    }
}
