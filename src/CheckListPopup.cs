/*
 * Extends BasePopUp into a checklist that ticks off the completed steps once the popup is shown.
 * Start shrinks every assigned step image to zero and appends "comm/openBook.png" as a centred
 * full-rect Sprite to the preload list. It then hands control to the base coroutine. OnShow pops
 * each step whose STEP flag on GamePageManager.gamePageInstance is set, each with a pencil sound
 * and a staggered delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class CheckListPopup : BasePopUp
{
	public Image bg;

	[Header ("完成")]
	public Image step1;
	public Image step2;
	public Image step3;
    public Image step4;
    public Image step5;

	protected override IEnumerator Start ()
    {
        if (step1)
        {
            step1.transform.localScale = Vector3.zero;
        }
        if (step2)
        {
            step2.transform.localScale = Vector3.zero;
        }
        if (step3)
        {
            step3.transform.localScale = Vector3.zero;
        }
        if (step4)
        {
            step4.transform.localScale = Vector3.zero;
        }
        if (step5)
        {
            step5.transform.localScale = Vector3.zero;
        }

        // Appended before base.Start runs, so the base StartPreLoad counts and loads this extra
        // asset too.
        List<BasePageManager.Asset> assets = new List<BasePageManager.Asset>(preLoadTextures);
        BasePageManager.Asset openAsset = new BasePageManager.Asset();
        openAsset.path = "comm/openBook.png";
        openAsset.type = BasePageManager.AssetType.Sprite;
        openAsset.meshType = UnityEngine.SpriteMeshType.FullRect;
        openAsset.pivot = Vector2.one * 0.5f;
        assets.Add(openAsset);
        preLoadTextures = assets.ToArray();

        // Returning the base enumerator lets Unity run the base coroutine as this Start.
        return base.Start();
    }

	protected override void OnStart ()
	{
		base.OnStart ();
	}

	protected override void OnShow ()
	{
		base.OnShow ();
        // offset counts the steps already popped, and each later one is delayed 0.15 s × offset.
        // Example: with STEP_1 and STEP_3 set and STEP_2 not, step1 pops at 0 s and step3 at 0.15
        // s, with sounds delayed the same.
        int offset = 0;
        float duration = 0.25f;
        float buff = 0.15f;
        if (GamePageManager.gamePageInstance.STEP_1)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pencil", 1f, 0);
            step1.transform.DOScale(1, duration).SetEase(Ease.OutBack);
            offset++;
        }
        if (GamePageManager.gamePageInstance.STEP_2)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pencil", 1f, (buff)*offset);
            step2.transform.DOScale(1, duration).SetEase(Ease.OutBack).SetDelay((buff) * offset);
            offset++;
        }
        if (GamePageManager.gamePageInstance.STEP_3)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pencil", 1f, (buff) * offset);
            step3.transform.DOScale(1, duration).SetEase(Ease.OutBack).SetDelay((buff) * offset);
            offset++;
        }
        if (GamePageManager.gamePageInstance.STEP_4)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pencil", 1f, (buff) * offset);
            step4.transform.DOScale(1, duration).SetEase(Ease.OutBack).SetDelay((buff) * offset);
            offset++;
        }
        if (GamePageManager.gamePageInstance.STEP_5)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pencil", 1f, (buff) * offset);
            step5.transform.DOScale(1, duration).SetEase(Ease.OutBack).SetDelay((buff) * offset);
        }
    }
}
