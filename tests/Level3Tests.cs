/*
 * Plays the cinema level through the test host. Each test begins with Start, which registers the
 * program, loads the scene and caches the page, view and UI controllers in fields. Seat makes the
 * ticket purchase box by box, waiting for each prompt before pressing and choosing in each popup
 * through Pick. UseTools then ticks the required tool steps. Every wait goes through Wait, which
 * fails with the recent log and errors attached.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 3, the cinema: tickets (J13), tools and end (J14), and the level's rules.</summary>
public class Level3Tests : WorldTest
{
    /// <summary>
    /// These stay null until Start runs at the beginning of a test.
    /// </summary>
    CinemaPageManage m_page;
    CinemaViewContoller m_view;
    CinemaUIController m_ui;

    void Start()
    {
        Program.Register();
        Host.LoadScene("Level3");
        m_page = CinemaPageManage.Instance;
        m_view = m_page.viewController;
        m_ui = m_page.uiController;
    }

    static T One<T>() where T : Object
    {
        // FindObjectsOfType skips inactive objects, and FirstOrDefault gives null when none
        // exists, which tests use as "not open".
        return Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    static void Press(Transform t)
    {
        // Converts the world position to screen pixels, then drops the depth for Host.Tap.
        Vector3 s = Camera.main.WorldToScreenPoint(t.position);
        Host.Tap(new Vector2(s.x, s.y));
    }

    static void Wait(System.Func<bool> cond, float seconds)
    {
        // On a timeout the message holds the last 25 log lines followed by the errors.
        Assert.True(Host.RunUntil(cond, seconds), string.Join("\n", Host.Log.TakeLast(25).Concat(Host.Errors)));
    }

    // The popup once its open animation has ended and its buttons answer.
    static T Opened<T>() where T : BasePopUp
    {
        // Counting the open sound before waiting means a popup opened earlier can't satisfy the
        // wait.
        int opened = Host.Log.Count(l => l == "audio play: Sounds/UI/pop up open");
        Wait(() => Host.Log.Count(l => l == "audio play: Sounds/UI/pop up open") > opened, 5);
        T popup = One<T>();
        // The first animDisables entry taking raycasts again is taken as the sign that the buttons
        // answer.
        Wait(() => popup.animDisables[0].raycastTarget, 2);
        return popup;
    }

    // Waits for the popup to open, then picks the named choice as its button would.
    static void Pick<T>(string item) where T : BasePopUp
    {
        T popup = Opened<T>();
        popup.container.Find(item).GetComponent<Button>().onClick.Invoke();
        // popup == null turns true through Unity's equality once the popup is destroyed.
        Wait(() => popup == null, 5);
    }

    // The whole ticket purchase, up to both characters seated and the menu in.
    void Seat(string movie)
    {
        Start();
        // Up to 25 s for the intro before the time box's prompt appears.
        Wait(() => m_view.timeNotice.gameObject.activeSelf, 25);
        Press(m_view.BoxTime);
        Pick<ChoseTimePopup>("time2");
        Wait(() => m_view.SeatNotice.gameObject.activeSelf, 6);
        Press(m_view.BoxSeat);
        Pick<ShoseSeatPopup>("seat1");
        Wait(() => m_view.MovieNotice.gameObject.activeSelf, 6);
        Press(m_view.BoxMovie);
        Pick<ChoseMoviePopup>(movie);
        Wait(() => m_ui.printTips.gameObject.activeSelf, 1);
        Press(m_view.BoxTicket);
        Wait(() => m_view.ticketTips.gameObject.activeSelf, 2);
        Press(m_view.ticket);
        // Ends once the first menu has slid in to x 90, to within 0.01.
        Wait(() => Mathf.Abs(m_ui.firstMenu.anchoredPosition.x - 90) < 0.01f, 15);
    }

    // Drags a menu tool's icon onto its drop spot through the pointer.
    void Drag(string tool, string spot)
    {
        Vector3 from = m_ui.firstMenu.Find(tool + "/icon").position;
        Vector3 to = GameObject.Find(spot).transform.position;
        Host.PointerDown(from);
        Host.Step();
        // The drag starts past the threshold; the icon follows from there on.
        Vector3 nudge = new Vector3(12, 0, 0);
        Host.PointerMove(from + nudge);
        Host.Step();
        // Adding the same nudge to the target keeps the pointer's travel after the start equal to
        // exactly to - from.
        Host.PointerMove(to + nudge);
        Host.Step();
        Host.PointerUp(to + nudge);
        Host.Step();
    }

    CornBoxPopup OpenCornPopup()
    {
        Drag("Tool1", "popcorn");
        return Opened<CornBoxPopup>();
    }

    // Every required step as a player takes it, with the default picks, until the complete button is in.
    void UseTools()
    {
        // The popcorn popup completes through its UITouchScale click, keeping the default choice.
        OpenCornPopup().btnComplete.GetComponent<UITouchScale>().onTouchClick.Invoke();
        Wait(() => One<CornBoxPopup>() == null, 5);
        Drag("Tool2", "cup_1");
        // Tools 4, 6 and 5 are ticked through their buttons; tool 3 isn't used.
        foreach (int step in new[] { 4, 6, 5 })
        {
            m_ui.firstMenu.Find("Tool" + step).GetComponent<Button>().onClick.Invoke();
        }
        // The complete button slides in to x -70 once the steps are done.
        Wait(() => Mathf.Abs(m_ui.complete.anchoredPosition.x + 70) < 0.01f, 8);
    }

    bool Ticked(int step)
    {
        return m_ui.firstMenu.Find("Tool" + step + "/complete").gameObject.activeSelf;
    }

    static string State(CharactorData c)
    {
        return c.CharactorInstance.GetComponent<Animator>().StandInCurrentState;
    }

    static string TextureOf(Transform t)
    {
        return t.GetComponent<SpriteRenderer>().sprite.texture.name;
    }

    [Fact]
    public void TicketsAreChosenInOrderPrintedAndTakenToTheSeats()
    {
        Seat("movie1");

        Assert.Contains("audio play: Harry/lv.3/3 - What time should we pick", Host.Log);
        // Shown lists the names of the active children, so each main box must show only the chosen
        // item.
        Assert.Equal(new[] { "time2" }, Shown(m_view.mainTime));
        Assert.Equal(new[] { "seat1" }, Shown(m_view.mainSeat));
        Assert.Equal(new[] { "movie1" }, Shown(m_view.mainMovie));
        Assert.False(m_view.IsLove);
        // movie1 leaves IsLove false and gives the ticket teribleSprite at scale 0.8. The ticket
        // and the print tips are hidden once it is taken.
        Assert.Same(m_view.teribleSprite, m_view.ticket.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Vector3.one * 0.8f, m_view.ticket.localScale);
        Assert.False(m_view.ticket.gameObject.activeSelf);
        Assert.False(m_ui.printTips.gameObject.activeSelf);
        // Both characters are reparented to their seats at these exact local positions and play
        // their sitting states. The camera ends at x 13.76.
        Assert.Same(m_view.dordania, CharactorDordania.Instance.CharactorInstance.transform.parent);
        Assert.Same(m_view.harry, CharactorHarry.Instance.CharactorInstance.transform.parent);
        Assert.Equal(new Vector3(14.65f, -5.42f, -10), m_view.dordania.localPosition);
        Assert.Equal(new Vector3(17.13f, -5.42f, -5), m_view.harry.localPosition);
        Assert.Equal("lv3_movie_sit", State(CharactorDordania.Instance));
        Assert.Equal("sit_breath", State(CharactorHarry.Instance));
        Assert.Equal(13.76f, Camera.main.transform.position.x, 2);
        Assert.Contains("audio play: Music/lv3_movie", Host.Log);
        Assert.Empty(Host.Errors);
    }

    static string[] Shown(Transform root)
    {
        return root.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
    }

    [Fact]
    public void ToolsTickTheirStepsThenTheEndSavesProgressAndGoesToTheMap()
    {
        Seat("movie2");

        OpenCornPopup().btnComplete.GetComponent<UITouchScale>().onTouchClick.Invoke();
        // The default popcorn choice puts the box 1 texture on the corn, and the tool's icon is
        // shown again.
        Wait(() => Ticked(1) && One<CornBoxPopup>() == null, 5);
        Assert.Equal("Level3/popcorn_box/popcorn_box_1.png", TextureOf(m_view.corn));
        Assert.True(m_ui.firstMenu.Find("Tool1/icon").gameObject.activeSelf);

        Drag("Tool2", "cup_1");
        Wait(() => Ticked(2), 2);
        // The cup_1 choice goes on both drink sprites.
        Assert.Equal("Level3/cup/cup_1.png", TextureOf(m_view.drink));
        Assert.Equal("Level3/cup/cup_1.png", TextureOf(m_view.drink1));

        m_ui.firstMenu.Find("Tool4").GetComponent<Button>().onClick.Invoke();
        Wait(() => Ticked(4) && CharactorHarry.Instance.Glass.gameObject.activeSelf, 2);
        Assert.True(CharactorDordania.Instance.Glass.gameObject.activeSelf);
        Assert.NotNull(CharactorDordania.Instance.Glass.GetComponent<SpriteRenderer>().sprite);

        m_ui.firstMenu.Find("Tool5").GetComponent<Button>().onClick.Invoke();
        // With movie2, Tool5 shows the love effect and moves the menu out to -148 while it plays.
        // Step 5 ticks afterwards and the movie root is hidden.
        Wait(() => m_view.love.gameObject.activeInHierarchy, 1);
        Assert.Equal(-148, m_ui.firstMenu.anchoredPosition.x, 2);
        Wait(() => Ticked(5), 6);
        Assert.Contains("anim: love: lvoe", Host.Log);
        Assert.Contains("audio play: Music/lv3_love", Host.Log);
        Assert.Equal("lv3_shy", State(CharactorHarry.Instance));
        Assert.False(m_view.movieRoot.gameObject.activeSelf);

        // The complete button waits at 80 until Tool6 is ticked, then slides to -70.
        Assert.Equal(80, m_ui.complete.anchoredPosition.x, 2);
        m_ui.firstMenu.Find("Tool6").GetComponent<Button>().onClick.Invoke();
        Host.Run(1);
        Assert.True(Ticked(6));
        Assert.Equal(-70, m_ui.complete.anchoredPosition.x, 2);

        m_ui.complete.GetComponent<Button>().onClick.Invoke();
        // Completing hides the glass by the time the confession voice plays. The map loads within
        // 70 s, after the finish particle, with level 4 saved, one completion counted and Level3
        // played once.
        Wait(() => Host.Log.Contains("audio play: Dordania/lv.3/7 - Umm...Harry, I have something to tell you"), 10);
        Assert.False(CharactorHarry.Instance.Glass.gameObject.activeSelf);
        Wait(() => Host.Log.Contains("scene: MapPage"), 70);
        Assert.Contains("particle: levelfinishParticle", Host.Log);
        Assert.Equal(4, UnlockManager.currentLv);
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(1, UnlockManager.instance.GetLvCompleteCount());
        Assert.Equal(1, UnlockManager.instance.GetLevelPlay("Level3"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheHorrorMovieScaresDordaniaAndHarryComfortsHer()
    {
        Seat("movie1");
        // With movie1, the same tool plays the horror branch instead of the love one.
        m_ui.firstMenu.Find("Tool5").GetComponent<Button>().onClick.Invoke();
        Wait(() => Ticked(5), 7);
        Assert.Contains("anim: terible: terror", Host.Log);
        Assert.Contains("audio play: Music/lv3_terror", Host.Log);
        Assert.False(m_view.love.gameObject.activeSelf);
        Assert.Equal("lv3_movie_horror", State(CharactorDordania.Instance));
        Assert.Equal("lv3_6", State(CharactorHarry.Instance));
        Assert.Contains("audio play: Harry/lv.3/6 - It's okay", Host.Log);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ABoxOpensOnlyOnItsPromptAndOnlyOnce()
    {
        Start();
        Wait(() => m_view.timeNotice.gameObject.activeSelf, 25);
        // Pressing the seat box before its prompt opens nothing.
        Press(m_view.BoxSeat);
        Host.Step();
        Assert.Null(One<ShoseSeatPopup>());

        Press(m_view.BoxTime);
        // Pressing the time box hides its prompt. After a time is picked, pressing it again opens
        // nothing, and time1 stays the only one shown.
        Assert.False(m_view.timeNotice.gameObject.activeSelf);
        Pick<ChoseTimePopup>("time1");
        Press(m_view.BoxTime);
        Host.Step();
        Assert.Null(One<ChoseTimePopup>());
        Assert.Equal(new[] { "time1" }, Shown(m_view.mainTime));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ClosingThePopcornPopupWithoutChoosingReturnsTool1()
    {
        Seat("movie2");
        Transform icon = m_ui.firstMenu.Find("Tool1/icon");
        // The icon's slot is kept so its return can be compared exactly.
        Vector3 slot = icon.localPosition;
        CornBoxPopup popup = OpenCornPopup();
        // While the popup is open, the tool's icon is hidden.
        Assert.False(icon.gameObject.activeSelf);

        // Closing without a choice puts the icon back in its slot with dragging enabled. It sets
        // no step, shows no corn, and lets the popup open again.
        popup.container.Find("CloseBtn").GetComponent<Button>().onClick.Invoke();
        Wait(() => popup == null, 5);
        Host.Run(0.5f);
        Assert.True(icon.gameObject.activeSelf);
        Assert.True(m_ui.firstMenu.Find("Tool1").GetComponent<UGUIDrag>().enabled);
        Assert.Equal(slot, icon.localPosition);
        Assert.False(m_page.STEP_1);
        Assert.False(Ticked(1));
        Assert.False(m_view.corn.gameObject.activeSelf);
        Assert.NotNull(OpenCornPopup());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressPastFourIsKeptButLevel3IsStillRecorded()
    {
        // Progress is raised to 5 in both the static field and the saved setting before the scene
        // loads.
        UnlockManager.currentLv = 5;
        PlayerPrefs.SetInt("CurrentLv", 5);
        Seat("movie2");
        UseTools();
        m_ui.complete.GetComponent<Button>().onClick.Invoke();
        Wait(() => Host.Log.Contains("scene: MapPage"), 70);
        // The level stays at 5 and no completion is counted, but the play of Level3 is still
        // recorded once.
        Assert.Equal(5, UnlockManager.currentLv);
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentLv"));
        Assert.Equal(0, UnlockManager.instance.GetLvCompleteCount());
        Assert.Equal(1, UnlockManager.instance.GetLevelPlay("Level3"));
        Assert.Empty(Host.Errors);
    }
}
