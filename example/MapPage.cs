using DragonBones;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene MapPage: six stages (Level1 to Level6) that unlock with progress, the unlock particle, Dordania, and the
/// folding menu (home, store, rate, like, reset, sound).
/// </summary>
public static class MapPageScene
{
    // The stage objects' names; each stage's armature animation carries the same name.
    public static readonly string[] StageNames = { "16", "17", "18", "19", "20d", "20n" };

    public static void Register()
    {
        Host.RegisterScene("MapPage", Build);
    }

    static void Build()
    {
        Prefabs.EnsureCharacters();
        Canvas canvas = Kit.Stage();
        Kit.Go("SpriteLayerInputManager").AddComponent<SpriteLayerInputManager>();
        var page = Kit.Add<MapPageManager>("MapPageManager");
        page.calendarMaterial = StoryPageScene.CalendarMaterial;

        var view = Kit.Add<MapPageViewController>("GameView");
        page.viewController = view;
        view.levels = new GameObject[StageNames.Length];
        view.particlePos = new Vector3[StageNames.Length];
        for (int i = 0; i < StageNames.Length; i++)
        {
            float x = -6f + 2.4f * i;
            float y = i % 2 == 0 ? -1.5f : 1.5f;
            var stage = Kit.Sprite(StageNames[i], view.transform, x, y, 2, 2, true);
            stage.gameObject.AddComponent<UnityArmatureComponent>().AddAnimation(StageNames[i], 1f);
            // Only the first stage is open from the start; Init opens the others up to the current level.
            stage.GetComponent<BoxCollider2D>().enabled = i == 0;
            Kit.Sprite("block", stage.transform, 0, 0, 2, 2).gameObject.SetActive(i != 0);
            view.levels[i] = stage.gameObject;
            view.particlePos[i] = new Vector3(x, y + 1, 0);
        }
        view.paritcle = Kit.Particle("particle", view.transform);
        view.charactorParent = Kit.Go("charactor", view.transform, -7, -3.5f).transform;

        var ui = Kit.Add<MapUIController>("MapUI", canvas.transform);
        page.uiController = ui;
        RectTransform menu = Kit.Ui("menu", canvas.transform, -60, -300, 120, 600);
        menu.anchorMin = menu.anchorMax = new Vector2(1, 1);
        Kit.Animation(menu.gameObject, "menuanim", 0.3f);
        ui.menu = menu;
        ui.btnHome = (RectTransform)Kit.Button("btnHome", menu, ui.OnClickHome, 0, 240).transform;
        ui.btnStore = (RectTransform)Kit.Button("btnStore", menu, ui.OnClickStore, 0, 150).transform;
        Kit.Button("btnRate", menu, ui.OnClickRateUs, 0, 60);
        Kit.Button("btnLike", menu, ui.OnClickLike, 0, -30);
        Kit.Button("btnReset", menu, ui.OnClickReset, 0, -120);
        // "off" covers "on": tapping the shown icon switches to the other.
        RectTransform sound = Kit.Ui("sound", menu, 0, -210);
        Kit.Button("on", sound, ui.OnClickSoundOff);
        Kit.Button("off", sound, ui.OnClickSoundOn).gameObject.SetActive(false);
        ui.sound = sound;
        // The last child stays shown while the menu is folded, to open it again.
        Kit.Button("btnMenu", menu, ui.OnClickMenu, 0, -300);
    }
}
