/*
 * Runs the cinema level as a chain of scripted scenes: coroutines pair voice clips, DragonBones
 * animations and timed speech bubbles on the two shared character singletons, while DOTween moves
 * the characters and the camera. Player choices are gated by enabling one BoxCollider2D at a time:
 * the intro enables the time box; ShowSlectTime and ShowSlectSeat each start a short scene that
 * enables the next box (seat, then movie); ShowSlectMovie enables the print box. ShowSlectMovie
 * also sets IsLove, which later decides which film clip and reaction PlayMovieAnim plays. Touching
 * the ticket seats both characters, the tool methods mark menu steps, and PlayEndAnim saves
 * progress and returns to the map.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class CinemaViewContoller : BaseView {

    public Transform dordania;
    public Transform harry;
    public Transform selectMovie;
    public Transform selectSeat;
    public Transform selectTime;
    public Transform mainScreen;
    public Transform mainSeat;
    public Transform mainTime;
    public Transform mainMovie;
    public Transform ticketRoot;
    public Transform ticket;
    public Transform movieRoot;
    public Transform ticketTips;
    public Transform corn;
    public Transform drink;
    public Transform drink1;
    public Transform timeNotice;
    public Transform SeatNotice;
    public Transform MovieNotice;
    /// <summary>
    /// Each Box field holds a BoxCollider2D that is switched on only when its step is reached, and
    /// its matching Notice object is shown and hidden alongside it.
    /// </summary>
    public Transform BoxTicket;
    public Transform BoxTime;
    public Transform BoxSeat;
    public Transform BoxMovie;

    /// <summary>
    /// PlayMovieAnim activates love when IsLove is true and terible otherwise.
    /// </summary>
    public DragonBones.UnityArmatureComponent love;
    public DragonBones.UnityArmatureComponent terible;
    public DragonBones.UnityArmatureComponent test;



    /// <summary>
    /// bgMusicMovie is the seated background track; PlayMovieAnim swaps in the love or terror track
    /// for the clip and then returns to it.
    /// </summary>
    public AudioClip bgMusicMovie;
    public AudioClip bgMusicTalk;
    public AudioClip bgMusicLove;
    public AudioClip bgMusicTerible;
    /// <summary>
    /// ShowSlectMovie puts one of these two sprites on the ticket, matching the chosen movie.
    /// </summary>
    public Sprite loveSprite;
    public Sprite teribleSprite;

    /// <summary>
    /// Binds the shared character singletons to this scene's dordania and harry transforms,
    /// resetting Harry first, before the intro uses those transforms.
    /// </summary>
    public void ShowCharactor()
    {
        CharactorHarry.Instance.SetLayerOder(false);
        CharactorDordania.Instance.GetChractor(dordania);
        CharactorHarry.Instance.ResetAll();
        CharactorHarry.Instance.GetChractor(harry);
        StartCoroutine(ShowStartAnim());
    }


    /// <summary>
    /// Each wait equals the duration given to ShowTextWithEnter, so one line finishes before the
    /// next speaker starts; the 3 s walks match their 3 s waits.
    /// </summary>
    IEnumerator ShowStartAnim()
    {
        CharactorHarry.Instance.PlayAnimation("walk");
        harry.DOLocalMoveX(1.65f, 3f);
        yield return new WaitForSeconds(3f);

        CharactorDordania.Instance.PlayAnimation("dordania_breath");
        CharactorHarry.Instance.PlayAnimation("stand_breath");
        AudioManager.Instance.PlaySoundEffect("Harry/lv.3/1 - Seems I came a bit early");
        CharactorHarry.Instance.PlayAnimation("lv3_1");
        CharactorHarry.Instance.ShowTextWithEnter("Seems I came a \nbit early.", 2, true);
        yield return new WaitForSeconds(2f);

        CharactorDordania.Instance.PlayAnimation("dordania_walk");
        dordania.DOLocalMoveX(-1.07f, 3f);
        yield return new WaitForSeconds(3f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/1 - Hi Harry! Sorry to keep you waiting");
        CharactorDordania.Instance.PlayAnimation("lv3_1");
        CharactorDordania.Instance.ShowTextWithEnter("Hi Harry! Sorry to \nkeep you waiting.", 3, false);
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.PlaySoundEffect("Harry/lv.3/2 - Nope, I just arrived");
        CharactorHarry.Instance.PlayAnimation("lv3_2");
        CharactorHarry.Instance.ShowTextWithEnter("Nope, I just arrived.", 2, true);
        yield return new WaitForSeconds(2f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/2 - Let's go to buy the tickets");
        CharactorDordania.Instance.PlayAnimation("lv3_2");
        CharactorDordania.Instance.ShowTextWithEnter("Let's go to buy the \ntickets.", 2, false);
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("Harry/lv.3/3 - What time should we pick");
        CharactorHarry.Instance.PlayAnimation("lv3_3");
        CharactorHarry.Instance.ShowTextWithEnter("What time should \nwe pick.",2, true);

        yield return new WaitForSeconds(2f);
        // The time box is enabled only after the last intro line, so the player cannot pick a time
        // during the dialogue.
        timeNotice.gameObject.SetActive(true);
        BoxTime.GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// Dispatches on the clicked object's name; a name matching none of the branches is ignored.
    /// </summary>
    void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        GameObject go = evt.pressObject;

        if (go.name.Equals("movie"))
        {
            // The collider and notice are turned off before the popup opens, so further taps on
            // the same box cannot open a second popup.
            BoxMovie.GetComponent<BoxCollider2D>().enabled = false;
            MovieNotice.gameObject.SetActive(false);
            BasePopUp.Show<ChoseMoviePopup>("ChoseMoivePopUp");

        }
        else if (go.name.Equals("seat"))
        {
            BoxSeat.GetComponent<BoxCollider2D>().enabled = false;
            SeatNotice.gameObject.SetActive(false);
            BasePopUp.Show<ShoseSeatPopup>("ChoseSeatPopUp");

        }
        else if (go.name.Equals("time"))
        {
            BoxTime.GetComponent<BoxCollider2D>().enabled = false;
            timeNotice.gameObject.SetActive(false);
      
            BasePopUp.Show<ChoseTimePopup>("ChoseTimePopUp");
        }
        else if (go.name.Equals("print"))
        {
            // The print box is disabled first so the ticket print runs once.
            BoxTicket.GetComponent<BoxCollider2D>().enabled = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_common");
            CinemaPageManage.Instance.uiController.printTips.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/spary");

            // The target scale is 0.4 × 2 = 0.8 on every axis, reached in 0.5 s; the tips appear
            // only after the tween completes.
            ticket.DOScale(0.4f * Vector3.one * 2, 0.5f).OnComplete(() =>
            {
                ticketTips.gameObject.SetActive(true);
            });
           
        }
        else if (go.name.Equals("seat_select"))
        {
            // Copies the clicked option's sprite onto the main seat display and returns from the
            // selection view to the main screen.
            mainSeat.GetComponent<SpriteRenderer>().sprite = go.GetComponent<SpriteRenderer>().sprite;
            selectSeat.gameObject.SetActive(false);
            mainScreen.gameObject.SetActive(true);
        }
        else if (go.name.Equals("time_select"))
        {
            mainTime.GetComponent<SpriteRenderer>().sprite = go.GetComponent<SpriteRenderer>().sprite;
            selectTime.gameObject.SetActive(false);
            mainScreen.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Hides every child of mainTime and then shows the one named by name, so exactly one time
    /// shows; name must match a direct child, because Find's result is used without a null check.
    /// </summary>
    public void ShowSlectTime(string name)
    {
        for (int i = 0; i < mainTime.childCount; i++)
        {
            mainTime.GetChild(i).gameObject.SetActive(false);
        }
        mainTime.Find(name).gameObject.SetActive(true);

        // Choosing a time leads into the seat scene, which enables the seat box.
        StartCoroutine(PlaySelectSeatAnim());
    }
    IEnumerator PlaySelectSeatAnim()
    {
        yield return new WaitForSeconds(1f);
   
        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/3 - I wanna find a perfect seat");
        CharactorDordania.Instance.ShowTextWithEnter("I wanna find a \nperfect seat.", 2, false);
        CharactorDordania.Instance.PlayAnimation("lv3_3");

        // Waits 3 s although the bubble lasts 2 s, leaving a pause before the seat notice appears.
        yield return new WaitForSeconds(3);
        SeatNotice.gameObject.SetActive(true);
        BoxSeat.GetComponent<BoxCollider2D>().enabled = true;
    }
    /// <summary>
    /// Same show-one-child pattern as ShowSlectTime for mainSeat; it then leads into the movie
    /// scene, which enables the movie box.
    /// </summary>
    public void ShowSlectSeat(string name)
    {

        for (int i = 0; i < mainSeat.childCount; i++)
        {
            mainSeat.GetChild(i).gameObject.SetActive(false);
        }
        mainSeat.Find(name).gameObject.SetActive(true);

        StartCoroutine(PlaySelectMovieAnim());
    }

    /// <summary>
    /// Shows the chosen movie, brings up the print tips and enables the print box, ending the
    /// selection chain.
    /// </summary>
    public void ShowSlectMovie(string name)
    {
        for (int i = 0; i < mainMovie.childCount; i++)
        {
            mainMovie.GetChild(i).gameObject.SetActive(false);
        }

        mainMovie.Find(name).gameObject.SetActive(true);
        CinemaPageManage.Instance.uiController.printTips.gameObject.SetActive(true);

        BoxTicket.GetComponent<BoxCollider2D>().enabled = true;
        // Only "movie1" selects the horror film; any other name selects romance. For example,
        // "movie2" sets IsLove true and puts loveSprite on the ticket.
        if (name.Equals("movie1"))
        {
 
         
            IsLove = false;
            ticket.GetComponent<SpriteRenderer>().sprite = teribleSprite;
           
         
        }
        else
        {
            IsLove = true;
            ticket.GetComponent<SpriteRenderer>().sprite = loveSprite;
         
        }

      
    }

    IEnumerator PlaySelectMovieAnim()
    {
        yield return new WaitForSeconds(1f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/4 - Romance Or horror movie");
        CharactorDordania.Instance.PlayAnimation("lv3_4");
        CharactorDordania.Instance.ShowTextWithEnter("Romance Or horror \nmovie.", 2, false);
        yield return new WaitForSeconds(3);
        MovieNotice.gameObject.SetActive(true);
        BoxMovie.GetComponent<BoxCollider2D>().enabled = true;

    }

    IEnumerator ShowTicketAnim()
    {
        yield return new WaitForSeconds(1f);

       
    }
    /// <summary>
    /// Tweens ticketRoot to twice its x and y scale over 1 s; ZoomTicketOut returns it to unit
    /// scale in 0.5 s.
    /// </summary>
    public void ZoomTicketIn()
    {
        ticketRoot.DOScale(new Vector3(2, 2, 0), 1f);

    }

    public void ZoomTicketOut()
    {
        ticketRoot.DOScale(Vector3.one, 0.5f);
    }
    /// <summary>
    /// The drag tool is disabled and hidden before the scene starts, so the ticket touch cannot
    /// start PlayCompleteTicket a second time.
    /// </summary>
    public void OnTouchTicket(SpriteDrag tool)
    {
        tool.enabled = false;
        tool.gameObject.SetActive(false);

            print("OnTouchTicket");
            StartCoroutine(PlayCompleteTicket());

    }
    IEnumerator PlayCompleteTicket()
    {
    
        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/5 - Thanks");
        CharactorDordania.Instance.PlayAnimation("lv3_5");
        CharactorDordania.Instance.ShowTextWithEnter("Thanks.", 1, false);
        yield return new WaitForSeconds(1f);
      
        AudioManager.Instance.PlaySoundEffect("Harry/lv.3/4 - Hope it's a good one");
        CharactorHarry.Instance.PlayAnimation("lv3_4");
        CharactorHarry.Instance.ShowTextWithEnter("Hope it's a good one.", 2, true);
        yield return new WaitForSeconds(3f);

   
        CharactorDordania.Instance.PlayAnimation("dordania_walk");
        // Both characters walk right for 3 s, Dordania to x 7.34 and Harry to x 7.
        dordania.DOLocalMoveX(7.34f, 3f);
        CharactorHarry.Instance.PlayAnimation("walk");
        // The negative x mirrors Harry so he walks right with Dordania. Later code replaces this
        // scale with positive values.
        harry.localScale= new Vector3(-0.5f, 0.5f, 0.5f);
        harry.DOLocalMoveX(7f, 3f);
        yield return new WaitForSeconds(3f);

        // Adds 0.7 s after the 3 s walk, so 3.7 s pass before both are placed at fixed seat
        // positions and scales.
        yield return new WaitForSeconds(0.7f);
        dordania.localPosition = new Vector3(14.65f, -5.42f, -10);
        dordania.localScale = Vector3.one * 0.35f;
        harry.localPosition = new Vector3(17.13f, -5.42f, -5);
        harry.localScale = Vector3.one * 0.4f;
        IsFixBug = true;
        CharactorDordania.Instance.PlayAnimation("lv3_movie_sit");
        CharactorHarry.Instance.PlayAnimation("sit_breath");
        yield return new WaitForSeconds(1f);

        // The offset is scaled by the view's x scale relative to 0.88: at scale 0.88 the camera
        // goes to 13.76, and at 0.44 it goes to 6.88.
        float xmove = 13.76f;
        xmove = xmove * this.transform.localScale.x / 0.88f;
        Camera.main.transform.DOLocalMoveX(xmove, 1);
        AudioManager.Instance.PlayBgMusic(bgMusicMovie);
        CinemaPageManage.Instance.uiController.ShowUI();

    }
    /// <summary>
    /// Asks for confirmation with an empty message; on confirm it saves whichever character
    /// instances exist and loads the map, and on cancel it does nothing.
    /// </summary>
    public void OnClickMapButton()
    {
        ConfirmPopUpController alert = ConfirmPopUpController.CreateAlert();
        alert.Show(string.Empty, (flag) =>
        {
            if (flag)
            {
                if (CharactorDordania.Instance != null)
                {
                    CharactorDordania.Instance.SaveChractor();
                }

                if (CharactorHarry.Instance != null)
                {
                    CharactorHarry.Instance.SaveChractor();
                }
                Loading.Create("MapPage");
            }
        });
    }
    /// <summary>
    /// Opens the popcorn box picker; its OnComplete calls CompleteTool1_2 with the chosen name.
    /// </summary>
    public void CompleteTool1_1()
    {
        BasePopUp.Show<CornBoxPopup>("CornCupPopUp");
    }
    /// <summary>
    /// PlayCompleteTicket sets IsFixBug true when it seats the characters.
    /// </summary>
    public bool IsFixBug;
    /// <summary>
    /// Defaults to true, so the romance branch plays if ShowSlectMovie never ran.
    /// </summary>
    public bool IsLove = true;

    /// <summary>
    /// With name "popcorn_box_2" the sprite path is "Level3/popcorn_box/popcorn_box_2.png"; the
    /// corn object is activated right away, without waiting for the load coroutine.
    /// </summary>
    public void CompleteTool1_2(string name)
    {
        StartCoroutine(LoadSpriteAndReplace("Level3/popcorn_box/" + name + ".png", corn.GetComponent<SpriteRenderer>()));
        corn.gameObject.SetActive(true);
        // Returns the Tool1 menu icon to its place, re-enables its drag and drag target, then
        // marks step 1 done.
        var icon = CinemaPageManage.Instance.uiController.firstMenu.Find("Tool1").GetComponent<UGUIDrag>();
        icon.enabled = true;

        icon.BackPosition();
        icon.dragTarget.gameObject.SetActive(true);
        CinemaPageManage.Instance.uiController.CompleteStep(1);

    }

    /// <summary>
    /// The same cup sprite is loaded into both drink renderers; otherwise this follows
    /// CompleteTool1_2 for Tool2 and step 2.
    /// </summary>
    public void CompleteTool2(string name)
    {
        StartCoroutine(LoadSpriteAndReplace("Level3/cup/" + name + ".png", drink.GetComponent<SpriteRenderer>()));
        StartCoroutine(LoadSpriteAndReplace("Level3/cup/" + name + ".png", drink1.GetComponent<SpriteRenderer>()));
        drink.gameObject.SetActive(true);
        drink1.gameObject.SetActive(true);
        var icon = CinemaPageManage.Instance.uiController.firstMenu.Find("Tool2").GetComponent<UGUIDrag>();
        icon.enabled = true;

        icon.BackPosition();
        icon.dragTarget.gameObject.SetActive(true);
        CinemaPageManage.Instance.uiController.CompleteStep(2);
    }
    public void CompleteTool6()
    {

        CharactorDordania.Instance.PlayAnimation("lv3_movie_sit");
        CinemaPageManage.Instance.uiController.CompleteStep(6);
    }
    /// <summary>
    /// Runs the closing talk after the movie: the camera pans, the characters are repositioned
    /// standing, they exchange dialogue, Dordania walks off, and progress is saved before the map
    /// loads.
    /// </summary>
    public IEnumerator PlayEndAnim()
    {

        yield return new WaitForSeconds(1f);
        // Same scaling as the seated pan: at view scale 0.88 the camera goes to 26.59.
        float xmove = 26.59f;
        xmove = xmove * this.transform.localScale.x / 0.88f;
        Camera.main.transform.DOLocalMoveX(xmove, 1);
        // The 3D glasses from tool 4 are hidden before the characters stand and talk.
        CharactorHarry.Instance.Glass.gameObject.SetActive(false);
        CharactorDordania.Instance.Glass.gameObject.SetActive(false);
        AudioManager.Instance.PlayBgMusic(bgMusicTalk);
        yield return new WaitForSeconds(0.5f);
        dordania.transform.localPosition = new Vector3(31, -3.79f, -6);
        dordania.transform.localScale = Vector3.one * 0.29f;
        CharactorDordania.Instance.PlayAnimation("dordania_breath");
        harry.transform.localPosition = new Vector3(28.79f, -4.1f, 0);
        // The negative x mirrors Harry so he faces Dordania.
        harry.transform.localScale = new Vector3(-0.33f, 0.33f, 0.33f);
        CharactorHarry.Instance.PlayAnimation("stand_breath");
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("Harry/lv.3/7 - This movie is pretty interesting");
        CharactorHarry.Instance.PlayAnimation("lv3_7");
        CharactorHarry.Instance.ShowTextWithEnter("This movie is pretty \ninteresting.", 2, true);
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/6 - Yea. Thanks for asking me to the movie");
        CharactorDordania.Instance.PlayAnimation("lv3_6");
        CharactorDordania.Instance.ShowTextWithEnter("Yea. Thanks for \nasking me to the \nmovie.", 3.5f, false);
        yield return new WaitForSeconds(3.5f);

 

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/7 - Umm...Harry, I have something to tell you");
        CharactorDordania.Instance.PlayAnimation("lv3_7");
        CharactorDordania.Instance.ShowTextWithEnter("Umm...Harry, I have\n something to tell \nyou.",4f, false);
        yield return new WaitForSeconds(4f);
        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/8 - We’ve known each other for quite a while");
        CharactorDordania.Instance.PlayAnimation("lv3_8");
        CharactorDordania.Instance.ShowTextWithEnter("We’ve known each \nother for quite a \nwhile.", 3, false);
        yield return new WaitForSeconds(3f);
        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/9 - Do you ever feel I…I…");
        CharactorDordania.Instance.PlayAnimation("lv3_9");
        CharactorDordania.Instance.ShowTextWithEnter("Do you ever feel \nI…I…", 2, false);
        yield return new WaitForSeconds(2f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/10 - I… don’t want to be your friend anymore. I like you");
        CharactorDordania.Instance.PlayAnimation("lv3_10");
        CharactorDordania.Instance.ShowTextWithEnter("I… don’t want to be \nyour friend \nanymore. I like you.", 8, false);
        yield return new WaitForSeconds(8f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/11 - I mean...Yea...can you be my boyfriend");
        CharactorDordania.Instance.PlayAnimation("lv3_11");
        CharactorDordania.Instance.ShowTextWithEnter("I mean...Yea...can \nyou be my \nboyfriend.", 5, false);
        // Waits 6 s for a 5 s bubble, adding a pause before Harry answers.
        yield return new WaitForSeconds(6f);
        AudioManager.Instance.PlaySoundEffect("Harry/lv.3/8 - It’s...too sudden for me…My answer is no...I’m sorry, but not for now");
        CharactorHarry.Instance.PlayAnimation("lv3_8");
        // The two segments last 4 + 2 = 6 s, which matches the following 6 s wait.
        CharactorHarry.Instance.ShowText(new string[] { "It’s...too sudden for \nme…My answer is \nno...I’m sorry, ", "but not for now." },
             new float[] { 4, 2 },true);

        yield return new WaitForSeconds(6f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/12 - I’m...I’m so so sorry to make you uneasy. Thanks for today’s movie.");
        CharactorDordania.Instance.PlayAnimation("lv3_12");

        // The segments last 5 + 1 = 6 s, matching the wait after them.
        CharactorDordania.Instance.ShowText(new string[] { "I’m...I’m so so sorry \nto make you uneasy. \nThanks for today’s ", "movie." }, new float[] { 5, 1 }, false);
        yield return new WaitForSeconds(6f);

        AudioManager.Instance.PlaySoundEffect("Dordania/lv.3/13 - Have a good night");
        CharactorDordania.Instance.PlayAnimation("lv3_13");
        CharactorDordania.Instance.ShowTextWithEnter("Have a good night.",1.5f,false);
        yield return new WaitForSeconds(3f);



        CharactorDordania.Instance.PlayAnimation("dordania_sad_walk");
        dordania.DOLocalMoveX(36.68f, 3f);
        var ss = dordania.localScale;
        // This line reads as ss.x = -ss.x. It mirrors Dordania so she faces the way she walks out.
        ss.x =- ss.x;
        dordania.localScale = ss;
        yield return new WaitForSeconds(4f);

        // The finish particle is placed with the same view-scale factor as the camera: 26.3 at
        // scale 0.88.
        xmove = 26.3f;
        xmove = xmove * this.transform.localScale.x / 0.88f;
        CinemaPageManage.Instance.levelfinishParticle.transform.localPosition = new Vector3(xmove, 0.2f, 0);
        CinemaPageManage.Instance.levelfinishParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/magicfinish");
        yield return new WaitForSeconds(2f);

        CharactorDordania.Instance.SaveChractor();
        CharactorHarry.Instance.SaveChractor();
        // Raises currentLv to 4 only when it is lower, so replaying this level never lowers saved
        // progress.
        if (UnlockManager.currentLv < 4)
        {
            UnlockManager.currentLv = 4;
            UnlockManager.instance.SaveCurrentlv();
            UnlockManager.instance.SaveLvCompleteCount();
        }

        UnlockManager.instance.SaveLevelPlay("Level3");
        Loading.Create("MapPage");
    }
    /// <summary>
    /// Plays the film clip chosen through IsLove, then the matching reaction, and reopens the first
    /// menu with step 5 marked done.
    /// </summary>
    public IEnumerator PlayMovieAnim()
    {
        yield return new WaitForSeconds(0.5f);
        movieRoot.gameObject.SetActive(true);
  

        // The romance clip runs 4 s under its own music and the horror clip 3.6 s under its own;
        // both branches then restore bgMusicMovie.
        if (IsLove)
        {
            AudioManager.Instance.PlayBgMusic(bgMusicLove);
            love.gameObject.SetActive(true);
            love.animation.Play("lvoe");
            yield return new WaitForSeconds(4);
            AudioManager.Instance.PlayBgMusic(bgMusicMovie);
        }
        else
        {
            AudioManager.Instance.PlayBgMusic(bgMusicTerible);
            terible.gameObject.SetActive(true);
            terible.animation.Play("terror");
            yield return new WaitForSeconds(3.6f);
            AudioManager.Instance.PlayBgMusic(bgMusicMovie);
        }
      
        // The clip is hidden before the reaction, so the reaction plays over the seated
        // characters.
        movieRoot.gameObject.SetActive(false);
        // Romance makes Harry shy; horror plays Dordania's scared pose and Harry's reassurance
        // line.
        if (IsLove)
        {
            CharactorDordania.Instance.PlayAnimation("lv3_movie_sit");
            yield return new WaitForSeconds(0.5f);
            CharactorHarry.Instance.PlayAnimation("lv3_shy");
        }
        else
        {
            CharactorDordania.Instance.PlayAnimation("lv3_movie_horror");
            yield return new WaitForSeconds(0.5f);
            AudioManager.Instance.PlaySoundEffect("Harry/lv.3/6 - It's okay");
            CharactorHarry.Instance.PlayAnimation("lv3_6");
            yield return new WaitForSeconds(1f);
        }
        

        CinemaPageManage.Instance.uiController.ShowFirstMenu();
        CinemaPageManage.Instance.uiController.CompleteStep(5);


    }
    public void OnCompelteTool4()
    {

        // The same glasses sprite is loaded for both characters, each with its own completion
        // callback.
        StartCoroutine(LoadSprite(CharactorData.CharactorPart.Glass, "Level3/3D_glasses_1.png", CharactorDordania.Instance.LoadShoesComplete));
        StartCoroutine(LoadSprite(CharactorData.CharactorPart.Glass, "Level3/3D_glasses_1.png", CharactorHarry.Instance.LoadShoesComplete));

    }

}
