/*
 * Runs the CD-design level scene: a scripted walk-on with spoken lines, colour, shading, box and
 * sticker changes that load a texture by index, a disc sequence driven by touches on objects named
 * "off", "on" and "cover3", and a closing sequence. Coroutines wait fixed seconds that match the
 * DOTween durations, and BlockLayer is shown around scripted parts to hold off input. The disc
 * path runs in order: PlayTool6Anim moves the disc onto the projector and shows the tips object.
 * "on" spins it, "off" moves it into the box and enables the box cover's collider, and "cover3"
 * closes the case and slides in the complete button. OnClickCompete then plays the ending, saves
 * progress and loads the map page.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CDDesignViewController : BaseView  {

    public SpriteRenderer color;
    public SpriteRenderer diwen;
    public SpriteRenderer sticker;
    public SpriteRenderer sticker2;
    public SpriteRenderer sticker3;
    public SpriteRenderer sticker4;
    public SpriteRenderer stickerOne;
    public SpriteRenderer stickerTwo;
    public SpriteRenderer boxStick;
    public Transform boxRoot;
    public Transform cdRoot;
    public Transform cdProjector;
    public Transform btnOn;
    public Transform btnOff;
    public Transform BtnComPlete;
    public Transform Harry;
    public Transform cdRotate;
    public Transform cdProjectRotate;

    public Transform stickContainer;

    public Transform cover1;
    public Transform cover2;
    public Transform cover3;
    public Transform TipsObj;
    public Transform Text;
    public Transform CoverBox;
    public Transform CoverNotice;

    /// <summary>
    /// Its sourceTexture is replaced whenever a pen texture finishes loading in LoadMaskCallback.
    /// </summary>
    public RenderTexturePainter painter;
    /// <summary>
    /// The sticker clone last made by OnClickStick; loadStickTextureCallback assigns the loaded
    /// sprite to whatever this points at.
    /// </summary>
    private GameObject current;

    //专属流程
    public void initCharactor()
    {
		CharactorHarry.Instance.GetChractor(Harry);
	}
	public IEnumerator ShowStartAnim()
    {
        // Input stays blocked for the whole intro, 3 + 1 + 1.8 + 3.1 + 3 = 11.9 seconds, and is
        // released only just before the UI is shown.
        BlockLayer.Show("BlockLayer3");
        CharactorHarry.Instance.SetLayerOder(true);
        CharactorHarry.Instance.PlayAnimation("walk");
        Harry.DOLocalMoveX(0, 3);
        // The wait equals the 3 s tween, so the idle animation starts as the walk ends.
        yield return new WaitForSeconds(3);
        CharactorHarry.Instance.PlayAnimation("stand_breath");

        yield return new WaitForSeconds(1);

        CharactorHarry.Instance.PlayAnimation("lv4_1");

        AudioManager.Instance.PlaySoundEffect("Harry/lv.4/1 - I’m quite surprised about tonight");

        CharactorHarry.Instance.ShowTextWithEnter("I’m quite surprised \nabout tonight.", 1.5f);

        // Each wait is a little longer than the duration passed to ShowTextWithEnter (1.8 against
        // 1.5, 3.1 against 3), so one line ends before the next starts.
        yield return new WaitForSeconds(1.8f);

        CharactorHarry.Instance.PlayAnimation("lv4_2");

        AudioManager.Instance.PlaySoundEffect("Harry/lv.4/2 - But I should be the one who tells Dordania I like her first!");

        CharactorHarry.Instance.ShowTextWithEnter("But I should be the \none who tells Dordania I \nlike her first!", 3f);

        yield return new WaitForSeconds(3.1f);

        CharactorHarry.Instance.PlayAnimation("walk");
        Harry.DOLocalMoveX(-7f, 3);

        yield return new WaitForSeconds(3);

        // After walking out to x = -7 the character jumps to a fixed local position; PlayEndAnim
        // later tweens only x from here back to 0.
        Harry.localPosition = new Vector3(10.44f, -5.48f, 15f);

        BlockLayer.Remove();
        CharactorHarry.Instance.SetLayerOder(false);
        CDDesignManager.Instance.uiController.ShowUI();
    }

    /// <summary>
    /// 改变颜色
    /// </summary>
    public void OnClickColor(int index)
    {
        // The particle point is the same for every customisation click; the index only picks the
        // file, so index 3 loads Level4/colour_3.png, which LoadSpriteAndReplace applies to the
        // color renderer.
        CDDesignManager.Instance.PlayParticle(new Vector3(-0.12f, -0.87f, 0));
        string textureName = "Level4/colour_" + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(textureName, color));
    }

    /// <summary>
    /// 添加贴纸
    /// </summary>
    public void OnClickStick(int index)
    {
        CDDesignManager.Instance.PlayParticle(new Vector3(-0.12f, -0.87f, 0));
        string textureName = "Level4/stickers_" + index + ".png";
        // Child 0 of stickContainer is the template; each clone is appended after it, so child 0
        // stays the template.
        GameObject stick = stickContainer.GetChild(0).gameObject;
        current = GameObject.Instantiate(stick);
        current.transform.SetParent(stickContainer);
        // The child count is read after parenting, so each new sticker sits 0.1 further toward
        // negative z: the first clone gives a count of 2 and z = -0.2, the next -0.3.
        current.transform.localPosition = new Vector3(stick.transform.localPosition.x, stick.transform.localPosition.y, -0.1f * stickContainer.childCount);
        current.transform.localEulerAngles = Vector3.zero;
        current.transform.localScale = Vector3.one;
        // Index 1 is centred at x = y = 0. Neither index 1 nor index 2 gets drag handlers, so only
        // the other indices are tested against the sticker area.
        if (index == 1)
        {
            current.transform.localPosition = new Vector3(0, 0, -0.1f * stickContainer.childCount);
        }
        else if (index != 2)
        {
            SpriteDrag drager = current.GetComponent<SpriteDrag>();
            // While dragging, a sticker is valid only over a collider named "zhuangshi2" and not
            // over one named "zhuangshi1"; outside that area its scale wobbles around 1 every frame
            // as feedback.
            current.GetComponent<SpriteDrag>().OnDragAction += (SpriteDrag drag) =>
            {
                // 获取当前落子的层级
                Collider2D[] check = Physics2D.OverlapPointAll(drag.transform.position);

                bool canSticker = false;
                bool isUnStickAreas = false;
                for (int i = 0; i < check.Length; i++)
                {
                    print(check[i].gameObject.name);
                    if (check[i].gameObject.name.Equals("zhuangshi2"))
                    {
                        canSticker = true;
                    }
                    else if (check[i].gameObject.name.Equals("zhuangshi1"))
                    {
                        isUnStickAreas = true;
                    }
                }

                if (check == null || !canSticker || isUnStickAreas)
                {
                    // Time.frameCount is a whole number used as radians, so the offset jumps
                    // between about -0.1 and 0.1 from frame to frame instead of easing.
                    float scale = Mathf.Sin(Time.frameCount) * 0.1f;
                    drager.transform.localScale = new Vector3(1 + scale, 1 + scale, 1);
                }
                else
                {
                    // Back in the area, the dragged sticker returns to the scale it was added with.
                    drager.transform.localScale = Vector3.one;
                }
            };

            // On release the same overlap test runs once more; a sticker dropped outside
            // "zhuangshi2" or over "zhuangshi1" is destroyed rather than moved back.
            current.GetComponent<SpriteDrag>().OnEndDragAction += (SpriteDrag drag) =>
            {
                // 获取当前落子的层级
                Collider2D[] check = Physics2D.OverlapPointAll(drag.transform.position);

                bool canSticker = false;
                bool isUnStickAreas = false;
                for (int i = 0; i < check.Length; i++)
                {
                    print(check[i].gameObject.name);
                    if (check[i].gameObject.name.Equals("zhuangshi2"))
                    {
                        canSticker = true;
                    }
                    else if (check[i].gameObject.name.Equals("zhuangshi1"))
                    {
                        isUnStickAreas = true;
                    }
                }

                if (check == null || !canSticker || isUnStickAreas)
                {
                    Destroy(drag.gameObject);
                }
            };
        }

        

        // The sprite is assigned in the callback through the field current, so each load points
        // current back at its own clone first; a second click before the texture loads fills each.
        GameObject clone = current;
        StartCoroutine(LoadTexture(textureName, (Texture2D texture) =>
        {
            current = clone;
            loadStickTextureCallback(texture);
        }));
    }

    public void loadStickTextureCallback(Texture2D texture)
    {
        // The rect covers the whole texture with a centred pivot, and at the default 100 pixels
        // per unit a 200-pixel-wide texture gives a sprite 2 units wide.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        current.GetComponent<SpriteRenderer>().sprite = sprite;

        // Activation comes after the sprite is set, so a clone copied from an inactive template
        // appears already showing its texture.
        current.SetActive(true);
    }

    /// <summary>
    /// 更换底纹
    /// </summary>
    public void OnClickDiwen(int index)
    {
        CDDesignManager.Instance.PlayParticle(new Vector3(-0.12f, -0.87f, 0));
        string textureName = "Level4/shading_" + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(textureName, diwen));
    }

    public void OnClickBoxStick(int index)
    {
        CDDesignManager.Instance.PlayParticle(new Vector3(-0.12f, -0.87f, 0));
        string textureName = "Level4/box_" + index + ".png";
        StartCoroutine(LoadSpriteAndReplace(textureName, boxStick));
    }

    public void OnClickBoxMenu()
    {
        // BoxOut tweens the same root back to x = 7. Each call starts a new 0.5 s tween from
        // wherever the box is at that moment.
        boxRoot.DOLocalMoveX(0.5f, 0.5f);
    }

    public void BoxOut()
    {
        boxRoot.DOLocalMoveX(7f, 0.5f);
    }

    /// <summary>
    /// Swaps cover1, cover2 and cover3 at 0.5 s steps as the case closes, then after one more
    /// second slides the complete button in to x = -68.
    /// </summary>
    IEnumerator OnCloseCover()
    {
         AudioManager.Instance.PlaySoundEffect("Sounds/Tools/cd case");
         yield return new WaitForSeconds(0.5f);
         cover1.gameObject.SetActive(false);
         cover2.gameObject.SetActive(true);
         yield return new WaitForSeconds(0.5f);
         cover3.gameObject.SetActive(true);
         cover2.gameObject.SetActive(false);

         yield return new WaitForSeconds(1);

         BtnComPlete.DOLocalMoveX(-68, 0.5f);
    }

    //专属Tools
    public IEnumerator PlayTool6Anim()
    {
        yield return new WaitForSeconds(1);
        // Three tweens start together: the disc rises and shrinks to 0.8 while the projector
        // slides to x = 0. When the projector arrives after 0.5 s, the disc drops to its play
        // position.
        cdRoot.DOLocalMove(new Vector3(0.17f, 3.07f, -11f), 0.5f).SetEase(Ease.InOutBack);
        cdRoot.DOScale(Vector3.one * 0.8f, 0.5f);
        cdProjector.DOLocalMoveX(0, 0.5f).OnComplete(()=> {
            cdRoot.DOLocalMove(new Vector3(-0.08f, -0.32f, -11f), 0.5f);
        });

        yield return new WaitForSeconds(1);

        // The tips appear one second after the tweens began, by which point all of them have
        // finished.
        TipsObj.gameObject.SetActive(true);
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        // In the "on" branch, btnOn is hidden and btnOff shown before the disc spins. In the "off"
        // branch, btnOn is shown with its collider disabled and the disc is moved to the box, so
        // btnOn can't restart the sequence.
        if (evt.pressObject.name.Equals("off"))
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/ovan on");
            TipsObj.gameObject.SetActive(false);
            btnOn.gameObject.SetActive(true);
            btnOn.GetComponent<BoxCollider2D>().enabled = false;
            btnOff.gameObject.SetActive(false);
           
            StartCoroutine(PlaySoundComplete());
        }
        else if (evt.pressObject.name.Equals("on"))
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/Tools/ovan on");
            TipsObj.gameObject.SetActive(false);
            btnOn.gameObject.SetActive(false);
            btnOn.GetComponent<BoxCollider2D>().enabled = false;
            btnOff.gameObject.SetActive(true);
            
            StartCoroutine(PlaySound());
        }
        else if (evt.pressObject.name.Equals("cover3"))
        {
            // Hides btnOff and the notice so neither stays visible during the case animation.
            btnOff.gameObject.SetActive(false);
            CoverNotice.gameObject.SetActive(false);
            StartCoroutine(OnCloseCover());
        }
    }

    IEnumerator PlaySoundComplete()
    {
        // The disc lifts first; the projector slides out to x = 8 only after the 0.5 s wait.
        cdRoot.DOLocalMove(new Vector3(0.19f, 1.67f, -11f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        cdProjector.DOLocalMoveX(8f, 0.5f).OnComplete(()=> {
            // Once the projector is away the box moves in, and every SpriteRenderer under the disc
            // plus its painter is set to sorting order 4.
            boxRoot.DOLocalMove(new Vector3(0.04f, -0.97f, -3f), 0.5f);
            var spritesInParents = cdRoot.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < spritesInParents.Length; i++)
            {
                spritesInParents[i].sortingOrder = 4;
            }
            // The painter is found by the path diy/painter and set on its own, because
            // GetComponentsInChildren<SpriteRenderer> doesn't return it.
            cdRoot.Find("diy/painter").GetComponent<RenderTexturePainter>().sortingOrder = 4;
        });
        yield return new WaitForSeconds(1);

        cdRoot.DOLocalMove(new Vector3(0.07f, -0.97f, -11f), 0.5f);
        yield return new WaitForSeconds(1);
        // Parenting to boxRoot makes the disc move with the box from now on, including when
        // PlayEndAnim hands boxRoot to the character.
        cdRoot.SetParent(boxRoot);
        // Only from here does the box cover's collider take touches.
        CoverBox.GetComponent<BoxCollider2D>().enabled = true;
        CoverNotice.gameObject.SetActive(true);
    }

    IEnumerator PlaySound()
    {
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("Tools/lv.4/sign");
        // FastBeyond360 keeps the 1440 degrees as four full turns over 6 s instead of reducing
        // them to 0. The 6 s wait keeps input blocked until both spins end.
        cdRotate.DOLocalRotate(new Vector3(0, 0, 1440), 6, RotateMode.FastBeyond360);
        cdProjectRotate.DOLocalRotate(new Vector3(0, 0, 1440), 6, RotateMode.FastBeyond360);
        yield return new WaitForSeconds(6);
        BlockLayer.Remove();

        TipsObj.gameObject.SetActive(true);
    }

    public void OnClickCompete()
    {
        // Both the button and the UI's complete control slide aside in 0.2 s while the ending
        // starts.
        BtnComPlete.GetComponent<RectTransform>().DOAnchorPosX(113, 0.2f);
        CDDesignManager.Instance.uiController.complete.DOAnchorPosX(86, 0.2f);
        StartCoroutine(PlayEndAnim());
    }

    public void loadMaskTexture(int indx)
    {
        // The index picks a pen texture, so 2 loads Level4/pen_color_2.png, which becomes the
        // painter's source texture once loaded.
        string textureName = "Level4/pen_color_"+ indx + ".png";
        StartCoroutine(LoadTexture(textureName, LoadMaskCallback));
    }

    public void LoadMaskCallback(Texture2D texture)
    {
        painter.sourceTexture = texture;
    }

    IEnumerator PlayEndAnim()
    {
        // The box, now holding the disc, is handed to the character before the walk-in.
        CharactorHarry.Instance.SetGift(boxRoot);

        // Starts from the x set at the end of ShowStartAnim and walks to 0 over 3 s.
        Harry.DOLocalMoveX(0, 3);
        yield return new WaitForSeconds(3);
        CharactorHarry.Instance.FixArmAnimBug();

        AudioManager.Instance.PlaySoundEffect("Harry/lv.4/4 - The gift is ready. I better call her to apologize first");

        CharactorHarry.Instance.PlayAnimation("lv4_4");
        CharactorHarry.Instance.ShowTextWithEnter("The gift is ready. \nI better call her to \napologize first.", 3f);

        // The wait is 4 s against a 3 s line, which leaves a pause before the ringing.
        yield return new WaitForSeconds(4);

        CharactorHarry.Instance.PlayAnimation("phone_breath");
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
        yield return new WaitForSeconds(2);

        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
        yield return new WaitForSeconds(2);

        CharactorHarry.Instance.PlayAnimation("lv4_5");

        AudioManager.Instance.PlaySoundEffect("Harry/lv.4/5 - Hi Dordania, I feel sorry for what I said tonight");

        CharactorHarry.Instance.ShowTextWithEnter("Hi Dordania, I feel sorry \nfor what I said \ntonight.", 3f);

        yield return new WaitForSeconds(3f);

        CharactorHarry.Instance.PlayAnimation("lv4_6");

        AudioManager.Instance.PlaySoundEffect("Harry/lv.4/6 - I booked a restaurant. Can you come tomorrow night 7 at o’clock");
        
        // The two parts show for 3 s and 1 s, and the 4 s wait below equals their sum.
        CharactorHarry.Instance.ShowText(new string[] { "I booked a \nrestaurant. Can you \ncome tomorrow ", "night at 7 o’clock." }, new float[] { 3, 1 });

        yield return new WaitForSeconds(4);

        CharactorHarry.Instance.PlayAnimation("lv4_7");

        AudioManager.Instance.PlaySoundEffect("Harry/lv.4/7 - I have something super important to tell you");

        CharactorHarry.Instance.ShowTextWithEnter("I have something \nsuper important to \ntell you.", 2f);

        yield return new WaitForSeconds(2.5f);
        Text.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Dordania/lv.4/1 - I really don’t think so... but...okay");
		// The first child's MeshRenderer goes to the Popup sorting layer at order 10 for the 5 s
		// the reply is shown.
		Text.GetChild(0).GetComponent<MeshRenderer>().sortingLayerName = "Popup";
		Text.GetChild(0).GetComponent<MeshRenderer>().sortingOrder = 10;
        yield return new WaitForSeconds(5);

        CharactorHarry.Instance.FixArmAnimBug();
        Text.gameObject.SetActive(false);
        CharactorHarry.Instance.PlayAnimation("stand_breath");

        yield return new WaitForSeconds(1);
        CDDesignManager.Instance.levelfinishParticle.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        CDDesignManager.Instance.levelfinishParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/magicfinish");
        yield return new WaitForSeconds(2);


        CharactorHarry.Instance.SaveChractor();
        // Progress only moves forward: a saved level of 5 or more is left as it is, while anything
        // lower becomes 5 and is saved.
        if (UnlockManager.currentLv < 5) {
            UnlockManager.currentLv = 5;
            UnlockManager.instance.SaveCurrentlv();
        }
        UnlockManager.instance.SaveLevelPlay("Level4");
        // Every child under the gift's parent is hidden before the map page loads, including the
        // default gift itself.
        for (int i = 0; i < CharactorHarry.Instance.CDGiftDefault.parent.childCount; i++)
        {
            CharactorHarry.Instance.CDGiftDefault.parent.GetChild(i).gameObject.SetActive(false);
            
        }
        Loading.Create("MapPage");
    }
}
