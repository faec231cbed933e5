/*
 * Runs a ring-making level view: a stone-polishing stage, drag-tool stages on the ring, then
 * ring-style, colour and diamond choices. Each hover handler is called with a CollisionTriggerTool
 * while a dragged tool touches a target, and it advances progress either per call or through a
 * DOTween sequence. Per-tool counters reach a fixed target, then a one-shot handler is hooked onto
 * the drager's OnTweenOverAction. When the tool returns, that handler sets a STEP flag on
 * RingDesignManager and asks it to check level completion. Polishing ends in the ToolComplete
 * coroutine, which swaps the stone for the ring and opens the style bar that drives
 * ChangeRingStyle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.UI;

public class RingDesignViewController : BaseView
{
    public Transform container;
    public Transform ringContainer;
    public SkeletonAnimation ringAnim;
    public SpriteRenderer stone;
    [Header("Ring")]
    public Transform newRing;
    public SpriteRenderer ring;
    /// <summary>
    /// Per-hole target local position and rotation for onTool5Hover, indexed by the hole's trailing
    /// name digit minus one; holes 1 to 5 need at least five entries.
    /// </summary>
    public Tool5Pos[] HoleRotation;

    /// <summary>
    /// Counts hover calls toward the next polishing stage and resets to 0 each time it passes 80,
    /// so one stage takes 81 calls.
    /// </summary>
    float m_Tool0Tick = 0;
    /// <summary>
    /// Current stone stage, starting at 1; stages 2 to 4 swap the sprite and stage 5 ends
    /// polishing.
    /// </summary>
    int m_Tool0Step = 1;
    /// <summary>
    /// Completed targets per tool; each is compared against that tool's fixed total (3, 4, 4, 4, 4,
    /// 5) to decide when its step can finish.
    /// </summary>
    int m_tool1Count;
    int m_tool2Count;
    int m_tool3Count;
    int m_tool6Count;
    int m_tool4Count;
    int m_tool5Count;

	[Header("装饰戒指")]
	public SpriteRenderer ringCare;
	public SpriteRenderer bigDiamod;
	public SpriteRenderer leftmediumDiamod;
	public SpriteRenderer rightMediumDiamod;
	public SpriteRenderer leftSmallDiamod;
	public SpriteRenderer rightSmallDiamod;

    /// <summary>
    /// Praise clips handed to GamePageManager for a random pick after each decoration choice.
    /// </summary>
    string[] m_DecoraSoundEffect = { "lv4/good_job", "lv4/perfect", "lv4/great", "lv4/amazing", "lv4/sparkling", "lv4/lovely" };

    /// <summary>
    /// Ring tints picked by the number after the last underscore in a colour button's name; valid
    /// indices are 0 to 9.
    /// </summary>
    Color32[] ringColors = {
        new Color32(255, 255, 255, 255),
        new Color32(176,255,235,255),
        new Color32(200, 255, 158, 255),
        new Color32(255, 159, 131, 255),
        new Color32(131,204,255,255),
        new Color32(242, 161, 255, 255),
        new Color32(255, 159, 159, 255),
        new Color32(159, 255, 176, 255),
        new Color32(159, 164, 255, 255),
        new Color32(255, 207, 135, 255)
    };
    public void Init()
    {
        // Hides the finished-ring slot and the separate ring sprite so only the stone shows before
        // polishing.
        ringAnim.skeleton.FindSlot("ring_1").Visible = false;
        newRing.gameObject.SetActive(false);
    }
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public void Show()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Slides the ring area to local x 0.5 with an overshoot ease; StartDecoration later slides
        // it back to 0.
        ringContainer.DOLocalMoveX(0.5f,0.4f).SetEase(Ease.OutBack);
    }


    public void ZoomOut()
    {
        // DOKill stops any running scale tween first, so ZoomIn and ZoomOut never fight over the
        // container's scale.
        container.DOKill();
        container.DOScale(1.2f,0.3f);
    }

    public void ZoomIn() {

        // Once the level is complete, the zoomed-in scale is left as it is.
        if (!RingDesignManager.Instance.IsLevelComplete)
        {
            container.DOKill();
            container.DOScale(1,0.3f);
        }
    }

    /// <summary>
    /// 碰撞点触发。
    /// </summary>
    public void OnToolHoverStone(CollisionTriggerTool tool)
    {
        {
            // Each call darkens green and blue by 0.01 down to a floor of 0.7; from white that
            // floor is reached after 30 calls.
            Color color = stone.color;
            color.g -= 0.01f;
            color.b -= 0.01f;
            if (color.g < 0.7f)
                color.g = 0.7f;

            if (color.b < 0.7f)
                color.b = 0.7f;

            stone.color = color;
        }

        m_Tool0Tick = m_Tool0Tick + 1;

        // The tick reaches 81 on the 81st call, so the step advances every 81 calls: 1 to 2 at 81
        // calls, 3 at 162, 4 at 243 and 5 at 324.
        if (m_Tool0Tick > 80)
        {
            m_Tool0Step = m_Tool0Step + 1;
            m_Tool0Tick = 0;
            if (m_Tool0Step < 5)
            {

                // Progress is step divided by 5, e.g. step 2 gives 0.4 and step 4 gives 0.8; calls
                // after step 5 only keep tinting the stone.
                float pro = m_Tool0Step / 5f;
                RingDesignManager.Instance.uiController.proBar.progress = pro;
                // Builds the stage sprite path from the step, e.g. step 3 loads
                // "Level4/stone/stone_2_3.png".
                string path = "Level4/stone/stone_2_" + m_Tool0Step + ".png";

                StartCoroutine(LoadSpriteAndReplace(path, stone));
                RingDesignManager.Instance.quanpingsmallParticle.transform.position = stone.transform.position;
                RingDesignManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");

            }

            if (m_Tool0Step == 5)
            {

                // Ends polishing: dragging is turned off, ToolComplete is queued for when the tool
                // finishes tweening back, then the tool is sent home.
                tool.SetDragEnable(false);
                tool.drager.OnTweenOverAction += (obj) =>
                {
                    StartCoroutine(ToolComplete());
                };
                tool.drager.BackPosition();
                tool.enabled = false;
                RingDesignManager.Instance.uiController.proBar.progress = 1;
                RingDesignManager.Instance.uiController.HideProgressBar();
            }
            
        }
    }

    public void StoneColorout() {
        // Fades the stone back to white over one second, undoing the darkening applied on hover.
        stone.DOColor(Color.white,1f);
    }

    /// <summary>
    /// Timed reveal: 0.1 s after the burst the stone is destroyed and the ring animation plays.
    /// After 1 s more the style bar opens, and after 0.4 s more the animated ring slots are hidden
    /// and the static ring sprite replaces them.
    /// </summary>
    IEnumerator ToolComplete()
    {
        RingDesignManager.Instance.uiController.HideFirstBar();

        RingDesignManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic");
        yield return new WaitForSeconds(0.1f);
        Destroy(stone.gameObject);

        ringAnim.skeleton.FindSlot("ring_1").Visible = true;
        ringAnim.AnimationName = "animation";

        yield return new WaitForSeconds(1f);
        RingDesignManager.Instance.uiController.ShowSecondBar(RingDesignManager.Instance.uiController.ringStyleIcons);
        yield return new WaitForSeconds(0.4f);
        ringAnim.skeleton.FindSlot("ring_1").Visible = false;
        ringAnim.skeleton.FindSlot("ring_2").Visible = false;
        ringAnim.skeleton.FindSlot("ring_3").Visible = false;

        newRing.gameObject.SetActive(true);
    }
    [System.Serializable]
    public class Tool5Pos
    {
        public Vector3 pos;
        public Vector3 rotation;
    }
    public void ChangeRingStyle(GameObject go)
    {
        // Takes the text after the last underscore, e.g. "Style_3" loads
        // "Level4/rings/Ringstyle_3.png"; with no underscore LastIndexOf gives -1, so the whole
        // name is used.
        string str = go.name.Substring(go.name.LastIndexOf("_") + 1);
        string path = "Level4/rings/Ringstyle_" + str + ".png";
        StartCoroutine(LoadSpriteAndReplace(path, ring));

        GamePageManager.gamePageInstance.SetSounds(new string[] { "lv4/great", "lv4/perfect", "lv4/good_job", "lv4/lovely" });
        GamePageManager.gamePageInstance.PlayRandomSound();

        RingDesignManager.Instance.replaceParticle.transform.position = ring.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star");
    }

    void OnDisable()
    {

    }
    #region baseTool
    public void OnTool1Hover(CollisionTriggerTool tool)
    {
        // The offset places the tool's trigger point, not its pivot, on the target.
        Vector3 offset = tool.drager.orginToTriggerOffset;
        tool.SetDragEnable(false);
        Transform Target = tool.drager.dragTarget;
        // The sequence runs for 1.8 s: a 0.2 s move, four 0.15 s rocks, a 0.2 s squash to 0.7,
        // four more rocks, then a 0.2 s shrink to 0.
        Sequence seq = DOTween.Sequence();
        seq.Append(Target.DOMove(tool.currentCollider.transform.position + offset, 0.2f));
        // localEulerAngles.z is read while the sequence is built, so every rock swings between
        // start+15 and start-15, and the last step returns to the starting angle.
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z + 15), 0.15f));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z + 15), 0.15f));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));

        seq.Append(tool.currentCollider.transform.DOScale(0.7f, 0.2f));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z+15), 0.15f));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z-15), 0.15f).SetEase(Ease.OutBack));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z + 15), 0.15f));
        seq.Append(Target.DOLocalRotate(new Vector3(0, 0, Target.localEulerAngles.z), 0.15f));
        seq.Append(tool.currentCollider.transform.DOScale(0f, 0.2f));
        seq.Play();

        // Four hit clips, one for each rocking swing; the third argument varies per call.
        AudioManager.Instance.PlaySoundEffect("lv4/hit", 1, 0.3f);
        AudioManager.Instance.PlaySoundEffect("lv4/hit", 1, 0.5f);
        AudioManager.Instance.PlaySoundEffect("lv4/hit", 1, 1);
        AudioManager.Instance.PlaySoundEffect("lv4/hit", 1, 1.3f);
        
        tool.HideDraggingTip();

        // Shown here and removed at the end of the sequence callback, so the block layer spans the
        // whole animation.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            Destroy(tool.currentCollider.gameObject);
            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            // The third cleared target arms OnTool1Back; removing before adding keeps exactly one
            // subscription.
            m_tool1Count++;
            if (m_tool1Count == 3)
            {
                tool.drager.OnTweenOverAction -= OnTool1Back;
                tool.drager.OnTweenOverAction += OnTool1Back;
                tool.startDragVoicePath = null;
            }
            BlockLayer.Remove();
        });
    }


    /// <summary>
    /// One-shot: it unsubscribes itself on the first return after the last target, and the STEP_1
    /// check keeps the completion effects from repeating.
    /// </summary>
    void OnTool1Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool1Back;
        if (!RingDesignManager.Instance.STEP_1)
        {
            RingDesignManager.Instance.STEP_1 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }


	public void OnTool2Hover(CollisionTriggerTool tool)
	{
		Vector3 offset = tool.drager.orginToTriggerOffset;
		// The target needs child transforms "p1" and "p2"; the tool moves to p1 in 0.2 s and then
		// slides to p2 over 1.5 s.
		Vector3 p1 = tool.currentCollider.transform.Find("p1").position + offset;
		Vector3 p2 = tool.currentCollider.transform.Find("p2").position + offset;
		tool.SetDragEnable(false);
		Transform Target = tool.drager.dragTarget;
		Sequence seq = DOTween.Sequence();
		seq.Append(Target.DOMove(p1, 0.2f));
		seq.Append(Target.DOMove(p2, 1.5f));
		seq.Play();

        tool.HideDraggingTip();
        // The fire clip is started as music so it can loop for the slide and be stopped by path
        // when the sequence completes.
        AudioManager.Instance.PlayMusic("lv4/Fire");
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
        {
            AudioManager.Instance.StopMusicByPath("lv4/Fire");
            RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            Destroy(tool.currentCollider.gameObject);
			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.BackPosition();

			m_tool2Count++;
			// Four targets complete this tool; OnTool2Back then sets STEP_2 once on the next
			// return.
			if (m_tool2Count == 4)
			{
				tool.drager.OnTweenOverAction -= OnTool2Back;
				tool.drager.OnTweenOverAction += OnTool2Back;
				tool.startDragVoicePath = null;
			}
            BlockLayer.Remove();
		});
	}
    void OnTool2Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool2Back;
        if (!RingDesignManager.Instance.STEP_2)
        {
            RingDesignManager.Instance.STEP_2 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }
	public void OnTool3Hover(CollisionTriggerTool tool)
	{
		tool.SetDragEnable(false);
		var target = tool.drager.dragTarget;
		// The spray particles play on contact and again 0.7 s later, after the 0.2 s move and 0.5
		// s wait; the sequence lasts 1.45 s in total.
		target.GetComponentInChildren<ParticleSystem>().Play();
		Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMove(tool.currentCollider.transform.position + new Vector3(0.8f,-0.4f), 0.2f));
        seq.AppendInterval(0.5f);
        seq.AppendCallback(()=> {
            target.GetComponentInChildren<ParticleSystem>().Play();
        });
        seq.AppendInterval(0.75f);
        seq.Play();

        AudioManager.Instance.PlaySoundEffect("lv4/spray", 1, 0.4f);
        AudioManager.Instance.PlaySoundEffect("lv4/spray", 1, 0.95f);
        tool.HideDraggingTip();
        // The target's first child sprite fades in to full alpha over 0.5 s after a 0.2 s delay.
        tool.currentCollider.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetDelay(0.2f);
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() =>
		{
			// The last character of the collider name is the index, e.g. "Spot3" clears
			// draggingTips[2]; only single-digit names work.
			var index = int.Parse(tool.currentCollider.name.Substring(tool.currentCollider.name.Length - 1));
			tool.draggingTips[index - 1] = null;
			Destroy(tool.currentCollider);
			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
            tool.drager.BackPosition();
			
			m_tool3Count++;
			// After the fourth target this tool hands over to Tool6: on return it shows Tool6 in
			// the first bar, hides itself and points a hand tip from Tool6 to just above the ring.
			if (m_tool3Count == 4)
			{
				tool.startDragVoicePath = null;
				tool.drager.OnTweenOverAction += (a) =>
				{
                    var go = RingDesignManager.Instance.uiController.firstBar.Find("Tool6").gameObject;
					go.SetActive(true);
					tool.gameObject.SetActive(false);
					RingDesignManager.Instance.uiController.ShowHandTip(go.transform.position, ring.transform.position + Vector3.up * 0.8f, 1f);
				};
			}
            BlockLayer.Remove();
        });
	}

	public void OnTool6Hover(CollisionTriggerTool tool)
	{
		// Fades the hovered sprite and its parent together by 0.02 alpha per call; from full alpha
		// the target clears after about 46 calls.
		SpriteRenderer target = tool.currentCollider.GetComponent<SpriteRenderer>();
		SpriteRenderer soft = target.transform.parent.GetComponent<SpriteRenderer>();
		var alpha = target.color;
		alpha.a -= 0.02f;
		target.color = alpha;
		soft.color = alpha;

		if (alpha.a < 0.1f)
		{
            RingDesignManager.Instance.togetherParticle.transform.position = target.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            // Destroying the parent removes the child target as well, so it stops receiving
            // hovers.
            Destroy(soft.gameObject);

			m_tool6Count++;
			// Four cleared targets arm OnTool6Back, which sets STEP_3 once.
			if (m_tool6Count == 4)
			{
                tool.drager.OnTweenOverAction -= OnTool6Back;
				tool.drager.OnTweenOverAction += OnTool6Back;
				tool.startDragVoicePath = null;
			}
		}
	}
    void OnTool6Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool6Back;
        if (!RingDesignManager.Instance.STEP_3)
        {
            RingDesignManager.Instance.STEP_3 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    public void onTool4Hover(CollisionTriggerTool tool)
    {
        // Same per-call fade at 0.015 per call, about 61 calls from full alpha; it destroys only
        // the hovered object and arms OnTool4Back after four targets.
        SpriteRenderer target = tool.currentCollider.GetComponent<SpriteRenderer>();
        var alpha = target.color;
        alpha.a -= 0.015f;
        target.color = alpha;

        if (alpha.a < 0.1f)
        {
            RingDesignManager.Instance.togetherParticle.transform.position = target.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            Destroy(target.gameObject);

            m_tool4Count++;
            if (m_tool4Count == 4)
            {
                tool.drager.OnTweenOverAction -= OnTool4Back;
                tool.drager.OnTweenOverAction += OnTool4Back;
                tool.startDragVoicePath = null;
            }
        }
    }

    void OnTool4Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Back;
        if (!RingDesignManager.Instance.STEP_4)
        {
            RingDesignManager.Instance.STEP_4 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }



    public void onTool5Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        // The trailing digit of the collider name selects the pose, e.g. "Hole5" uses
        // HoleRotation[4].
        var index = int.Parse(tool.currentCollider.name.Substring(tool.currentCollider.name.Length - 1));
        Transform Target = tool.drager.dragTarget;
        Sequence seq = DOTween.Sequence();

        // The rotation tween runs outside the sequence, in parallel with the 0.2 s move; the 1.1 s
        // interval that follows makes the drilling last 1.3 s.
        Target.DOLocalRotate(HoleRotation[index-1].rotation,0.3f);
        seq.Append(Target.DOLocalMove(HoleRotation[index - 1].pos, 0.2f));
        
        seq.AppendInterval(1.1f);
        seq.Play();
        AudioManager.Instance.PlayMusic("lv4/Drill_01");
        tool.HideDraggingTip();
        // Fades the hole sprite in to full alpha over 0.8 s after a 0.2 s delay, so the hole
        // appears while the drill works.
        tool.currentCollider.GetComponent<SpriteRenderer>().DOFade(1, 0.8f).SetDelay(0.2f);
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            AudioManager.Instance.StopMusicByPath("lv4/Drill_01");

            RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
            RingDesignManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");

            tool.enabled = false;
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();

            m_tool5Count++;
            // Five drilled holes arm OnTool5Back, which sets STEP_5 once.
            if (m_tool5Count == 5)
            {
                tool.drager.OnTweenOverAction -= OnTool5Back;
                tool.drager.OnTweenOverAction += OnTool5Back;
                tool.startDragVoicePath = null;
                tool.startDragVoicePath = null;
            }
            BlockLayer.Remove();
            // Removes the tip child named after this hole, then the collider component itself.
            Destroy(tool.draggingTip.transform.Find(tool.currentCollider.name).gameObject);
            Destroy(tool.currentCollider);
        });
    }
    void OnTool5Back(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool5Back;
        if (!RingDesignManager.Instance.STEP_5)
        {
            RingDesignManager.Instance.STEP_5 = true;
            RingDesignManager.Instance.quanpingParticle.Play();
            RingDesignManager.Instance.CheckLevelComplete(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }













    #endregion

    #region decoration
    public void StartDecoration() {
        // Returns the ring area to x 0, then moves and zooms the container to the decoration
        // framing after a 0.25 s delay.
        ringContainer.DOKill();
        ringContainer.DOLocalMoveX(0,0.3f).SetEase(Ease.OutQuart);
        
        container.DOKill();
        container.DOLocalMove(new Vector3(-0.07f, 1f, 0), 0.4f).SetDelay(0.25f);
        container.DOScale(1.2f, 0.4f).SetDelay(0.25f);
    }
    public void ChangeRingColor(GameObject go) {
        // The name suffix is the colour index, e.g. "Color_4" picks ringColors[4]; a non-numeric
        // or out-of-range suffix throws.
        string str = go.name.Substring(go.name.LastIndexOf("_") + 1);
        ring.color = ringColors[int.Parse(str)];

        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star");
    }
	/// <summary>
	/// 更换大碎钻
	/// </summary>
	public void ChangeBigDiamod(GameObject go) {
        // The setting sprite is loaded lazily the first time any diamond is chosen, while its
        // sprite is still null.
        if (ringCare.sprite == null)
        {
            StartCoroutine(LoadSpriteAndReplace("Level4/Ringcare.png", ringCare));
        }

        // Copies the sprite from the button's "Icon" child Image.
        bigDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star");
    }
	/// <summary>
	/// 更换中碎钻
	/// </summary>
	public void ChangeMediumDiamod(GameObject go) {
		if (ringCare.sprite == null)
		{
			StartCoroutine(LoadSpriteAndReplace("Level4/Ringcare.png", ringCare));
		}

		leftmediumDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
		// Both medium stones share the chosen sprite.
		rightMediumDiamod.sprite = leftmediumDiamod.sprite;

        //删除钉死的钻石
		var target = ring.transform.Find("Hole2");
		// Find returns null once the hole is gone, so later picks skip the destroy.
		if (target)
			Destroy(target.gameObject);
		target = ring.transform.Find("Hole4");
		if (target)
			Destroy(target.gameObject);

        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star");
    }
	/// <summary>
	/// 更换小碎钻
	/// </summary>
	public void ChangeSmallDiamod(GameObject go) {
		if (ringCare.sprite == null)
		{
			StartCoroutine(LoadSpriteAndReplace("Level4/Ringcare.png", ringCare));
		}

        leftSmallDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
        // Both small stones share the chosen sprite; holes 1 and 5 are removed the same way as
        // holes 2 and 4 for medium stones.
        rightSmallDiamod.sprite = leftSmallDiamod.sprite;

		var target = ring.transform.Find("Hole1");
		if (target)
            Destroy(target.gameObject);
        target = ring.transform.Find("Hole5");
        if (target)
            Destroy(target.gameObject);

        GamePageManager.gamePageInstance.SetSounds(m_DecoraSoundEffect);
        GamePageManager.gamePageInstance.PlayRandomSound();
        RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
        RingDesignManager.Instance.replaceParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/Star");
    }
    #endregion
}
