/*
 * Tests how views and pop-ups load and preload textures and sprites from Resources and from file
 * URLs, including one path that fails to open. ViewProbe and PopupProbe only start the protected
 * loader coroutines from outside the class. Each test builds its objects with Kit inside Load,
 * advances time with Host.Step and Host.Run, then checks the loaded dictionaries, the callbacks
 * and the Host log. Dictionary keys are compared after an ordinal sort, so the expected arrays do
 * not depend on the order in which loads finish.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Asset = BasePageManager.Asset;
using Kind = BasePageManager.AssetType;

// Reach the protected loaders as the game's pages do.
public class ViewProbe : BaseView
{
    public void Replace(string url, SpriteRenderer sr, Action<Texture2D> d) { StartCoroutine(LoadSpriteAndReplace(url, sr, d)); }
    public void Sprite(string path, LoadSpriteCallBack d) { StartCoroutine(LoadSprite(CharactorData.CharactorPart.Shoes, path, d)); }
    public void Texture(string url, Action<Texture2D> d) { StartCoroutine(LoadTexture(url, d)); }
}

public class PopupProbe : BasePopUp
{
    public void Replace(string url, Image img, Action<Texture2D> d) { StartCoroutine(LoadSpriteAndReplace(url, img, d)); }
    public void Replace(string url, SpriteRenderer sr, Action<Texture2D> d) { StartCoroutine(LoadSpriteAndReplace(url, sr, d)); }
    public void Texture(string url, Action<Texture2D> d) { StartCoroutine(LoadTexture(url, d)); }
}

/// <summary>J32: asset loading.</summary>
public class AssetLoadingTests : PartsTest
{
    /// <summary>
    /// Missing is the path that every test expects to fail; Missed counts the log lines for it.
    /// </summary>
    const string Book = "comm/openBook.png", Board = "Level4/storyboard.png", Missing = "comm/missing.png";

    /// <summary>
    /// Every test asset gets a centred pivot and Repeat wrap. The resources flag picks the
    /// Resources folder instead of StreamingAssets.
    /// </summary>
    static Asset A(string path, Kind type, bool resources = false)
    {
        return new Asset
        {
            path = path, type = type, pivot = Vector2.one * 0.5f, warpMode = BasePageManager.AssetWarpMode.Repeat,
            folder = resources ? BasePageManager.AssetPath.Resources : BasePageManager.AssetPath.StreamingAssets,
        };
    }

    static int Missed()
    {
        return Host.Log.FindAll(l => l.StartsWith("log: Couldn't open file") && l.EndsWith(Missing)).Count;
    }

    static List<string> Keys<T>(Dictionary<string, T> d)
    {
        var keys = new List<string>(d.Keys);
        // Ordinal order puts capitals before lower case: "Level4/…" (L) comes before "Preload/…"
        // (P), which comes before "comm/…" (c), and inside Preload, "Icons" comes before "None",
        // which comes before "bg".
        keys.Sort(StringComparer.Ordinal);
        return keys;
    }

    [Fact]
    public void ViewPreloadsBothFoldersCompletesOnceKeepsCache()
    {
        ViewProbe view = null;
        Load(() =>
        {
            view = Kit.Add<ViewProbe>("View");
            view.preLoadTextures = new[] { A("Preload/bg", Kind.Texture2D, true), A("Preload/bg", Kind.Sprite, true),
                A("Preload/Icons", Kind.Sprites, true), A(Book, Kind.Texture2D), A(Board, Kind.Sprite), A(Missing, Kind.Sprite),
                A("Preload/None", Kind.Sprites, true) };
        });
        int done = 0;
        // Subscribed before StartPreLoad so that the single completion is counted; one Step alone
        // must not complete it.
        view.OnPreloaded += () => done++;
        view.StartPreLoad();
        Host.Step();
        Assert.Equal(0, done);
        Host.Run(0.5f);
        Assert.Equal(1, done);
        // Sprites assets are keyed by their folder in loadedTexture2D, even Preload/None, which
        // yields no sprite. Preload/bg is listed twice but gives one key here and one in
        // loadedSprite. Missing appears in neither dictionary.
        Assert.Equal(new[] { Board, "Preload/Icons", "Preload/None", "Preload/bg", Book }, Keys(view.loadedTexture2D));
        // A Sprites folder expands into one key per sprite under the folder path.
        Assert.Equal(new[] { Board, "Preload/Icons/icon_1", "Preload/Icons/icon_2", "Preload/bg" }, Keys(view.loadedSprite));
        Texture2D book = view.loadedTexture2D[Book];
        Assert.Equal(TextureWrapMode.Repeat, book.wrapMode);
        Assert.Equal(4, view.loadedSprite[Board].rect.width);
        Assert.Equal(1, Missed());

        // A second preload must reuse the cached texture object rather than load Book again.
        view.StartPreLoad();
        Host.Run(0.5f);
        Assert.Same(book, view.loadedTexture2D[Book]);

        // Destroyed, the view frees its own textures and leaves the Resources assets to Resources.
        Texture2D bg = view.loadedTexture2D["Preload/bg"];
        UnityEngine.Object.Destroy(view.gameObject);
        // Destroy takes effect only after a frame, so the null checks need this step.
        Host.Step();
        Assert.True(book == null && bg != null);
    }

    [Fact]
    public void ViewLoadersSkipTheCallbackOnAMissingFile()
    {
        ViewProbe view = null;
        SpriteRenderer shoe = null, sock = null;
        Load(() =>
        {
            view = Kit.Add<ViewProbe>("View");
            shoe = Kit.Sprite("Shoe", view.transform);
            sock = Kit.Sprite("Sock", view.transform);
        });
        Sprite old = shoe.sprite, kept = sock.sprite;
        var got = new List<UnityEngine.Object>();
        view.Replace(Book, shoe, t => got.Add(t));
        view.Replace(Missing, sock, t => got.Add(t));
        view.Sprite("Level1/Shoes/slipper_01.png", (part, s) => got.Add(s));
        view.Sprite(Missing, (part, s) => got.Add(s));
        view.Texture(Board, t => got.Add(t));
        view.Texture(Missing, t => got.Add(t));
        Host.Run(0.2f);

        // Only the three files that exist call back, in the order they were started. The three
        // Missing requests skip the callback but each logs once, hence Missed() is 3.
        Assert.Equal(3, got.Count);
        // Unity's overloaded == makes a destroyed object equal null, so this requires the replaced
        // sprite to have been destroyed.
        Assert.True(old == null);
        Assert.Same(got[0], shoe.sprite.texture);
        Assert.Equal(Book, got[0].name);
        // The view's replace loader leaves the texture at Clamp, while the pop-up's LoadTexture
        // result below is Repeat.
        Assert.Equal(TextureWrapMode.Clamp, shoe.sprite.texture.wrapMode);
        // A failed replace must leave the renderer's existing sprite in place.
        Assert.Same(kept, sock.sprite);
        Assert.Equal(4, ((Sprite)got[1]).rect.height);
        Assert.Equal(Board, got[2].name);
        Assert.Equal(3, Missed());
    }

    [Fact]
    public void PopupPreloadsBeforeOpeningLoadersAnswerNull()
    {
        Host.RegisterPrefab("AssetPopUp", () =>
        {
            var root = Kit.Ui("AssetPopUp", null, 0, 0, 1280, 720);
            var p = root.gameObject.AddComponent<PopupProbe>();
            p.mask = Kit.Image("mask", root, 0, 0, 1280, 720);
            p.container = Kit.Ui("container", root, 0, 0, 800, 600);
            // Empty, so no graphic is switched off during the open animation.
            p.animDisables = new Graphic[0];
            p.preLoadTextures = new[] { A("Preload/bg", Kind.Sprite, true), A(Book, Kind.Texture2D), A(Missing, Kind.Sprite),
                A("Preload/None", Kind.Sprites, true) };
            Kit.Image("icon", p.container);
            return root.gameObject;
        });
        Load(() => Kit.Stage());
        var popup = BasePopUp.Show<PopupProbe>("AssetPopUp");
        int started = 0, shown = 0;
        popup.onStartEvent.AddListener(() => started++);
        popup.onShowEvent.AddListener(() => shown++);
        Host.Run(0.8f);
        // Preloading holds back the start: nothing by 0.8 s, and exactly one start and one show by
        // 3.3 s.
        Assert.Equal(0, started);
        Host.Run(2.5f);
        Assert.Equal(new[] { 1, 1 }, new[] { started, shown });
        Assert.Equal(new[] { "Preload/bg" }, Keys(popup.loadedSprite));
        // As in the view, the Sprites folder Preload/None lands only in loadedTexture2D, and
        // Missing lands nowhere.
        Assert.Equal(new[] { "Preload/None", Book }, Keys(popup.loadedTexture2D));
        Assert.Equal(1, Missed());

        var icon = popup.container.Find("icon").GetComponent<Image>();
        var got = new List<Texture2D>();
        popup.Replace(Book, icon, t => got.Add(t));
        popup.Replace(Missing, Kit.Sprite("Stage", null), t => got.Add(t));
        popup.Texture(Book, t => got.Add(t));
        popup.Texture(Missing, t => got.Add(t));
        Host.Run(0.2f);

        // Unlike the view's loaders, the pop-up's loaders call back on a missing file, with null.
        // That gives four entries, with nulls at 1 and 3.
        Assert.Equal(4, got.Count);
        Assert.Same(got[0], icon.sprite.texture);
        Assert.Equal(new Vector2(4, 4), icon.rectTransform.sizeDelta);
        Assert.Null(got[1]);
        Assert.Equal(TextureWrapMode.Repeat, got[2].wrapMode);
        Assert.Equal(Book, got[2].name);
        Assert.Null(got[3]);

        Sprite bg = popup.loadedSprite["Preload/bg"];
        // After closing and 2 s, the pop-up must be destroyed while the sprite it got from
        // Resources survives.
        popup.Close();
        Host.Run(2);
        Assert.True(popup == null && bg != null);
    }
}
