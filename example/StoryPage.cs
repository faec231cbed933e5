/*
 * Builds the StoryPage scene: a page manager wired to a rain sprite, an animated calendar, an
 * opening armature, five comic panels, a character anchor, and on-screen text and a skip button.
 * The calendar uses the public static material, so the same instance is shared with any page that
 * reads CalendarMaterial. Everything the manager plays is created here and handed to its fields;
 * the manager decides the timing.
 */
using DragonBones;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene StoryPage: the rainy calendar intro, five comic panels sliding in, Dordania walking in, then the map.
/// </summary>
public static class StoryPageScene
{
    // The calendar material asset, shared with the map page, which resets it to white.
    public static readonly Material CalendarMaterial = new Material("calendar");

    public static void Register()
    {
        Host.RegisterScene("StoryPage", Build);
    }

    static void Build()
    {
        Prefabs.EnsureCharacters();
        Canvas canvas = Kit.Stage();
        var page = Kit.Add<StoryPageManager>("StoryPageManager");
        page.calendarMaterial = CalendarMaterial;

        Transform view = Kit.Go("GameView").transform;
        page.gameView = view;
        page.rain = Kit.Sprite("rain", view, 0, 0, 18, 10).transform;

        var calendar = Kit.Sprite("calendar", view, 0, 0.5f, 6, 6);
        calendar.material = CalendarMaterial;
        var animator = calendar.gameObject.AddComponent<Animator>();
        // The calendar's three states, 1, 2 and 3, last 2, 2 and 1 seconds.
        animator.StandInAddState(AnimationClip.StandInCreate("1", 2f));
        animator.StandInAddState(AnimationClip.StandInCreate("2", 2f));
        animator.StandInAddState(AnimationClip.StandInCreate("3", 1f));
        page.calendar = calendar.transform;

        page.open = Kit.Add<UnityArmatureComponent>("open", view);
        // The opening armature plays open_anim, which runs 3 seconds.
        page.open.AddAnimation("open_anim", 3f, 0);

        // Each panel waits off screen to the right of where it lands.
        page.comic1 = Kit.Sprite("comic1", view, 14, 2.5f, 4, 4).transform;
        // Panels 1 to 4 alternate between the top (y 2.5) and the bottom (y -2.5); panel 5 is a
        // tall 4 x 9 panel centred at y 0.
        page.comic2 = Kit.Sprite("comic2", view, 14, -2.5f, 4, 4).transform;
        page.comic3 = Kit.Sprite("comic3", view, 14, 2.5f, 4, 4).transform;
        page.comic4 = Kit.Sprite("comic4", view, 14, -2.5f, 4, 4).transform;
        page.comic5 = Kit.Sprite("comic5", view, 14, 0, 4, 9).transform;
        // The character starts at x -12, on the side opposite the panels.
        page.charactor = Kit.Go("charactor", view, -12, -3).transform;

        RectTransform center = Kit.Ui("centerText", canvas.transform, 0, 0, 800, 200);
        page.centerText = center;
        page.txtInfo = Kit.Text("txtInfo", center, 0, 0, 800, 200);
        // The centre text starts hidden; txtTop stays visible near the top.
        center.gameObject.SetActive(false);
        page.txtTop = Kit.Text("txtTop", canvas.transform, 0, 300, 800, 60);

        Button skip = Kit.Button("btnSkip", canvas.transform, page.OnClickSkip, 100, -60, 140, 80);
        var skipRect = (RectTransform)skip.transform;
        skipRect.anchorMin = skipRect.anchorMax = new Vector2(1, 1);
        // The page keeps the skip button's Image, not the Button.
        page.btnSkip = skip.GetComponent<Image>();
    }
}
