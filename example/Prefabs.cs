/*
 * Registers named builders for the shared prefabs with the host and builds the two persistent
 * characters. Each builder creates a GameObject tree and fills its controller's fields. The store,
 * rate and present popups are built through Kit.Popup, filled inside their container, then passed
 * to Done. Done gathers the Graphic of every button under that container into animDisables.
 * Character builds the armature root, four hidden speech bubbles and Harry's gift sprite, then
 * runs Kit.Slots. After that, it uses reflection to hide the listed part fields and add components
 * to named parts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Bone2D;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The shared prefabs (loading screen, block layers, popups) and the two characters that survive every load.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("Loading", BuildLoading);
        // BlockLayer2 is fully transparent and BlockLayer3 is half-transparent black; both are
        // full-screen images carrying BlockLayer.
        Host.RegisterPrefab("BlockLayer2", () => BuildBlock(new Color(0, 0, 0, 0)));
        Host.RegisterPrefab("BlockLayer3", () => BuildBlock(new Color(0, 0, 0, 0.5f)));
        Host.RegisterPrefab("ConfirmPopUp", BuildConfirm);
        Host.RegisterPrefab("RateUsPopUp", BuildRateUs);
        // Both store prefabs share one builder, which the flag switches between the full and mini
        // layouts.
        Host.RegisterPrefab("IapPopUp", () => BuildStore(false));
        Host.RegisterPrefab("MiniIapPopup", () => BuildStore(true));
        Host.RegisterPrefab("PhotoPopUp", BuildPhoto);
        Host.RegisterPrefab("PresentPopup", BuildPresent);
        // IconParticle is a bare ParticleSystem object.
        Host.RegisterPrefab("IconParticle", () => Kit.Add<ParticleSystem>("IconParticle").gameObject);
    }

    /// <summary>Builds Dordania and Harry unless they already live (a scene started directly gets them too).</summary>
    public static void EnsureCharacters()
    {
        if (CharactorDordania.Instance == null)
        {
            Character<CharactorDordania>("CharactorDordania", "Dordania");
        }
        if (CharactorHarry.Instance == null)
        {
            Character<CharactorHarry>("CharactorHarry", "Harry");
        }
    }

    // Custom part slots the editor holds hidden until a part is put on.
    const string Hidden = "Tshirt ShortL ShortR Short HandWear Mask EarL EarR Neck ArmLeft ArmRight Glass ShoesSlotImgLeft "
        + "ShoesSlotImgRight FootL FootR FootLSprite FootRSprite Lv2ShoesL Lv2ShoesR NewHair LV2Thirt LV3Tshirt SkirtSpriteMesh "
        + "SmallLegLeft SmallLegRight PiDai Cloth ClothRight ClothRightSamll ClothLeft ClothLeftSmall Hair flower";

    /// <summary>
    /// The root holds T, and a child named after the character holds the Armature and Animator.
    /// Bubbles and slots hang below that child.
    /// </summary>
    static T Character<T>(string rootName, string instanceName) where T : CharactorData
    {
        var c = Kit.Add<T>(rootName);
        var inst = Kit.Go(instanceName, c.transform);
        c.CharactorInstance = inst;
        inst.AddComponent<Armature>();
        inst.AddComponent<Animator>();
        // The material is named after the root, "CharactorDordania" or "CharactorHarry".
        c.material = new Material(rootName);
        c.TextRoot = Kit.Go("text_root", inst.transform).transform;
        // "left" and "-left" both end in "left" and go to x -3; "right" and "-right" go to x 3.
        // All four sit at y 16.
        foreach (string side in new[] { "left", "right", "-left", "-right" })
        {
            var bubble = Kit.Sprite(side, c.TextRoot, side.EndsWith("left") ? -3 : 3, 16, 4, 2);
            Kit.Add<TextMesh>("text", bubble.transform).gameObject.AddComponent<MeshRenderer>();
            Kit.Sprite("tail", bubble.transform, 0, -1, 0.5f, 0.5f);
            bubble.gameObject.SetActive(false);
        }
        // Only Harry gets the default CD gift sprite, under a "gift" child of his instance.
        var harry = c as CharactorHarry;
        if (harry != null)
        {
            harry.CDGiftDefault = Kit.Sprite("CDGiftDefault", Kit.Go("gift", inst.transform).transform).transform;
        }
        // This comes before the loops below, which read c's part fields and cast them to
        // Transform.
        Kit.Slots(c, inst.transform);
        // Names that T doesn't declare as public fields return null from GetField and are skipped,
        // so one list serves both characters. A listed field that does exist must hold a
        // Transform.
        foreach (string name in Hidden.Split(' '))
        {
            FieldInfo f = typeof(T).GetField(name);
            if (f != null)
            {
                ((Transform)f.GetValue(c)).gameObject.SetActive(false);
            }
        }
        // Mask gets both a painter and a completion checker. Names absent from the character's
        // type are skipped as above.
        Part<SpriteMesh>(c, "ShortDefault", "SkirtSpriteMesh", "HairDefault");
        Part<SpriteFrame>(c, "ShortLDefault", "ShortRDefault");
        Part<RenderTexturePainter>(c, "Mask");
        Part<PaintCompleteChecker>(c, "Mask");
        return c;
    }

    /// <summary>
    /// For each named public field of c's runtime type, adds component T to the GameObject of the
    /// Transform it holds.
    /// </summary>
    static void Part<T>(Component c, params string[] fields) where T : Component
    {
        foreach (string name in fields)
        {
            FieldInfo f = c.GetType().GetField(name);
            if (f != null)
            {
                ((Transform)f.GetValue(c)).gameObject.AddComponent<T>();
            }
        }
    }

    static GameObject BuildLoading()
    {
        var canvas = Kit.Add<Canvas>("Loading");
        // Sorting order 100 draws the loading canvas over canvases with a lower order.
        canvas.sortingOrder = 100;
        var rt = (RectTransform)canvas.transform;
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        // Centred on the screen and sized to it, so the background covers the whole view.
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        var loading = canvas.gameObject.AddComponent<Loading>();
        loading.background = Kit.Image("bg", rt, 0, 0, Screen.width, Screen.height);
        return canvas.gameObject;
    }

    static GameObject BuildBlock(Color color)
    {
        // A null parent leaves the block layer as a root object.
        var img = Kit.Image("BlockLayer", null, 0, 0, Screen.width, Screen.height);
        img.color = color;
        img.gameObject.AddComponent<BlockLayer>();
        return img.gameObject;
    }

    static GameObject BuildConfirm()
    {
        var root = Kit.Ui("ConfirmPopUp", null, 0, 0, Screen.width, Screen.height);
        var c = root.gameObject.AddComponent<ConfirmPopUpController>();
        c.mask = Kit.Image("mask", root, 0, 0, Screen.width, Screen.height);
        c.mask.color = Color.black;
        c.container = Kit.Ui("container", root, 0, 0, 600, 400);
        c.txtInfo = Kit.Text("txtInfo", c.container, 0, 80, 500, 150);
        // Yes and No sit side by side at x -120 and 120 under the info text.
        Kit.Button("btnYes", c.container, c.OnClickYES, -120, -120, 160, 80);
        Kit.Button("btnNo", c.container, c.OnClickNO, 120, -120, 160, 80);
        return root.gameObject;
    }

    /// <summary>The popup's buttons stay unclickable until it has opened.</summary>
    static GameObject Done(BasePopUp p)
    {
        var list = new List<Graphic>();
        // Passing true includes buttons on inactive objects, so buttons under hidden roots are
        // collected too.
        foreach (Button b in p.container.GetComponentsInChildren<Button>(true))
        {
            list.Add(b.GetComponent<Graphic>());
        }
        p.animDisables = list.ToArray();
        return p.gameObject;
    }

    static GameObject BuildRateUs()
    {
        var p = Kit.Popup<RateUsPopUp>("RateUsPopUp");
        p.bg = Kit.Image("bg", p.container, 0, 0, 800, 600);
        p.firstPage = Kit.Ui("firstPage", p.container, 0, 0, 800, 600).gameObject;
        p.whyPage = Kit.Ui("whyPage", p.container, 0, 0, 800, 600).gameObject;
        // Only the first page shows at start.
        p.whyPage.SetActive(false);
        p.topTxt = Kit.Image("topTxt", p.firstPage.transform, 0, 200, 600, 80);
        p.bottomTxt = Kit.Image("bottomTxt", p.firstPage.transform, 0, 100, 600, 80);
        p.btnRateus = Kit.Button("btnRateus", p.firstPage.transform, p.OnClickRateUs, 0, -50, 300, 90).GetComponent<Image>();
        // Not Now and the corner close button both call Close.
        p.btnNotNow = Kit.Button("btnNotNow", p.firstPage.transform, p.Close, 0, -180, 300, 90).GetComponent<Image>();
        Kit.Button("btnWhy", p.firstPage.transform, p.OnclickWhy, 300, -180, 90, 90);
        p.btnClose = Kit.Button("btnClose", p.container, p.Close, 370, 270, 80, 80).GetComponent<Image>();
        return Done(p);
    }

    /// <summary>The full store (every product, restore) or the mini store (full version, the shop type's pack, video, store).</summary>
    static GameObject BuildStore(bool mini)
    {
        var p = Kit.Popup<IapPopUp>(mini ? "MiniIapPopup" : "IapPopUp", 900, 600);
        var c = p.container;
        p.bg = Kit.Image("bg", c, 0, 0, 900, 600);
        p.btnFullVersion = Kit.Button("btnFullVersion", c, p.OnClickGetFullVersion, 0, 150, 300, 90);
        Kit.Button("btnClose", c, p.Close, 420, 270, 80, 80);
        // The full store sets shop type All and returns here; the mini store falls through and
        // uses Full_Decora.
        if (!mini)
        {
            p.shopType = IapPopUp.IapShopType.All;
            p.topImg = Kit.Image("topImg", c, 0, 250, 500, 80);
            p.centerImg = Kit.Image("centerImg", c, 0, 50, 800, 100);
            p.btnAllLevel = Kit.Button("btnAllLevel", c, p.OnClickGetAllLevel, -200, 0, 300, 90);
            p.btnAllContent = Kit.Button("btnAllContent", c, p.OnClickGetAllContent, 200, 0, 300, 90);
            p.btnNoAds = Kit.Button("btnNoAds", c, p.OnClickGetNoAds, -200, -150, 300, 90);
            p.btnRestore = Kit.Button("btnRestore", c, p.OnClickRestore, 200, -150, 300, 90);
            return Done(p);
        }
        p.shopType = IapPopUp.IapShopType.Full_Decora;
        p.miniMainShop = Kit.Image("miniMainShop", c, 0, 250, 500, 80);
        p.miniLvAndDecoa = Kit.Image("miniLvAndDecoa", c, 0, 0, 600, 120);
        p.miniPartTitle = Kit.Image("miniPartTitle", c, 0, 80, 400, 60);
        // In the mini store, the all-level and all-content buttons each sit under their own root
        // object, which the popup keeps as a field.
        p.levelRoot = Kit.Ui("levelRoot", c, 0, 0, 600, 120).gameObject;
        p.btnAllLevel = Kit.Button("btnAllLevel", p.levelRoot.transform, p.OnClickGetAllLevel, 0, 0, 300, 90);
        p.DecoraRoot = Kit.Ui("DecoraRoot", c, 0, 0, 600, 120).gameObject;
        p.btnAllContent = Kit.Button("btnAllContent", p.DecoraRoot.transform, p.OnClickGetAllContent, 0, 0, 300, 90);
        p.btnVideo = Kit.Button("btnVideo", c, p.OnClickVideo, -200, -150, 300, 90);
        Kit.Button("btnStore", c, p.OnClickStore, 200, -150, 300, 90);
        return Done(p);
    }

    static GameObject BuildPhoto()
    {
        var p = Kit.Popup<PhotoPopUp>("PhotoPopUp", 900, 600);
        var c = p.container;
        // The photo is a 640 by 360 RawImage with an AspectRatioFitter.
        p.pic = Kit.Ui("pic", c, 0, 40, 640, 360).gameObject.AddComponent<RawImage>();
        p.pic.gameObject.AddComponent<AspectRatioFitter>();
        // The logo stamped on the photo is a prefab of its own.
        p.logoPrefab = Kit.Image("PhotoLogo", null, 0, 0, 200, 80).gameObject;
        Kit.Button("btnClose", c, p.OnClickClose, 420, 270, 80, 80);
        Kit.Button("btnDown", c, p.OnClickDown, -300, -230, 100, 100);
        Kit.Button("btnFacebook", c, p.OnClickFB, -100, -230, 100, 100);
        Kit.Button("btnTwitter", c, p.OnClickTwitter, 100, -230, 100, 100);
        Kit.Button("btnEmail", c, p.OnClickEmail, 300, -230, 100, 100);
        return Done(p);
    }

    static GameObject BuildPresent()
    {
        var p = Kit.Popup<PresentPopupController>("PresentPopup", 900, 600);
        var c = p.container;
        // The boxes' entrance; its end event lets them be picked.
        var show = AnimationClip.StandInCreate("present_show", 1.5f);
        // The event's time equals the clip's 1.5-second length, so it fires at the clip's end on
        // the popup's GameObject.
        show.AddEvent(new AnimationEvent { time = 1.5f, functionName = "OnAnimComplete" });
        var anim = p.gameObject.AddComponent<Animator>();
        anim.StandInAddState(show, true);
        // The animator starts disabled, so the entrance doesn't play when the prefab is built.
        anim.enabled = false;
        p.bg = Kit.Image("bg", c, 0, 0, 900, 600);
        p.title = Kit.Image("title", c, 0, 230, 500, 100);
        p.box1 = Box(p, "box1", -250);
        p.box2 = Box(p, "box2", 0);
        p.box3 = Box(p, "box3", 250);
        p.reward = Kit.Image("reward", c, 0, 0, 200, 200);
        // The reward starts fully transparent and ignores raycasts, so it neither shows nor blocks
        // taps on the boxes.
        p.reward.color = new Color(1, 1, 1, 0);
        p.reward.raycastTarget = false;
        p.paticle = Kit.Particle("paticle", c);
        // All three rewards are Level1 items, each with an id and an image name.
        p.datas = new[]
        {
            new PresentPopupController.Data { lv = "Level1", id = "lv1_pajamas3", img = "pajamas3" },
            new PresentPopupController.Data { lv = "Level1", id = "lv1_slipper3", img = "slipper3" },
            new PresentPopupController.Data { lv = "Level1", id = "lv1_hairband3", img = "hairband3" },
        };
        return Done(p);
    }

    static Image Box(PresentPopupController p, string name, float x)
    {
        var img = Kit.Image(name, p.container, x, -40, 200, 200);
        var b = img.gameObject.AddComponent<Button>();
        // Boxes start non-interactable; each click passes that box's own Image to OnClickBox.
        b.interactable = false;
        b.onClick.AddPersistentListener(p.OnClickBox, img);
        return img;
    }
}
