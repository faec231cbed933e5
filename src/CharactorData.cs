/*
 * Dresses a 2D character and shows timed speech bubbles above it. Each outfit slot is a Transform
 * set on the component, and most Change methods hide the slot's default object, show the
 * replacement and give it the sprite, while the Reset methods turn objects back off. GetChractor
 * lends CharactorInstance to another parent, and SaveChractor takes it back under this component
 * and returns its sorting to the Default layer through SetLayerOder. The ShowText methods stop
 * this component's coroutines and start one that scales in the bubble from GetTextRoot, steps
 * through its pages and hides it. The base GetTextRoot returns null, so a subclass must override
 * it before any bubble can be shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Bone2D;
using DG.Tweening;

public class CharactorData : MonoBehaviour
{

	/// <summary>
	/// Maximum characters per bubble line in ShowContent, which puts three such lines on one page.
	/// </summary>
	private const int LineNum = 18;
	public GameObject CharactorInstance;
	public Material material;

	/// <summary>
	/// Values are explicit, so moving a member does not change the integer stored for it.
	/// </summary>
	public enum CharactorPart
	{
		Shoes = 0,				//0
		Tshirt = 1,				//1
		ShortL = 2,				//2
		ShortR = 3,				//3
		Short = 4,				//4
		HandWear = 5,			//5
		Hair = 6,				//6
		Skirt = 7,				//7
		Lv2Tshirt = 8,			//8
		ShortShirt = 9,			//9
		Lv3Tshirt = 10,			//10
		Ear = 11,				//耳朵
		Neck = 12,				//领巾
		Lv2Shoes = 13,			//13
		ArmLeft = 14,			//左臂衣服
		ArmRight = 15,			//右臂衣服
		SmallLegLeft = 16,		//左小腿衣服
		SmallLegRight = 17,		//右小腿衣服
		PiDai = 18,				//皮带
		Cloth = 19,				//整件衣服（包括四肢）
		ClothLeft = 20,			//左整件衣服（包括四肢）
		ClothRight = 21,		//右整件衣服（包括四肢）
		ClothLeftSmall = 22,	//左整件衣服（包四肢，无小腿）
		ClothRightSmall = 23,	//右整件衣服（包四肢，无小腿）
		Glass = 24,				//眼镜
		Mask = 25,				//防毒面罩
		Flower = 26,					//—————————花
	}

	#region old
	public Transform ShoesSlotImgRight;
	public Transform ShoesSlotImgLeft;
	public Transform ShoesSlotImgRightDefault;
	public Transform ShoesSlotImgLeftDefault;
	public Transform TshirtDefault;
	public Transform Tshirt;
	public Transform ShortL;
	public Transform ShortLDefault;
	public Transform ShortR;
	public Transform ShortRDefault;

	public Transform Short;
	public Transform ShortDefault;
	public Transform HandWear;
	public Transform Mask;
	public Transform EarL;
	public Transform EarR;
	public Transform EarLDefault;
	public Transform EarRDefault;
	public Transform Neck;
	public Transform ArmleftDefault;
	public Transform ArmLeft;
	public Transform ArmRightDefault;
	public Transform ArmRight;
	public Transform TextRoot;
	public Transform Glass;

	/// <summary>
	/// Texture the material had before LoadMaterialTextureComplete swapped it; OnDestroy writes it
	/// back.
	/// </summary>
	private Texture catchTexture;
	public void LoadMaterialTextureComplete(Texture2D texture)
	{
		catchTexture = material.mainTexture;
		material.mainTexture = texture;
	}
	/// <summary>
	/// A left and a right object share one sprite; the default objects stay hidden until
	/// ResetShoes.
	/// </summary>
	public virtual void ChangeShoes(Sprite sprite)
	{
		ShoesSlotImgLeftDefault.gameObject.SetActive(false);
		ShoesSlotImgRightDefault.gameObject.SetActive(false);
		ShoesSlotImgLeft.gameObject.SetActive(true);
		ShoesSlotImgRight.gameObject.SetActive(true);
		ShoesSlotImgLeft.GetComponent<SpriteRenderer>().sprite = sprite;
		ShoesSlotImgRight.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	/// <summary>
	/// Both ears get the same sprite, like the shoes.
	/// </summary>
	public void ChangeEar(Sprite sprite)
	{
		EarLDefault.gameObject.SetActive(false);
		EarRDefault.gameObject.SetActive(false);
		EarL.gameObject.SetActive(true);
		EarR.gameObject.SetActive(true);

		EarL.GetComponent<SpriteRenderer>().sprite = sprite;
		EarR.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	public virtual void ResetShoes()
	{
		ShoesSlotImgLeftDefault.gameObject.SetActive(true);
		ShoesSlotImgRightDefault.gameObject.SetActive(true);
		ShoesSlotImgLeft.gameObject.SetActive(false);
		ShoesSlotImgRight.gameObject.SetActive(false);
	}

	public virtual void ChangeTshirt(Sprite sprite)
	{
		TshirtDefault.gameObject.SetActive(false);
		Tshirt.gameObject.SetActive(true);
		Tshirt.GetComponent<SpriteRenderer>().sprite = sprite;
	}
	public void ResetTshirt()
	{

		TshirtDefault.gameObject.SetActive(true);
		Tshirt.gameObject.SetActive(false);
	}

	public virtual void ChangeShortL(Sprite sprite)
	{
		ShortLDefault.gameObject.SetActive(false);
		ShortL.gameObject.SetActive(true);
		ShortL.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	public virtual void ResetShort()
	{
		ShortLDefault.gameObject.SetActive(false);
		ShortL.gameObject.SetActive(false);
		ShortRDefault.gameObject.SetActive(false);
		ShortR.gameObject.SetActive(false);
		ShortDefault.gameObject.SetActive(false);
		Short.gameObject.SetActive(false);
	}

	public virtual void ChangeShortR(Sprite sprite)
	{
		ShortRDefault.gameObject.SetActive(false);
		ShortR.gameObject.SetActive(true);
		ShortR.GetComponent<SpriteRenderer>().sprite = sprite;
	}
	public void ChangeArmleft(Sprite sprite)
	{
		ArmleftDefault.gameObject.SetActive(false);
		ArmLeft.gameObject.SetActive(true);
		ArmLeft.GetComponent<SpriteRenderer>().sprite = sprite;
	}
	public void ChangeArmRight(Sprite sprite)
	{
		ArmRight.gameObject.SetActive(true);
		ArmRightDefault.gameObject.SetActive(false);
		ArmRight.GetComponent<SpriteRenderer>().sprite = sprite;
	}

	public virtual void ChangeShort(Sprite sprite)
	{
		ShortDefault.gameObject.SetActive(false);
		Short.gameObject.SetActive(true);
		Short.GetComponent<SpriteRenderer>().sprite = sprite;
	}
	/// <summary>
	/// Unlike the paired slots, hand wear, neck and mask have no default object, so only visibility
	/// and sprite change.
	/// </summary>
	public void ResethandWear()
	{
		HandWear.gameObject.SetActive(false);
	}
	public void ChangeNeck(Sprite sprite)
	{
		Neck.gameObject.SetActive(true);
		Neck.GetComponent<SpriteRenderer>().sprite = sprite;
	}
	public void ChangeHandWear(Sprite sprite)
	{
		HandWear.gameObject.SetActive(true);
		HandWear.GetComponent<SpriteRenderer>().sprite = sprite;
	}


	public void ResetMask()
	{
		Mask.gameObject.SetActive(false);
	}
	/// <summary>
	/// The mask is drawn through a RenderTexturePainter, so it takes a texture rather than a
	/// sprite.
	/// </summary>
	public void ChangeMask(Texture2D texture)
	{
		Mask.gameObject.SetActive(true);
		Mask.GetComponent<RenderTexturePainter>().sourceTexture = texture;
	}

	private GameObject InstanceGameObjectFromResources(Transform parent, string name)
	{
		GameObject instance = Resources.Load<GameObject>(name);
		instance.SetActive(false);
		instance.transform.SetParent(parent);
		instance.transform.position = Vector3.zero;
		instance.transform.localEulerAngles = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		return instance;
	}

	/// <summary>
	/// Moves the shared CharactorInstance under the caller's parent, resets its local transform and
	/// activates it; SaveChractor moves it back.
	/// </summary>
	public virtual GameObject GetChractor(Transform parent)
	{
		CharactorInstance.transform.SetParent(parent);
		CharactorInstance.transform.localPosition = Vector3.zero;
		CharactorInstance.transform.localEulerAngles = Vector3.zero;
		CharactorInstance.transform.localScale = Vector3.one;
		CharactorInstance.SetActive(true);
		return CharactorInstance;
	}

	/// <summary>
	/// Reparents CharactorInstance under this component and puts its renderers back on the Default
	/// layer at order 0.
	/// </summary>
	public virtual void SaveChractor(GameObject charactor = null)
	{
		CharactorInstance.transform.SetParent(transform);
		CharactorInstance.transform.localPosition = Vector3.zero;
		CharactorInstance.transform.localEulerAngles = Vector3.zero;
		CharactorInstance.transform.localScale = Vector3.one;
		SetLayerOder();
	}

	public void PlayAnimation(string name)
	{
		CharactorInstance.GetComponent<Animator>().Play(name);
	}

	/// <summary>
	/// Shows the target and sets its sprite.
	/// </summary>
	protected void SetSprite(Transform trans, Sprite sp)
	{
		trans.gameObject.SetActive(true);
		trans.GetComponent<SpriteRenderer>().sprite = sp;
	}

	/// <summary>
	/// Shows one unpaginated page for the given time, unlike ShowText with a single string, which
	/// splits the text into pages.
	/// </summary>
	public void ShowTextWithEnter(string content, float time = 2.5f, bool isRight = false, bool isSeat = false)
	{
		// StopAllCoroutines ends any bubble already running, and any LoadTexture coroutine started
		// on this component, before the new one starts.
		StopAllCoroutines();
		StartCoroutine(ShowConten2(new[] {content}, new[] {time}, isRight, isSeat));
	}
	public void ShowText(string content, float time, bool isRight = false, bool isSeat = false)
	{
		StopAllCoroutines();
		StartCoroutine(ShowContent(content, time, isRight, isSeat));
	}

	public void ShowText(string[] content, float[] time, bool isRight = false, bool isSeat = false)
	{
		StopAllCoroutines();
		StartCoroutine(ShowConten2(content, time, isRight, isSeat));
	}

	/// <summary>
	/// content and time are parallel arrays: page i shows content[i] for time[i] seconds, so time
	/// needs at least as many entries as content.
	/// </summary>
	IEnumerator ShowConten2(string [] content, float[] time, bool isRight = false, bool isSeat = false)
	{
		// A negative x scale on the parent means the character is mirrored, which GetTextRoot uses
		// to pick a bubble.
		Transform textBg = GetTextRoot(isRight, CharactorInstance.transform.parent.localScale.x < 0);
		Transform text = textBg.GetChild(0);
		if (isSeat)
		{
			textBg.localPosition = getPos(isSeat);
		}
		// The background draws at order 8 and its second child at 9, both under the text at 10,
		// all on the Popup layer.
		textBg.GetComponent<SpriteRenderer>().sortingLayerName = "Popup";
		textBg.GetComponent<SpriteRenderer>().sortingOrder = 8;
		text.GetComponent<MeshRenderer>().sortingLayerName = "Popup";
		text.GetComponent<MeshRenderer>().sortingOrder    = 10;
		textBg.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Popup";
		textBg.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 9;

		// The bubble's configured scale is saved, then it is grown from zero back to that scale
		// over half a second.
		Vector3 scale = textBg.localScale;
		textBg.localScale = Vector3.zero;
		textBg.gameObject.SetActive(true);
		textBg.DOScale(scale, 0.5f).SetEase(Ease.InOutBack);
		for (int i = 0; i < content.Length; i++)
		{
			text.GetComponent<TextMesh>().text = content[i];

			yield return new WaitForSeconds(time[i]);
		}
		textBg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Splits content into pages of up to three lines of at most LineNum characters, then shares
	/// the total time among the pages by length.
	/// </summary>
	IEnumerator ShowContent(string content, float time, bool isRight = false, bool isSeat = false)
	{
		// content must not be null, since its Length is read here, before the loop's empty check.
		float totalNum = content.Length;
		Transform textBg = GetTextRoot(isRight, CharactorInstance.transform.parent.localScale.x < 0);
		Transform text = textBg.GetChild(0);
		if (isSeat)
		{
			textBg.localPosition = getPos(isSeat);
		}
		textBg.GetComponent<SpriteRenderer>().sortingLayerName = "Popup";
		textBg.GetComponent<SpriteRenderer>().sortingOrder = 9;
		text.GetComponent<MeshRenderer>().sortingLayerName = "Popup";
		text.GetComponent<MeshRenderer>().sortingOrder = 10;

		string fix = string.Empty;
		List<string> fixText = new List<string>();
		int currentNum = 0;
		int subNum = 0;
		string currentLine = string.Empty;
		// Each pass takes one line. The loop ends through the short-remainder branch, which adds
		// any partly filled page still held in fix.
		while (!string.IsNullOrEmpty(content))
		{
			subNum = LineNum;
			if (content.Length <= LineNum)
			{
				if (string.IsNullOrEmpty(fix))
				{
					fixText.Add(content);
				}
				else
				{
					fixText.Add(fix + content);
				}

				break;
			} else
			{
				currentNum++;
				int currentCount = content.Length < LineNum ? content.Length : LineNum;
				currentLine = content.Substring(0, currentCount);
				// A chunk that does not end in a space is cut back to its last space and kept; content
				// then advances only to that space, so the next chunk starts with the space. If
				// the only space is at index 0, or there is none, the whole 18-character chunk is
				// kept and the word is split.
				if (currentLine.Substring(currentLine.Length - 1) != " ")
				{
					int spaceIndex = currentLine.LastIndexOf(' ');
					if (spaceIndex > 0)
					{
						currentLine = currentLine.Substring(0, spaceIndex);
						subNum = spaceIndex;
						fix += currentLine;
					} else
					{
						fix += currentLine;
					}
				} else
				{
					fix += currentLine;
				}
				// A page's chunks are its lines: a line break follows each but the page's third.
				if (currentNum < 3)
				{
					fix += "\n";
				}
				if (currentNum == 3)
				{
					fixText.Add(fix);
					fix = string.Empty;
					currentNum = 0;
				}

				if (currentCount < LineNum)
				{
					content = string.Empty;
				} else
				{
					// Same as Substring(subNum). With 40 characters left and the last space of the
					// first 18 at index 10, content becomes the 30 characters starting at that
					// space.
					content = content.Substring(content.Length - (content.Length - subNum));
				}
			}
		}

		Vector3 scale = textBg.localScale;
		textBg.localScale = Vector3.zero;
		textBg.gameObject.SetActive(true);
		textBg.DOScale(scale, 0.5f).SetEase(Ease.InOutBack);
		// Each page waits its share of time by length. With time 2.5 and 40 source characters, a
		// 20-character page waits 1.25 seconds; the added newlines count toward a page's length.
		for (int i = 0; i < fixText.Count; i++)
		{
			text.GetComponent<TextMesh>().text = fixText[i];

			yield return new WaitForSeconds(fixText[i].Length * time / totalNum);
		}

		textBg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the bubble background whose first child holds the TextMesh; the coroutines read this
	/// result without a null check.
	/// </summary>
	protected virtual Transform GetTextRoot(bool isright, bool isRevers)
	{
		return null;
	}

	public virtual Vector3 getScale(Vector3 current, bool faceRight)
	{
		return Vector3.one;
	}

	/// <summary>
	/// Local bubble position used only when isSeat is true.
	/// </summary>
	protected virtual Vector3 getPos(bool isSeat)
	{
		return Vector3.one;
	}

	public void ChangeGlass(Sprite sp)
	{
		SetSprite(Glass, sp);
	}
	
	/// <summary>
	/// With isTop the armature and its sprites move to the Popup layer at order 1; otherwise they
	/// go to Default at order 0.
	/// </summary>
	public void SetLayerOder(bool isTop = false)
	{
		string areaName = "Default";
		int areaOrder = 0;
		if (isTop)
		{
			areaName = "Popup";
			areaOrder = 1;
		}
		CharactorInstance.GetComponent<Armature>().sortingLayerName  = areaName;
		CharactorInstance.GetComponent<Armature>().sortingOrder  = areaOrder;

		SpriteRenderer[] childRens = CharactorInstance.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < childRens.Length; i++)
		{
			// Renderers under a text_root parent or grandparent are skipped, so the bubble keeps
			// its own Popup sorting.
			if (childRens[i].transform.parent.name.Equals("text_root") || childRens[i].transform.parent.parent.name.Equals("text_root"))
			{
				continue;
			}
			childRens[i].sortingLayerName  = areaName;
			childRens[i].sortingOrder  = areaOrder;
		}
	}

	/// <summary>
	/// Loads an image from StreamingAssets and calls callBack only when a texture arrives; on a
	/// request error it prints the error and ends with no callback.
	/// </summary>
	protected IEnumerator LoadTexture(string url, System.Action<Texture2D> callBack = null)
	{
		Texture2D texture = null;
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if (www.error == null || www.error.Length == 0)
		{
			texture = www.texture;
		}
		else
		{
			print(www.error);
			www.Dispose();
			yield break;
		}
		www.Dispose();
		if (texture)
		{
			// Clamp wrapping is set, and the texture is named after its relative url.
			texture.wrapMode = TextureWrapMode.Clamp;
			texture.name = url;
			if (callBack != null)
			{
				callBack(texture);
			}
		}
		else
		{
			print("faile");
		}
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Gives the material back the texture it had before LoadMaterialTextureComplete replaced it.
	/// </summary>
	void OnDestroy()
	{
		material.mainTexture = catchTexture;
	}
	#endregion

}
