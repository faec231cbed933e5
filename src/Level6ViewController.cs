/*
 * Runs level 6's scene. An intro coroutine walks the `harry` character in, plays a voiced line and
 * walks him off, then removes the block layer and shows the level UI. Each OnClick…Item handler
 * plays a particle and starts LoadSpriteAndReplace with a path built from the clicked index, which
 * swaps the sprite on one decoration renderer. OnClickComplete starts PlayEndAnim, a long timed
 * run of audio, character animations, text bubbles and DOTween moves. That run ends by saving both
 * characters and the level progress and loading the map page. Each fixed wait is sized to the
 * tween or text duration before it, so the steps play back to back.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using ASL;
using System.Collections.Generic;
using UnityEngine.Playables;
using DoozyUI;

public class Level6ViewController : BaseView {

	/// <summary>
	/// Moved by the walk tweens in both coroutines, and handed to CharactorHarry.GetChractor before
	/// any animation is played on it.
	/// </summary>
	public Transform harry;
	public Transform complete;

	/// <summary>
	/// Passed to CharactorDordania.GetChractor in PlayEndAnim, then mirrored and tweened along x
	/// for the final walk.
	/// </summary>
	public Transform dordania;

	public Transform treeContainer;
	/// <summary>
	/// Speech bubble with a SpriteRenderer on itself and a MeshRenderer on child 0. Its text is
	/// left as authored; the code only pops it in and hides it.
	/// </summary>
	public Transform showText;
	/// <summary>
	/// Second bubble whose child 0 also carries a TextMesh. PlayEndAnim rewrites that text several
	/// times while the bubble stays open.
	/// </summary>
	public Transform showText2;

	/// <summary>
	/// These renderers have their sprites swapped by the matching OnClick handlers. chairL and
	/// chairR share one sprite path.
	/// </summary>
	public SpriteRenderer light;
	public SpriteRenderer tableCloth;
	public SpriteRenderer chairL;
	public SpriteRenderer chairR;
	public SpriteRenderer candleU;
	public SpriteRenderer candD;
	public SpriteRenderer huashu;
	public SpriteRenderer tree;

	/// <summary>
	/// Each wait matches the tween or text before it. For example, the 2-second walk to x 0 is
	/// followed by a 2-second wait, so the voice line starts once he stands still.
	/// </summary>
	public IEnumerator PlayStartAnim()
	{
		// Removed only at the end of this coroutine, so if the coroutine is stopped early, Remove
		// is never reached.
		BlockLayer.Show("BlockLayer3");
		
		CharactorHarry.Instance.ShowFlower(null);
		CharactorHarry.Instance.SetLayerOder(true);
		
		CharactorHarry.Instance.GetChractor(harry);
		CharactorHarry.Instance.PlayAnimation("walk");
		harry.DOLocalMoveX(0f,2f).OnComplete(()=>{
			CharactorHarry.Instance.PlayAnimation("stand_breath");
		});
		
		yield return new WaitForSeconds(2f);

		AudioManager.Instance.PlaySoundEffect("Harry/lv.6/1 - I’m gonna decorate the restaurant to be the most romantic restaurant ever");
		CharactorHarry.Instance.PlayAnimation("lv6_1");
		// Two text chunks are shown for 3 and 1 seconds, which adds up to the 4-second wait below.
		CharactorHarry.Instance.ShowText(new string[]{"I’m gonna decorate \nthe restaurant to be \nthe most romantic ","restaurant ever."},new float[]{3f,1},false,false);
		yield return new WaitForSeconds(4f);
		CharactorHarry.Instance.PlayAnimation("walk");
		harry.DOLocalMoveX(-5f,2f);
		yield return new WaitForSeconds(2f);
		// After he exits to the left, he is placed on the right side. PlayEndAnim later tweens
		// only x back to 0 from here, so the y and z set here carry into the ending.
		harry.localPosition =  new Vector3(9.8f, -4.72f, -10);
		BlockLayer.Remove();
		Level6PageManager.Instance.uiController.ShowUI();
		CharactorHarry.Instance.SetLayerOder(false);
	}
	public void OnClickTool1Item(int index)
	{
		// Each item handler plays the particle at a point near its decoration, then loads
		// "<folder>/<name>_<index>.png" into one renderer. For example, index 2 here gives
		// "Level6/light/light_2.png".
		Level6PageManager.Instance.PlayParticle(new Vector3(0f,2.66f,0f));
		string path = "Level6/light/light_" + index + ".png";
		StartCoroutine(LoadSpriteAndReplace(path,light));

	}
	public void OnClickTool3Item(int index)
	{
		Level6PageManager.Instance.PlayParticle(new Vector3(0f,-1.4f,0f));
		string path = "Level6/tablecloth/tablecloth_" + index + ".png";
		StartCoroutine(LoadSpriteAndReplace(path,tableCloth));

	}
	public void OnClickTool4Item(int index)
	{
		Level6PageManager.Instance.PlayParticle(new Vector3(0f,-1.4f,0f));
		string path = "Level6/chair/chair_" + index + ".png";
		StartCoroutine(LoadSpriteAndReplace(path,chairL));
		// The right chair reuses the left chair's sprite, so a negative x scale mirrors it.
		// Setting it again on every click gives the same result.
		chairR.transform.localScale = new Vector3(-0.5f,0.5f,0.5f);
		StartCoroutine(LoadSpriteAndReplace(path,chairR));

	}
	public void OnClickTool5Item(int index)
	{
		Level6PageManager.Instance.PlayParticle(new Vector3(0f,-1.4f,0f));
		// One index selects a pair of sprites: the prefix plus "_u.png" goes to candleU and the
		// prefix plus "_d.png" goes to candD.
		string pathprefix = "Level6/candle/candle_" + index ;


		StartCoroutine(LoadSpriteAndReplace(pathprefix + "_u.png",candleU));
		StartCoroutine(LoadSpriteAndReplace(pathprefix + "_d.png",candD));

	}
	public void OnClickTool6Item(int index)
	{
		Level6PageManager.Instance.PlayParticle(new Vector3(0f,-1.4f,0f));
		string path = "Level6/biuquet/bouquet_" + index + ".png";
		StartCoroutine(LoadSpriteAndReplace(path,huashu));
	}
	public void OnClickComplete()
	{
		// Slides the level UI's complete control to anchored x 97 in 0.2 seconds, then starts the
		// ending sequence.
		Level6PageManager.Instance.uiController.complete.DOAnchorPosX(97f,0.2f);	
		StartCoroutine(PlayEndAnim());
	}
	/// <summary>
	/// The ending runs on fixed waits only, so changing the length of a voice line or a text
	/// duration means adjusting the wait that follows it.
	/// </summary>
	IEnumerator PlayEndAnim()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_core_story_animation");
		
		CharactorHarry.Instance.SetLayerOder(true);
		Level6PageManager.Instance.uiController.HideFirstMenu();
		// One second passes after the first menu is hidden before the walk-in starts.
		yield return new WaitForSeconds(1f);
		
		CharactorHarry.Instance.PlayAnimation("walk");
		harry.DOLocalMoveX(0f,2f).OnComplete(()=>{
			CharactorHarry.Instance.PlayAnimation("stand_breath");
		});

		yield return new WaitForSeconds(2f);
	
		CharactorHarry.Instance.FixArmAnimBug();

		AudioManager.Instance.PlaySoundEffect("Harry/lv.6/2 - It’s still early. I better pick up Dordania");
		CharactorHarry.Instance.PlayAnimation("lv6_2");
		CharactorHarry.Instance.ShowTextWithEnter("It’s still early. \nI better pick up \nDordania.",2f);
		yield return new WaitForSeconds(3f);
		
		CharactorHarry.Instance.PlayAnimation("phone_breath");
		// The ring plays twice, and each ring is followed by a 2-second wait before the next step.
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);

		AudioManager.Instance. PlaySoundEffect("Harry/lv.6/3 - Hi Dordania, I'm going to pick you up. Just wait for me at home.、"
		);
		CharactorHarry.Instance.PlayAnimation("lv6_3");
		CharactorHarry.Instance.ShowTextWithEnter("Hi Dordania, I'm going \nto pick you up. Just \nwait for me at home.",4f);
		yield return new WaitForSeconds(4f);

		
		CharactorHarry.Instance.PlayAnimation("phone_breath");
		
		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/1 - Umm...Okay"
		);
		// Puts the bubble on the "Popup" sorting layer, with the text mesh one order above the
		// bubble sprite (11 over 10) so the text draws on top.
		showText.GetComponent<SpriteRenderer>().sortingLayerName = "Popup";
		showText.GetComponent<SpriteRenderer>().sortingOrder = 10;
		showText.GetChild(0).GetComponent<MeshRenderer>().sortingLayerName = "Popup";
		showText.GetChild(0).GetComponent<MeshRenderer>().sortingOrder = 11;
		//show text  just use bubble to show dordania "Umm...Okay"
		Vector3 scale = showText.localScale;
		// The authored scale is read before zeroing, so the pop tween can grow back to it with an
		// InOutBack ease.
		showText.localScale = Vector3.zero;
		showText.gameObject.SetActive(true);
		showText.DOScale(scale,0.5f).SetEase(Ease.InOutBack);
		yield return new WaitForSeconds(3f);

		showText.gameObject.SetActive(false);
		CharactorHarry.Instance.PlayAnimation("stand_breath");
		CharactorHarry.Instance.FixArmAnimBug();
		// Binds Dordania's controller before any CharactorDordania animation or text call below.
		CharactorDordania.Instance.GetChractor(dordania);
		yield return new WaitForSeconds(2f);

		float xmove = 14.17f;
		// Camera offsets are scaled by this view's x scale relative to 0.88. At scale 0.88 the
		// camera moves to 14.17; at 0.44 it moves to about 7.09.
		xmove = xmove * transform.localScale.x /0.88f;
		Camera.main.transform.DOLocalMoveX(xmove,1f);
		yield return new WaitForSeconds(1f);
		// Harry's layer order goes back down once the camera has moved over to Dordania.
		CharactorHarry.Instance.SetLayerOder(false);
		
		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/2 - He's coming to pick me up... that’s so embarrassing.");
		CharactorDordania.Instance.PlayAnimation("lv6_2");
		CharactorDordania.Instance.ShowTextWithEnter("He's coming to pick \nme up... that’s so \nembarrassing..",4f);
		
		yield return new WaitForSeconds(5f);

		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/3 - But what’s Harry gonna tell me tonight"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_3");
		CharactorDordania.Instance.ShowTextWithEnter("But what’s Harry \ngonna tell me \ntonight.",2f);

		yield return new WaitForSeconds(3f);
		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/4 - Why is he taking so long on the road"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_4");
		CharactorDordania.Instance.ShowTextWithEnter("Why is he taking so \nlong on the road.",2f);
		
		yield return new WaitForSeconds(3f);

		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/5 - I’d better give him a call"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_5");
		CharactorDordania.Instance.ShowTextWithEnter("I’d better give him \na call.",2f);
		yield return new WaitForSeconds(3f);

		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);
		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/6 - Why isn’t he answering the call. I’d better keep calling him"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_6");
		
		CharactorDordania.Instance.ShowText(new string[]{"Why isn’t he \nanswering the call. \nI’d better keep "
		,"calling him."},new float[]{3f,1},false,false);

		yield return new WaitForSeconds(5f);

		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);
		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/7 - Still no one is answering the phone...what's wrong"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_7");
		CharactorDordania.Instance.ShowText(new string[]{"Still no one is \nanswering the \nphone...","what's wrong?"},new float[]{3f,1f},false,false);

		yield return new WaitForSeconds(5f);

		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/Phone Ringing");
		yield return new WaitForSeconds(2f);
		
		AudioManager.Instance. PlaySoundEffect("Comic 2/1 - Hi...who's calling"
		);
		showText2.GetComponent<SpriteRenderer>().sortingLayerName = "Popup";
		showText2.GetComponent<SpriteRenderer>().sortingOrder = 10;
		showText2.GetChild(0).GetComponent<MeshRenderer>().sortingLayerName = "Popup";
		showText2.GetChild(0).GetComponent<MeshRenderer>().sortingOrder = 11;
		showText2.GetChild(0).GetComponent<TextMesh>().text = "Hi...who's calling";
		// Captured once and reused for the second pop below. Reading localScale again after it is
		// zeroed would give zero, and the bubble would not grow.
		Vector3 scale2 = showText2.localScale;
		showText2.localScale = Vector3.zero;
		showText2.gameObject.SetActive(true);
		showText2.DOScale(scale2,0.5f).SetEase(Ease.InOutBack);
		yield return new WaitForSeconds(2f);
		showText2.gameObject.SetActive(false);

		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/8 - Umm...Hi."
		);
		CharactorDordania.Instance.PlayAnimation("lv6_8");
		CharactorDordania.Instance.ShowTextWithEnter("Umm...Hi..",2f);
		
		yield return new WaitForSeconds(3f);

		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/9 - I'm supposed to talk to Harry, where is he"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_9");
		CharactorDordania.Instance.ShowTextWithEnter("I'm supposed to talk \nto Harry, where is \nhe.",3f);
		yield return new WaitForSeconds(4f);

		AudioManager.Instance. PlaySoundEffect("Comic 2/2 - I'm sorry. Your friend had a bad car accident and now is in emergency room"
		);
		showText2.GetChild(0).GetComponent<TextMesh>().text = "I'm sorry. Your friend \nhad a bad car accident \nand now is in ";
		showText2.localScale = Vector3.zero;
		showText2.gameObject.SetActive(true);
		showText2.DOScale(scale2,0.5f).SetEase(Ease.InOutBack);
		yield return new WaitForSeconds(4f);
		// The text is swapped while the bubble stays open, with no new pop. The 4- and 1-second
		// waits split one voice line across two texts.
		showText2.GetChild(0).GetComponent<TextMesh>().text = "emergency room.";

		yield return new WaitForSeconds(1f);
		AudioManager.Instance. PlaySoundEffect("Comic 2/3 - You better come to the hospital as soon as possible"
		);
		showText2.GetChild(0).GetComponent<TextMesh>().text = "You better come to \nthe  hospital as soon \nas possible";
		yield return new WaitForSeconds(3f);
		showText2.gameObject.SetActive(false);
		AudioManager.Instance. PlaySoundEffect("Dordania/lv.6/10 - No! Harry! I'll be right there!"
		);
		CharactorDordania.Instance.PlayAnimation("lv6_10");
		CharactorDordania.Instance.ShowTextWithEnter("No! Harry! I'll be \nright there!",2f);
		yield return new WaitForSeconds(3f);
	
		xmove = 6.84f;
		// Uses the same scaling as the camera move: the target is 6.84 when the view's x scale is
		// 0.88.
		xmove = xmove * transform.localScale.x /0.88f;

		// A negative x scale mirrors Dordania so she faces the way she walks; the 0.4 magnitude keeps
		// her size.
		dordania.transform.localScale = new Vector3(-0.4f,0.4f,0.4f);
		
		CharactorDordania.Instance.PlayAnimation("dordania_sad_walk");
		dordania.DOLocalMoveX(xmove,2.5f);
		yield return new WaitForSeconds(3f);
	
		xmove = 14.5f;
		xmove = xmove * transform.localScale.x /0.88f;
		// The finish particle is placed at the scaled x of 14.5, which is 14.5 itself when the
		// view's x scale is 0.88.
		Level6PageManager.Instance.levelfinishParticle.transform.localPosition = new Vector3(xmove,0.8f,0);
		Level6PageManager.Instance.levelfinishParticle.Play();
		
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/magicfinish");
		yield return new WaitForSeconds(2f);
		// Character state and level progress are saved, and IsLastLevel is set, before the
		// half-second wait and the map page load.
		CharactorHarry.Instance.SaveChractor();
		CharactorDordania.Instance.SaveChractor();
		UnlockManager.instance.SaveLevelPlay("Level6");
		UnlockManager.instance.IsLastLevel = true;
		yield return new WaitForSeconds(0.5f);
		Loading.Create("MapPage");
	}
	/// <summary>
	/// Follows the same pattern as the other item handlers, with the particle at the upper point
	/// also used for the light.
	/// </summary>
	public void OnClickTreeItem(int index)
	{
		Level6PageManager.Instance.PlayParticle(new Vector3(0f,2.66f,0f));
		string path = "Level6/tree/tree_" + index + ".png";
		StartCoroutine(LoadSpriteAndReplace(path,tree));
	}
	

}
