/*
 * Plays a scripted intro once preloading completes. ShowAnim runs a timed sequence: a scaling
 * title, a calendar that fades in through a material colour and steps through animator states,
 * comic panels that slide in with sounds, and a character walk-in with a speech line. It then
 * saves the character and loads MapPage. Init first makes the calendar material transparent, so
 * the fade starts from nothing. OnClickSkip stops the running sequence and goes straight to the
 * same save-and-load ending. LoadSpriteAndReplace loads a texture from streaming assets into a
 * RawImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DragonBones;

public class StoryPageManager : GamePageManager
{

    [Space]
    public Transform gameView;
    [Space]
    public Transform rain;
    [Space]
    public Transform centerText;
    [Space]
    public Transform calendar;
    public Text txtInfo;
    public Text txtTop;
    public UnityArmatureComponent open;

	public Material calendarMaterial;

	public Transform comic1;
	public Transform comic2;
	public Transform comic3;
	public Transform comic4;
	public Transform comic5;
	public Transform charactor;

	public Image btnSkip;

    Texture m_page1Tex;
    Texture m_page2Tex;
    Texture m_page3Tex;

    Texture m_currTex;

    int m_Step = 1;
    /// <summary>
    /// Alpha 0 on the material's _Color hides the calendar until ShowAnim fades it in.
    /// </summary>
    protected override void Init()
	{
        Color col = Color.white;
        col.a = 0;

        calendarMaterial.SetColor("_Color", col);
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_story_comic", false);
    }
    protected override void PreLoadComplete()
    {
        // The base handling runs before the intro sequence starts.
        base.PreLoadComplete();
        
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
		AudioManager.Instance.PlaySoundEffect("Home/opening");
        centerText.gameObject.SetActive(true);

        centerText.localScale = Vector3.zero;
        centerText.DOScale(Vector3.one, 0.3f).SetEase(Ease.InOutBack);
        open.animation.Play("open_anim", -1);
        yield return new WaitForSeconds(3f);
		
		calendar.GetComponent<Animator>().Play("3");
        centerText.gameObject.SetActive(false);

        // alpha is shared by the fade-in and fade-out loops. Ten steps of 0.1, one every 0.1
        // seconds, bring it to about 1, and the second loop steps it back down from that value.
        float alpha = 0;

        Color col =  Color.white;
        while (alpha<1)
        {
            alpha += 0.1f;
            col.a = alpha;
            calendarMaterial.SetColor("_Color",col );
            yield return new WaitForSeconds(0.1f);
        }
		
		calendar.GetComponent<Animator>().Play("2");
		AudioManager.Instance.PlayMusic("Sounds/Tools/paper_open", 1f, true, false);
        yield return new WaitForSeconds(2f);
		
		calendar.GetComponent<Animator>().speed = 1;
		calendar.GetComponent<Animator>().Play("1");
		AudioManager.Instance.StopMusicByPath("Sounds/Tools/paper_open");
		yield return new WaitForSeconds(2f);

		while (alpha > 0)
		{
			alpha -= 0.1f;
			col.a = alpha;
			calendarMaterial.SetColor("_Color", col);
			yield return new WaitForSeconds(0.1f);
		}

		open.gameObject.SetActive(false);
        rain.gameObject.SetActive(false);
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
		// The skip button slides on screen 1.5 seconds after the first panel lands, at the same
		// time as that panel's sound plays.
		comic1.DOLocalMoveX(-4f, 0.5f).OnComplete(()=> {
            
            btnSkip.transform.GetComponent<RectTransform>().DOAnchorPosX(-90, 0.5f).SetDelay(1.5f);
			AudioManager.Instance.PlaySoundEffect("Story/comic 1-1");
		});
		// The fixed waits after each panel set the pacing, so changing one shifts every later step
		// of the intro.
		yield return new WaitForSeconds(7f);
		
		
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        comic2.DOLocalMoveX(-4.06f, 0.5f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("Story/comic 1-2");
            });
		yield return new WaitForSeconds(6f);
		
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        comic3.DOLocalMoveX(-4.03f, 0.5f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("Story/comic 1-3");
        });
		yield return new WaitForSeconds(3f);
		
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
        comic4.DOLocalMoveX(-1.65f, 0.5f).OnComplete(()=>{
			AudioManager.Instance.PlaySoundEffect("Story/comic 1-4");
    });
		yield return new WaitForSeconds(4f);
		
		AudioManager.Instance.PlaySoundEffect("Sounds/Tools/RopeSwing");
		comic5.DOLocalMoveX(0.67f, 0.5f);
		yield return new WaitForSeconds(2f);

        // GetChractor places the character under charactor. It then walks to local x 0 over 3
        // seconds with the sad walk playing, and the 3 second wait matches that tween.
        GameObject dordania = CharactorDordania.Instance.GetChractor(charactor);
		dordania.GetComponent<Animator>().Play("dordania_sad_walk");
		charactor.DOLocalMoveX(0, 3);
		yield return new WaitForSeconds(3);
		CharactorDordania.Instance.PlayAnimation("dordania_comic1");
		AudioManager.Instance.PlaySoundEffect("Dordania/story - comic");
		CharactorDordania.Instance.ShowTextWithEnter("I may need some \nhelp from my BFFs.",4);
        yield return new WaitForSeconds(5);
		CharactorDordania.Instance.SaveChractor();
		Loading.Create("MapPage");

	}

    /// <summary>
    /// StopAllCoroutines halts ShowAnim and any other coroutine on this component; DOTween tweens
    /// that have already started keep running.
    /// </summary>
    void ShowSkip()
    {
        StopAllCoroutines();
    }
    void HideSkipAndText()
    {
        btnSkip.DOKill();
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.gameObject.SetActive(false);
        txtTop.text = string.Empty;
    }
    public void OnClickSkip()
    {
		// Skipping stops the intro, then saves the character and loads the map just as the end of
		// the intro does.
		ShowSkip();
		CharactorDordania.Instance.SaveChractor();
		Loading.Create("MapPage");
		
    }

    void Skip()
    {
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Textures created at runtime are not freed along with the object, so m_currTex is
        // destroyed explicitly when it is set.
        if (m_currTex)
            DestroyImmediate(m_currTex);
        
    }


    private void OnDisable()
    {
        

        
    }

    /// <summary>
    /// Waits for the request, then destroys the RawImage's old texture before it checks for an
    /// error, so a failed load leaves the image without its previous texture. On success it assigns
    /// the new non-readable texture with Clamp wrap, named after url. The callback receives that
    /// texture, or null on error, and the request is disposed afterwards.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url,RawImage sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath+url);
        yield return www;

        if (www.isDone)
        {
            if (sr && sr.texture)
            {
                DestroyImmediate(sr.texture, false);
            }

            if (www.error == null || www.error.Length == 0)
            {
                Texture2D newTexture = www.textureNonReadable;
                newTexture.wrapMode = TextureWrapMode.Clamp;
                sr.texture = newTexture;
                newTexture.name = url;

                if (callBack != null)
                {
                    callBack.Invoke(newTexture);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack.Invoke(null);
                }
            }
        }

        www.Dispose();
    }
}
