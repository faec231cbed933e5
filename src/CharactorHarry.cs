/*
 * Dresses and poses one 2D character. Awake registers the component as a static singleton kept
 * across scene loads and starts loading its texture. Load callbacks then route each finished
 * sprite through LoadShoesComplete to a Change method, which usually hides that part's default
 * transform and fills its replacement. SetGift and ShowFlower attach props, and ResetAll puts the
 * parts back to their defaults. Two toggle methods swap stored depths or positions into the rig
 * and keep the previous values, so calling either twice restores the first layout. The overrides
 * give this character's facing scale, placement and speech-text anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Bone2D;

public class CharactorHarry : CharactorData {

    /// <summary>
    /// Stock gift shown until SetGift hides it; its parent is also where SetGift attaches the new
    /// gift.
    /// </summary>
    public Transform CDGiftDefault;
    public Transform SmallLegLeft;
    public Transform SmallLegLeftDefault;
    public Transform SmallLegRight;
    public Transform SmallLegRightDefault;
    public Transform PiDaiDefault;
    public Transform PiDai;

    public Transform Cloth;
    public Transform ClothRight;
    public Transform ClothRightSamll;
    public Transform ClothLeft;
    public Transform ClothLeftSmall;

    public Transform HairDefault;
    public Transform Hair;
    public Transform flower;
   

    public Transform bFootTrans;


    /// <summary>
    /// Assigned in Awake, so if several instances wake, the last one wins.
    /// </summary>
    public static CharactorHarry Instance;

 
   
    /// <summary>
    /// Alternate positions that lv3fixAnimBug swaps with the foot and shoe transforms; after each
    /// call they hold the positions those transforms had before.
    /// </summary>
    private Vector3 bFoot = new Vector3(-0.01f,0.91f,0f);
    private Vector3 bShoes = new Vector3(0.44f,0.78f,0f);
    private Vector3 bDiyShoes = new Vector3(0.6f,0.79f,0.00198f);

    //lv3 修正动画bug存储值
    private float armZ = -10f;
    /// <summary>
    /// Like armZ, each value is the z that FixArmAnimBug swaps in next, then the previous z of its
    /// transform.
    /// </summary>
    private float coatZ = -11f;
    private float handZ = -15.6f;
    private float phoneZ = -18.9f;
    private float faceZ = -30f;
    private float eyeyZ = -29f;
    private float hairZ = -40f;
    private float mouthZ = -40f;
    private float browZ = -40f;
    public Transform rightArm;   // 右臂
    public Transform rightHand;// 右手
    public Transform phone;// 电话方向
    public Transform face;// 脸
    public Transform eye;// 眼
    public Transform hair;// 头发
    public Transform mouth;// 嘴
    public Transform mouth2;// 默认嘴
    public Transform mouth3;// 唱歌嘴
    public Transform mouth4;// 唱歌嘴
    public Transform brow;// 眉毛

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(this);
		// Runs the base class's coroutine for this path and hands it the singleton's completion
		// handler.
		StartCoroutine(LoadTexture("comm/harry_anime_tex.png", Instance.LoadMaterialTextureComplete));
	}

	public override GameObject GetChractor(Transform parent)
	{
        // Glass is hidden before the base class builds the character.
        Glass.gameObject.SetActive(false);
		return base.GetChractor(parent);
	}

    public void ResetAll()
    {
        // The gift is index 1 of CDGiftDefault's parent, where SetGift attaches it; the default
        // gift that SetGift hid shows again.
        if (CDGiftDefault.parent.childCount>1)
        {
            DestroyObject(CDGiftDefault.parent.GetChild(1).gameObject);
            CDGiftDefault.gameObject.SetActive(true);
        }
        flower.gameObject.SetActive(false);

        // Cloth slots only lose their sprites; unlike the parts below, they have no default
        // transform to re-show.
        Cloth.GetComponent<SpriteRenderer>().sprite = null;
        ClothRight.GetComponent<SpriteRenderer>().sprite = null;
        ClothRightSamll.GetComponent<SpriteRenderer>().sprite = null;
        ClothLeft.GetComponent<SpriteRenderer>().sprite = null;
        ClothLeftSmall.GetComponent<SpriteRenderer>().sprite = null;

        ShoesSlotImgLeft.GetComponent<SpriteRenderer>().sprite = null;
        ShoesSlotImgRight.GetComponent<SpriteRenderer>().sprite = null;
        ShoesSlotImgLeftDefault.gameObject.SetActive(true);
        ShoesSlotImgRightDefault.gameObject.SetActive(true);

        ArmleftDefault.gameObject.SetActive(true);
        ArmLeft.gameObject.SetActive(false);

        ArmRight.gameObject.SetActive(false);
        ArmRightDefault.gameObject.SetActive(true);

        TshirtDefault.gameObject.SetActive(true);
        Tshirt.gameObject.SetActive(false);

        ShortLDefault.gameObject.SetActive(true);
        ShortL.gameObject.SetActive(false);

        ShortRDefault.gameObject.SetActive(true);
        ShortR.gameObject.SetActive(false);

        ShortDefault.gameObject.SetActive(true);
        Short.gameObject.SetActive(false);

        SmallLegLeftDefault.gameObject.SetActive(true);
        SmallLegLeft.gameObject.SetActive(false);

        SmallLegRightDefault.gameObject.SetActive(true);
        SmallLegRight.gameObject.SetActive(false);

        PiDaiDefault.gameObject.SetActive(true);
        PiDai.gameObject.SetActive(false);
    }

    //lv3 调用修复动画bug方法
    public void FixArmAnimBug()
    {
        // Each block swaps the transform's local z with its stored field. For example, if rightArm
        // is at z 0, the first call moves it to -10 and stores 0, and a second call moves it back
        // to 0.
        float temp = rightArm.localPosition.z;
        Vector3 v = rightArm.localPosition;
        v.z = armZ;
        rightArm.localPosition = v;
        armZ = temp;

        temp = rightHand.localPosition.z;
        v = rightHand.localPosition;
        v.z = handZ;
        rightHand.localPosition = v;
        handZ = temp;

        temp = face.localPosition.z;
        v = face.localPosition;
        v.z = faceZ;
        face.localPosition = v;
        faceZ = temp;

        temp = phone.localPosition.z;
        v = phone.localPosition;
        v.z = phoneZ;
        phone.localPosition = v;
        phoneZ = temp;

        temp = eye.localPosition.z;
        v = eye.localPosition;
        v.z = eyeyZ;
        eye.localPosition = v;
        eyeyZ = temp;

        temp = hair.localPosition.z;
        v = hair.localPosition;
        v.z = hairZ;
        hair.localPosition = v;
        // Hair takes hair's whole position, x and y included, but only hair's old z is saved, so a
        // second call gives Hair hair's restored position rather than its own.
        Hair.localPosition = v;
        hairZ = temp;

        temp = mouth.localPosition.z;
        v = mouth.localPosition;
        v.z = mouthZ;
        mouth.localPosition = v;
        // The default and singing mouths copy mouth's full position, so all four stay stacked.
        mouth2.localPosition = v;
        mouth3.localPosition = v;
        mouth4.localPosition = v;
        mouthZ = temp;

        temp = brow.localPosition.z;
        v = brow.localPosition;
        v.z = browZ;
        brow.localPosition = v;
        browZ = temp;

        temp = ClothRightSamll.localPosition.z;
        v = ClothRightSamll.localPosition;
        v.z = coatZ;
        ClothRightSamll.localPosition = v;
        coatZ = temp;

    }

    public void SetGift(Transform newGift)
    {
        CDGiftDefault.gameObject.SetActive(false);

        // The gift becomes a later sibling of the default gift; ResetAll takes child index 1 to be
        // it, which holds while the default is that parent's only other child.
        newGift.SetParent(CDGiftDefault.parent);

        SpriteRenderer[] renders = newGift.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].sortingOrder = 0;
        }
        // newGift needs direct children at indices 0, 1, 4 and 5, each with a SpriteRenderer, or
        // these lines throw.
        newGift.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 0;
        newGift.GetChild(1).GetComponent<SpriteRenderer>().sortingOrder = 0;
        newGift.GetChild(4).GetComponent<SpriteRenderer>().sortingOrder = 0;
        newGift.GetChild(5).GetComponent<SpriteRenderer>().sortingOrder = 0;

        // These values overwrite the local transform, so the pose it had before reparenting
        // doesn't carry over.
        newGift.localPosition = new Vector3(1.39f,-2.62f,-6f);
        newGift.localEulerAngles = new Vector3(0f,0f,95.9f);
        newGift.localScale = Vector3.one*0.5f;

        // Each Find path must exist under the gift, or the call returns null and the chained
        // access throws.
        newGift.Find("CD").localPosition = new Vector3(0.028f,0.0999f,-5.45f);
        newGift.Find("CD/diy/￥StickeContainer").localPosition = new Vector3(-0.01f,1.19f,0f);
        newGift.Find("CD/diy/Diwen").localPosition = new Vector3(0f, 0f, -0.05f);
        newGift.Find("CD/diy/painter").localPosition = new Vector3(0f,0f,-0.18f);
        newGift.Find("CD/diy/painter").GetComponent<RenderTexturePainter>().sortingOrder =  0;


    }
    public void ChangeSmallLegLeft(Sprite sp)
    {
        // The default leg is hidden before the replacement sprite is set, so the two never show
        // together.
        SmallLegLeftDefault.gameObject.SetActive(false);

        SetSprite(SmallLegLeft,sp);
    }
    /// <summary>
    /// Called from LoadShoesComplete for CharactorPart.SmallLegRight.
    /// </summary>
    public void ChangeSamllLegRight(Sprite sp)
    {
        SmallLegRightDefault.gameObject.SetActive(false);

        SetSprite(SmallLegRight,sp);


    }

    public void ChangePiDai(Sprite sp)
    {
        PiDaiDefault.gameObject.SetActive(false);

        SetSprite(PiDai,sp);


    }





  
    public void ChangeCloth(Sprite sp)
    {
        // Unlike the leg and belt methods, the cloth setters hide no default.
        SetSprite(Cloth,sp);

    }

    public void ChangeClothleft(Sprite sp)
    {
        SetSprite(ClothLeft,sp);

    }

    public void ChangeClothRight(Sprite sp)
    {
        SetSprite(ClothRight, sp);

    }

    public void ChangeClothleftSmall(Sprite sp)
    {
        SetSprite(ClothLeftSmall,sp);

    }

    public void ChangeClothRightSmall(Sprite sp)
    {
        SetSprite(ClothRightSamll, sp);

    }


    public void ChangeHair(Texture2D texture)
    {

        SpriteMesh hairMesh = HairDefault.GetComponent<SpriteMesh>();
        // Swaps the texture on the hair SpriteMesh through the character instance's Armature, then
        // applies a fixed scale of 1.3 and a fixed offset.
        CharactorInstance.GetComponent<Armature>().ChangeSpriteMesh(hairMesh, texture, null, true);
        HairDefault.localScale = Vector3.one *1.3f;
        HairDefault.localPosition = new Vector3(2.27f, -0.023f, 0f);


    }

    public void ShowFlower(Sprite sp)
    {
        // Stays visible until ResetAll hides it again.
        flower.gameObject.SetActive(true);

        flower.GetComponent<SpriteRenderer>().sprite = sp;
    }
    public  void lv3fixAnimBug()
    {

        // Swaps whole local positions rather than z alone; a second call restores all three
        // transforms.
        Vector3 temp = bFootTrans.localPosition;
        bFootTrans.localPosition = bFoot;
        bFoot = temp;

        temp = ShoesSlotImgLeftDefault.localPosition;
        ShoesSlotImgLeftDefault.localPosition = bShoes;
        bShoes = temp;

        temp = ShoesSlotImgLeft.localPosition;
        ShoesSlotImgLeft.localPosition = bDiyShoes;
        bDiyShoes = temp;
    }
    public void LoadShoesComplete(CharactorPart part, Sprite sprite)
	{
		// Parts with no case here fall to default and are ignored. The first cases call through
		// Instance and the later ones call this object, which is the same object when this
		// component is the singleton.
		switch (part)
		{

			case CharactorPart.Shoes:
				Instance.ChangeShoes(sprite);
				break;
			case CharactorPart.ArmLeft:
				Instance.ChangeArmleft(sprite);
				break;
			case CharactorPart.ArmRight:
				Instance.ChangeArmRight(sprite);
				break;
			case CharactorPart.Tshirt:
				Instance.ChangeTshirt(sprite);
				break;
			case CharactorPart.ShortL:
				Instance.ChangeShortL(sprite);
				break;
			case CharactorPart.ShortR:
				Instance.ChangeShortR(sprite);
				break;
			case CharactorPart.Short:
				Instance.ChangeShort(sprite);
				break;
            case CharactorPart.SmallLegLeft:
                    Instance.ChangeSmallLegLeft(sprite);
                    break;
            case CharactorPart.SmallLegRight:
                    Instance.ChangeSamllLegRight(sprite);
                    break;
            case CharactorPart.PiDai:
                    Instance.ChangePiDai(sprite);
                    break;
			case CharactorPart.Cloth:

					ChangeCloth(sprite);
					break;
				case CharactorPart.ClothLeft:

					ChangeClothleft(sprite);
					break;
				case CharactorPart.ClothRight:
                    
                    ChangeClothRight(sprite);
					break;
				case CharactorPart.ClothLeftSmall:

					ChangeClothleftSmall(sprite);
					break;
				case CharactorPart.ClothRightSmall:
                    ChangeClothRightSmall(sprite);
					break;
				case CharactorPart.Glass:
                    ChangeGlass(sprite);
					break;
				case CharactorPart.Flower:
                    ShowFlower(sprite);
					break;
			   
			default:
				break;
		}
	}




	/// <summary>
	/// Only the sign of x changes: with x = 0.8, facing right gives -0.8; with x = -0.8, facing
	/// left gives 0.8. y and z are returned unchanged.
	/// </summary>
	public override Vector3 getScale(Vector3 current, bool faceRight)
    {
        if (faceRight)
        {
            current.x = -Mathf.Abs(current.x);
        }
        else
        {
            current.x =  Mathf.Abs(current.x);
        }
        return current;
    }

    /// <summary>
    /// Fixed positions, one for the seated pose and one for every other pose.
    /// </summary>
    protected override Vector3 getPos(bool isSeat)
    {
        if (isSeat)
        {
            return new Vector3(-3.99f, 14.66f, 0f);
        }
        else
        {
            return new Vector3(-2.68f, 15.25f, 0f);
        }
    }

	/// <summary>
	/// Picks a child of TextRoot by name, where a leading "-" marks the reversed variant; a missing
	/// child gives null.
	/// </summary>
	protected override Transform GetTextRoot(bool isright , bool isRevers)
	{
		if (isright)
		{
			if(isRevers)
			{
				return TextRoot.Find("-right");
			}
			else
			{
				return TextRoot.Find("right");

			}
		}
		else
		{
			if(isRevers)
			{
				return TextRoot.Find("-left");

			}
			else
			{
				return TextRoot.Find("left");
			}
		}

	}
}
