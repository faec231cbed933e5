/*
 * Registers a builder for the HomePage scene that lays out the camera and canvas, a
 * HomePageManager with its world art, and the canvas buttons whose clicks go to the manager or to
 * a CommUIButtonController. The world side holds the background, a crying character armature, a
 * tap-sized play-button armature kept hidden, and a title scaled to nothing.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The home page: the crying intro, play button, title logo and the settings buttons.</summary>
public static class HomePageScene
{
    public static void Register()
    {
        Host.RegisterScene("HomePage", Build);
    }

    static void Build()
    {
        var canvas = Kit.Stage();
        var m = Kit.Add<HomePageManager>("HomePageManager");
        m.gameObject.AddComponent<SpriteLayerInputManager>();
        // 17.8 by 10 units fills the view: Stage's orthographic size 5 shows 10 units high, and 10
        // × 16/9 ≈ 17.8 wide.
        m.bg = Kit.Sprite("bg", null, 0, 0, 17.8f, 10);
        m.charactorAnim = Kit.Armature("dordania_home", null, -3, -1, "dordania_home_cry", 2f, "dordania_cry_breath", 2f);
        m.charactorAnim.animationPlayTimes[1] = 0;
        m.tearAnim = Kit.Armature("playbutton", null, 3, 1, "playbutton_1", 1f, "playbutton_2", 1f, "playbutton_boom", 1f);
        m.tearAnim.animationPlayTimes[1] = 0;
        // The 2 × 2 collider is what a tap hits, and it only counts once the object is shown.
        m.tearAnim.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        m.tearAnim.gameObject.SetActive(false);
        m.title = Kit.Go("title", null, 0, 3);
        m.title.transform.localScale = Vector3.zero;
        Kit.Sprite("logo", m.title.transform, 0, 0, 6, 2, true);
        m.privacyUrl = "https://www.example.com/privacy";

        m.canvas = canvas.gameObject;
        Kit.Animation(m.canvas, "home_ui_in", 1f);
        var comm = canvas.gameObject.AddComponent<CommUIButtonController>();
        var sound = Kit.Image("sound", canvas.transform, -560, 280).gameObject.AddComponent<Button>();
        // The sound button hands its own transform to OnAudioChange, and its off child starts
        // shown.
        sound.onClick.AddPersistentListener(comm.OnAudioChange, sound.transform);
        Kit.Image("off", sound.transform);
        m.sound = sound.gameObject;
        Kit.Button("rate", canvas.transform, m.OnClickRateus, -440, 280);
        Kit.Button("reset", canvas.transform, m.OnClickReset, 560, 280);
        Kit.Button("privacy", canvas.transform, m.OnClickPrivacy, 560, -280);
        Kit.Image("femalelogo", canvas.transform, -560, -280, 120, 120).gameObject.AddComponent<LogoController>();
    }
}
