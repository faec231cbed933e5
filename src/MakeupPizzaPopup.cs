using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class MakeupPizzaPopup : BasePopUp
{
	/// <summary>
	/// Each topping array is matched by index with the position array of the same topping;
	/// PlayItemAnim moves piece i to position i.
	/// </summary>
	public GameObject[] HamObjs;
	public GameObject[] CheeseObjs;
	public GameObject[] OlivesObjs;
	public GameObject[] TomatoObjs;
	public GameObject[] GreenPepperObjs;

	public Vector3[] HamPos;
	public Vector3[] CheesePos;
	public Vector3[] OlivesPos;
	public Vector3[] TomatoPos;
	public Vector3[] GreenPepperPos;

	public GameObject hamNoitce;
	public GameObject PanRoot;
	public GameObject BakeRoot;

	public GameObject BakeOpenNotice;
	public GameObject BackeOnNotic;

	public GameObject BakeCloseImg;
	public GameObject BakeOpenImg;
	public GameObject BakeButtonOn;
	public GameObject BakeFire;
	public GameObject BtnClose;
	public GameObject BtnComplete;

	public GameObject PickePizzaNotice;

	public GameObject itemContent;

	public Sprite bakeOn;
	public Sprite fire;
	public Sprite bakeClose;
	public Sprite pizza;

	public ToolIconButton Pan;
	public ToolIconButton Open;
	public ToolIconButton Close;
	public ToolIconButton ToolBakeOn;
	public ToolIconButton BakeComplete;

	/// <summary>
	/// Pan and the bake-on button start disabled; later steps enable them once the oven has been
	/// opened and closed.
	/// </summary>
	protected override void OnShow ()
	{
		base.OnShow ();

		Pan.enabled = false;
		ToolBakeOn.enabled = false;

		AudioManager.Instance.PlaySoundEffect("Tools/lv.1/pizza3",1,0);
	}

	/// <summary>
	/// Counts oven-open clicks; only the first one enables the pan and shows the pick-pizza notice.
	/// </summary>
	private int openStep;

	/// <summary>
	/// Stops the dropped tool from dragging or returning, slides it to (400,-356) over one second,
	/// hides it, then places that topping. The cases chain: ham unlocks olives, olives unlock
	/// green_pepper, green_pepper unlocks tomato, and tomato unlocks cheese.
	/// </summary>
	public void OnColliderTriger (CollisionTriggerTool tool)
	{
		tool.drager.enabled = false;
		tool.drager.releaseAutoBack = false;
		tool.enabled = false;

		tool.drager.dragTarget.DOAnchorPos (new Vector2 (400, -356), 1).OnComplete (() => {
			tool.drager.dragTarget.gameObject.SetActive(false);

			switch (tool.gameObject.name) {
			case "ham":
				PlayItemAnim (HamObjs, HamPos);
				itemContent.gameObject.transform.Find ("olives").GetComponent<UGUIDrag> ().enabled = true;
				break;
			case "cheese":
				PlayItemAnim (CheeseObjs, CheesePos);
				break;
			case "olives":
				PlayItemAnim (OlivesObjs, OlivesPos);
				itemContent.gameObject.transform.Find ("green_pepper").GetComponent<UGUIDrag> ().enabled = true;
				break;
			case "tomato":
				PlayItemAnim (TomatoObjs, TomatoPos);
				itemContent.gameObject.transform.Find ("cheese").GetComponent<UGUIDrag> ().enabled = true;
				break;
			case "green_pepper":
				PlayItemAnim (GreenPepperObjs, GreenPepperPos);
				itemContent.gameObject.transform.Find ("tomato").GetComponent<UGUIDrag>().enabled = true;
				break;
			}
		});
	}

	/// <summary>
	/// Shows the parent group of the pieces, then tweens each piece in turn over 0.3 seconds, so
	/// four pieces take 1.2 seconds. objs must not be empty, and pos needs at least as many entries
	/// as objs.
	/// </summary>
	void PlayItemAnim (GameObject[] objs, Vector3[] pos)
	{
		BlockLayer.Show ("BlockLayer2");

		objs [0].transform.parent.gameObject.SetActive (true);
		Sequence seq = DOTween.Sequence ();
		for (int i = 0; i < objs.Length; i++) {
			seq.Append (objs [i].transform.DOLocalMove (pos [i], 0.3f));
		}
		AudioManager.Instance.PlayMusic("Sounds/Tools/mian fen",1,true);
		seq.Play ().OnComplete (() => {
			DordaniaRoomPageManager.Instance.PlayParticle(new Vector3(0.34f,0.53f,0));

			AudioManager.Instance.StopMusicByPath("Sounds/Tools/mian fen");
			BlockLayer.Remove ();

			// Cheese is the last topping in the chain, so placing it leads on to the oven stage.
			if (objs [0].transform.parent.gameObject.name.Equals ("cheese")) {
				StartCoroutine (ShowBake ());
			}

		});
	}

	/// <summary>
	/// Waits one second, shrinks the pan to 0.7 and moves it aside, slides the oven in, then
	/// enables the close button after another second.
	/// </summary>
	IEnumerator ShowBake ()
	{
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (1);
		PanRoot.transform.DOLocalMove (new Vector3 (-90, 24, 0), 0.5f);
		PanRoot.transform.DOScale (Vector3.one * 0.7f, 0.5f);

		BakeRoot.SetActive (true);
		BakeRoot.transform.DOLocalMoveX (-13, 0.5f);

		BakeOpenNotice.SetActive (true);

		yield return new WaitForSeconds (1);

		Close.enabled = true;
		BlockLayer.Remove ();
	}

	public void OnClickOpenBake ()
	{
		++openStep;
		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools/1 common pick", 1, 0);
		BakeOpenNotice.SetActive (false);

		// Rotates the closed door 70 degrees about x, then swaps it for the open-door image.
		BakeCloseImg.transform.DOLocalRotate (new Vector3 (70, 0, 0), 0.5f).OnComplete (() => {
			BakeCloseImg.SetActive (false);
			BakeOpenImg.SetActive (true);
		});

		if (openStep == 1) {
			this.Pan.enabled = true;

			PickePizzaNotice.SetActive (true);
		}
	}

	/// <summary>
	/// Each Show here is matched by the Remove at the end of PlayPickPizza, which this method
	/// starts.
	/// </summary>
	public void OnClickBakeComplete ()
	{
		BakeCloseImg.gameObject.SetActive (false);
		BlockLayer.Show ("BlockLayer2");

AudioManager.Instance.PlaySoundEffect ("Sounds/Tools/1 common pick", 1, 0);
		// 打开烤箱关闭提示图片
		BakeOpenNotice.SetActive (false);

		BakeComplete.transform.DOLocalRotate (new Vector3 (70, 0, 0), 0.5f).OnComplete (() => {
			BakeCloseImg.SetActive (false);
			BakeOpenImg.SetActive (true);
		});
		OnClickPickPizza ();
	}

	/// <summary>
	/// Disables the pan and enables the open button; BakePizza later calls Remove for this Show.
	/// </summary>
	public void OnClickBakePizza ()
	{
		BlockLayer.Show ("BlockLayer2");
		PickePizzaNotice.SetActive (false);

		Pan.enabled = false;
		Open.enabled = true;
		StartCoroutine (BakePizza ());
	}

	public void OnClickCloseBake ()
	{
		// Restores forward playback of the notice animation that BakePizza set to reverse.
		BakeOpenNotice.transform.GetChild (0).GetComponent<Animation> () ["bakeopen1"].speed = 1;
		BakeOpenNotice.SetActive (false);

		BakeOpenImg.SetActive (false);
		BakeCloseImg.SetActive (true);
		// Only after the door has rotated shut does the bake-on button become usable and the close
		// button turn off.
		BakeCloseImg.transform.DOLocalRotate (Vector3.zero, 0.5f).OnComplete (() => {
			ToolBakeOn.enabled = true;
			Close.enabled = false;

			BackeOnNotic.SetActive (true);
		});
	}

	/// <summary>
	/// The short wait defers the move to the next moment after the click. The pan is moved to the
	/// last sibling so it draws on top while it travels.
	/// </summary>
	IEnumerator BakePizza ()
	{
		yield return new WaitForSeconds (0.1f);

		AudioManager.Instance.PlaySoundEffect ("Tools/lv.1/pizza5", 1, 0);
		PanRoot.transform.SetAsLastSibling ();

		// Two chained moves carry the pan to (133,-86) and then to (178,85) while it scales to
		// 0.4, so the second move starts from where the first one ended.
		PanRoot.transform.GetComponent<RectTransform> ().DOAnchorPos (new Vector3 (133, -86, 0), 1).OnComplete (() => {
			PanRoot.transform.DOScale(Vector3.one * 0.4f, 1);
			PanRoot.transform.GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (178, 85), 1).OnComplete (() => {
				// Puts the pan inside the oven at sibling index 1, so the oven's later children
				// draw over it.
				PanRoot.transform.SetParent (BakeRoot.transform);
				PanRoot.transform.SetSiblingIndex (1);
				Close.enabled = true;
				// A speed of -1 plays the bakeopen1 clip backwards.
				BakeOpenNotice.transform.GetChild (0).GetComponent<Animation> () ["bakeopen1"].speed = -1;
				BakeOpenNotice.SetActive (true);
				BlockLayer.Remove ();
			});
		});
	}

	public void OnclickOnBakeButton ()
	{
		AudioManager.Instance.PlaySoundEffect ("Sounds/Tools/1 common pick", 1, 0);

		BackeOnNotic.SetActive (false);
		ToolBakeOn.enabled = false;

		StartCoroutine (PlayBakeAnim ());
	}

	public void OnClickOffBakeButton ()
	{
	


	}

	public void OnClickPickPizza ()
	{
		StartCoroutine (PlayPickPizza ());
	}

	/// <summary>
	/// Brings the pan out of the oven at full scale and plays the particle effect. It then swings
	/// the door shut and slides the oven off to x 500 before hiding it. About 1.5 seconds later it
	/// moves the pan to (85,32), and after one more second it swaps the close button for the
	/// complete button.
	/// </summary>
	IEnumerator PlayPickPizza ()
	{
		yield return new WaitForSeconds (1);
		// Reparenting the pan to the oven's parent undoes the reparenting done in BakePizza, so
		// the oven can be hidden without hiding the pan.
		PanRoot.transform.SetParent (BakeRoot.transform.parent);

		PanRoot.transform.DOScale (Vector3.one, 1);
		PanRoot.transform.DOLocalMove (new Vector3 (133, -86, 0), 1).OnComplete (() => {
			DordaniaRoomPageManager.Instance.PlayParticle(new Vector3(0.34f,0.53f,0));
			BakeOpenImg.SetActive (false);
			BakeComplete.gameObject.SetActive (true);
			BakeComplete.transform.DOLocalRotate (Vector3.zero, 0.5f).OnComplete (() => {
				BakeRoot.transform.DOLocalMoveX (500, 0.5f).OnComplete (() => {
					BakeRoot.SetActive (false);
				});
			});
		});

		yield return new WaitForSeconds (1.5f);

		PanRoot.transform.DOLocalMove (new Vector3 (85, 32, 0), 1);
AudioManager.Instance.PlaySoundEffect ("Tools/lv.1/pizza4", 1, 0);
		yield return new WaitForSeconds (1f);

		BtnClose.transform.DOLocalMoveX (-513, 0.5f).OnComplete (() => {
			BtnComplete.transform.DOLocalMoveX (326, 0.5f);
			BlockLayer.Remove ();
		});
	}

	/// <summary>
	/// Turns the knob, fades the fire in, and swaps the pan's first-but-one child to the baked
	/// pizza sprite. After three seconds it fades the fire out and turns the knob back, then shows
	/// the complete control.
	/// </summary>
	IEnumerator PlayBakeAnim ()
	{
		BlockLayer.Show ("BlockLayer2");

		float alpha = 0;
		BakeButtonOn.transform.DOLocalRotate (new Vector3 (0, 0, 180), 0.5f);
		yield return new WaitForSeconds (1);

		AudioManager.Instance.PlaySoundEffect ("Tools/lv.1/pizza2", 1, 0);
		AudioManager.Instance.PlayMusic("Sounds/Tools/ovan",1,true);
		// Alpha rises in steps of 0.1 every 0.2 seconds until it reaches at least 1, so the fire
		// fades in over about two seconds.
		while (alpha < 1) {
			alpha += 0.1f;
			BakeFire.GetComponent<Image> ().color = new Color (1, 1, 1, alpha);
			yield return new WaitForSeconds (0.2f);
		}

		PanRoot.transform.GetChild (1).GetComponent<Image> ().sprite = pizza;
		// Hides every pan child from index 2 onward, so only the first two children stay visible
		// with the new sprite.
		for (int i = 2; i < PanRoot.transform.childCount; i++) {
			PanRoot.transform.GetChild (i).gameObject.SetActive (false);
		}

		yield return new WaitForSeconds (3);
		AudioManager.Instance.StopMusicByPath("Sounds/Tools/ovan");

		alpha = 1;
		// The fade-out uses 0.1-second steps, which is twice as fast as the fade-in.
		while (alpha > 0) {
			alpha -= 0.1f;
			BakeFire.GetComponent<Image> ().color = new Color (1, 1, 1, alpha);
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (1);

AudioManager.Instance.PlaySoundEffect ("Sounds/Tools/ovan on", 1, 0);
		BakeButtonOn.transform.DOLocalRotate (new Vector3 (0, 0, 0), 0.5f);
		yield return new WaitForSeconds (1);

		BakeOpenNotice.SetActive (true);

		BlockLayer.Remove ();
		Open.gameObject.SetActive (false);
		BakeComplete.gameObject.SetActive (true);

		BakeCloseImg.gameObject.SetActive (false);

		BakeComplete.enabled = true;
	}

	public void ShowHamNotice()
	{
	hamNoitce.SetActive (true);
	}

	public void HideHamNotice()
	{
		hamNoitce.SetActive (false);
	}

	/// <summary>
	/// Disables the button's touch scaling before closing, then reports step 1 as complete to the
	/// room page's UI controller.
	/// </summary>
	public void OnClickComplete()
	{
		BtnComplete.GetComponent<UITouchScale>().enabled = false;

		Close();
		DordaniaRoomPageManager.Instance.uiController.CompleteStep(1);
	}
}
