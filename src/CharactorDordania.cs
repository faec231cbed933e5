/*
 * A dress-up character that changes clothing, shoes, hair and accessories by switching child
 * Transforms on and off and giving them sprites or textures. Awake makes this object the static
 * Instance, keeps it across scene loads and starts a texture load; Start then loads three jeans
 * textures whose callbacks re-skin the default short pieces through the Armature of
 * CharactorInstance. LoadShoesComplete sends a loaded sprite to the Change method for its part.
 * IsSkirtShow is the shared state between the short, skirt and T-shirt methods: the skirt methods
 * set it, and the paths that clear it also put back the default top or shorts.
 */
using UnityEngine;
using Bone2D;

/// <summary>
/// 凯莉
/// </summary>
public class CharactorDordania : CharactorData
{
    /// <summary>
    /// Set in Awake, so the last Dordania to wake is the one Instance points at; callers reach the
    /// character through it.
    /// </summary>
    public static CharactorDordania Instance;

    //默认赤脚
    [SerializeField]
    public Transform FootDefaultL;
    [SerializeField]
    public Transform FootDefaultR;
    //脚
    [SerializeField]
    public Transform FootL;
    [SerializeField]
    public Transform FootR;

    [SerializeField]
    public Transform FootLSprite;
    [SerializeField]
    public Transform FootRSprite;

    [SerializeField]
    public Transform Lv2ShoesL;

    [SerializeField]
    public Transform Lv2ShoesR;

    [SerializeField]
    public Transform Hair1;
    [SerializeField]
    public Transform Hair2;
    [SerializeField]
    public Transform Hair3;
    [SerializeField]
    public Transform Hair4;
    [SerializeField]
    public Transform NewHair;

    //上衣
    [SerializeField]
    public Transform LV2Thirt;

    [SerializeField]
    public Transform LV3Tshirt;

    //短裙
    [SerializeField]
    public Transform SkirtSpriteMesh;

    /// <summary>
    /// True while the skirt mesh stands in for the short pieces; ChangeSkirt sets it, and
    /// ChangeShort, ChangeSoloShortSkirt, ChangeLv3Tshirt and ResetShort clear it.
    /// </summary>
    [SerializeField]
    public bool IsSkirtShow = false;

    /// <summary>
    /// texture1, texture2 and texture3 hold the last textures given to ChangeShortL, ChangeShort
    /// and ChangeShortR, in that order.
    /// </summary>
    public Texture2D texture1;
    public Texture2D texture2;
    public Texture2D texture3;

    private void Awake()
    {
        // Instance is assigned before the load starts because the callback is bound as
        // Instance.LoadMaterialTextureComplete; if an older Dordania were still in Instance, the
        // texture would go to that object.
        Instance = this;
        // DontDestroyOnLoad keeps this GameObject through scene changes, so Instance stays usable
        // afterwards.
        DontDestroyOnLoad(this);
        StartCoroutine(LoadTexture("comm/ctw014_dordania_2_tex.png", Instance.LoadMaterialTextureComplete));
    }

    private void Start()
    {
        // "jeans_hip_0" + 1 concatenates to "jeans_hip_01"; the three loads put the level-one
        // jeans on the hip, left and right short pieces. Start runs after Awake, so Instance is
        // already set here.
        StartCoroutine(LoadTexture("Level1/Short/jeans_hip_0" + 1 + ".png", Instance.ChangeShort));
        StartCoroutine(LoadTexture("Level1/Short/jeans_l_0" + 1 + ".png", Instance.ChangeShortL));
        StartCoroutine(LoadTexture("Level1/Short/jeans_r_0" + 1 + ".png", Instance.ChangeShortR));
    }

    public void ResetAllDecoration()
    {
        // The part resets run first, and then the sprites are cleared and the default hair and
        // ears are shown again. ArmLeft and ArmRight are only hidden, not given a default.
        ResetMask();
        ResetShoes();
        ResetTshirt();
        ResetShort();
        ResethandWear();
        // A null sprite leaves the renderer active but drawing nothing, while the default ear
        // objects are switched back on below.
        Neck.GetComponent<SpriteRenderer>().sprite = null;
        Hair1.gameObject.SetActive(true);
        Hair2.gameObject.SetActive(true);
        Hair3.gameObject.SetActive(true);
        Hair4.gameObject.SetActive(true);
        NewHair.gameObject.SetActive(false);
        EarR.GetComponent<SpriteRenderer>().sprite = null;
        EarLDefault.gameObject.SetActive(true);
        EarL.GetComponent<SpriteRenderer>().sprite = null;
        EarRDefault.gameObject.SetActive(true);
        LV3Tshirt.GetComponent<SpriteRenderer>().sprite = null;
        LV2Thirt.GetComponent<SpriteRenderer>().sprite = null;
        ArmLeft.gameObject.SetActive(false);
        ArmRight.gameObject.SetActive(false);
    }

    public override GameObject GetChractor(Transform parent)
    {
        // The glasses are switched off on this character before the base method gets the parent.
        Glass.gameObject.SetActive(false);
        return base.GetChractor(parent);
    }

    /// <summary>
    /// The worn short pieces and the skirt are hidden, skirt mode ends and the default short pieces
    /// show again.
    /// </summary>
    public override void ResetShort()
    {
        // All six short objects are set whatever the current state, so calling this twice gives
        // the same result.
        ShortR.gameObject.SetActive(false);
        ShortL.gameObject.SetActive(false);
        Short.gameObject.SetActive(false);
        SkirtSpriteMesh.gameObject.SetActive(false);
        IsSkirtShow = false;
        ShortLDefault.gameObject.SetActive(true);
        ShortRDefault.gameObject.SetActive(true);
        ShortDefault.gameObject.SetActive(true);
    }

    public void ChangeLv2Shoes(Sprite sprite)
    {
        // Both foot sprite objects get the same sprite, so the left and right shoe share one
        // image. Bare feet and both sets of shoe slot images are hidden. Lv2ShoesL and Lv2ShoesR
        // are left as they are; only ResetShoes switches them off.
        FootDefaultL.gameObject.SetActive(false);
        FootDefaultR.gameObject.SetActive(false);
        ShoesSlotImgLeft.gameObject.SetActive(false);
        ShoesSlotImgRight.gameObject.SetActive(false);
        ShoesSlotImgLeftDefault.gameObject.SetActive(false);
        ShoesSlotImgRightDefault.gameObject.SetActive(false);
        FootL.gameObject.SetActive(true);
        FootR.gameObject.SetActive(true);
        FootLSprite.gameObject.SetActive(true);
        FootRSprite.gameObject.SetActive(true);
        FootLSprite.GetComponent<SpriteRenderer>().sprite = sprite;
        FootRSprite.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void HideShoes()
    {
        // HideShoes and ShowShoes differ only in the default shoe slot images. Here they stay off,
        // so only the bare feet show.
        FootDefaultL.gameObject.SetActive(true);
        FootDefaultR.gameObject.SetActive(true);
        ShoesSlotImgLeft.gameObject.SetActive(false);
        ShoesSlotImgRight.gameObject.SetActive(false);
        ShoesSlotImgLeftDefault.gameObject.SetActive(false);
        ShoesSlotImgRightDefault.gameObject.SetActive(false);
        FootL.gameObject.SetActive(false);
        FootR.gameObject.SetActive(false);
        FootLSprite.gameObject.SetActive(false);
        FootRSprite.gameObject.SetActive(false);
    }

    public void ShowShoes ()
    {
        // Same as ResetShoes except that Lv2ShoesL and Lv2ShoesR are left as they are.
        FootDefaultL.gameObject.SetActive(true);
        FootDefaultR.gameObject.SetActive(true);
        ShoesSlotImgLeft.gameObject.SetActive(false);
        ShoesSlotImgRight.gameObject.SetActive(false);
        ShoesSlotImgLeftDefault.gameObject.SetActive(true);
        ShoesSlotImgRightDefault.gameObject.SetActive(true);
        FootL.gameObject.SetActive(false);
        FootR.gameObject.SetActive(false);
        FootLSprite.gameObject.SetActive(false);
        FootRSprite.gameObject.SetActive(false);
    }

    public override void ChangeShoes(Sprite sprite)
    {
        // The default slot images and the FootL/FootR pieces are switched off over the bare feet
        // before the base method applies the sprite. FootLSprite and FootRSprite are not changed
        // here.
        FootDefaultL.gameObject.SetActive(true);
        FootDefaultR.gameObject.SetActive(true);
        ShoesSlotImgLeft.gameObject.SetActive(false);
        ShoesSlotImgRight.gameObject.SetActive(false);
        ShoesSlotImgLeftDefault.gameObject.SetActive(false);
        ShoesSlotImgRightDefault.gameObject.SetActive(false);
        FootL.gameObject.SetActive(false);
        FootR.gameObject.SetActive(false);
        base.ChangeShoes(sprite);
    }

    //最基础的T恤
    public void ChangeLv2Tshirt(Sprite sprite)
    {
        // The other three top layers are hidden so that only LV2Thirt draws. IsSkirtShow is not
        // checked here, so a skirt that is shown stays shown.
        Tshirt.gameObject.SetActive(false);
        TshirtDefault.gameObject.SetActive(false);
        LV3Tshirt.gameObject.SetActive(false);
        LV2Thirt.gameObject.SetActive(true);
        LV2Thirt.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public override void ResetShoes()
    {
        // Returns the feet to bare feet with the default slot images and hides every other shoe
        // object, including the Lv2 pair.
        FootDefaultL.gameObject.SetActive(true);
        FootDefaultR.gameObject.SetActive(true);
        ShoesSlotImgLeftDefault.gameObject.SetActive(true);
        ShoesSlotImgRightDefault.gameObject.SetActive(true);
        ShoesSlotImgLeft.gameObject.SetActive(false);
        ShoesSlotImgRight.gameObject.SetActive(false);
        FootL.gameObject.SetActive(false);
        FootR.gameObject.SetActive(false);
        FootLSprite.gameObject.SetActive(false);
        FootRSprite.gameObject.SetActive(false);
        Lv2ShoesL.gameObject.SetActive(false);
        Lv2ShoesR.gameObject.SetActive(false);
    }

    public void ChangeHair(Sprite sprite)
    {
        // The four default hair pieces are swapped for the single NewHair object. ResetHair undoes
        // this but leaves NewHair's sprite in place.
        Hair1.gameObject.SetActive(false);
        Hair2.gameObject.SetActive(false);
        Hair3.gameObject.SetActive(false);
        Hair4.gameObject.SetActive(false);
        NewHair.gameObject.SetActive(true);
        NewHair.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void ResetHair()
    {
        Hair1.gameObject.SetActive(true);
        Hair2.gameObject.SetActive(true);
        Hair3.gameObject.SetActive(true);
        Hair4.gameObject.SetActive(true);
        NewHair.gameObject.SetActive(false);
    }

    public override void ChangeShort(Sprite sprite)
    {
        // The base method runs first; then the skirt and the left default short are hidden. If the
        // skirt was on, the top also goes back to TshirtDefault. For example, after ChangeSkirt
        // and then ChangeShort(s), the flag is true, so it becomes false, Tshirt, LV2Thirt and
        // LV3Tshirt go off and TshirtDefault comes on.
        base.ChangeShort(sprite);
        SkirtSpriteMesh.gameObject.SetActive(false);
        ShortLDefault.gameObject.SetActive(false);
        if (IsSkirtShow)
        {
            IsSkirtShow = false;
            Tshirt.gameObject.SetActive(false);
            TshirtDefault.gameObject.SetActive(true);
            LV2Thirt.gameObject.SetActive(false);
            LV3Tshirt.gameObject.SetActive(false);
        }
    }

    public override void ChangeTshirt(Sprite sprite)
    {
        // LV3Tshirt is hidden before the base method runs; LV2Thirt is not changed here.
        LV3Tshirt.gameObject.SetActive(false);
        base.ChangeTshirt(sprite);
    }

    /// <summary>
    /// 改短裙
    /// </summary>
    public void ChangeSkirt(Texture2D texture)
    {
        // The flag is set first. The skirt mesh is re-skinned through Armature.ChangeSpriteMesh on
        // the spawned CharactorInstance, and then all six short pieces are hidden.
        IsSkirtShow = true;
        SkirtSpriteMesh.gameObject.SetActive(true);
        CharactorInstance.GetComponent<Armature>().ChangeSpriteMesh(SkirtSpriteMesh.GetComponent<SpriteMesh>(), texture, null);
        ShortL.gameObject.SetActive(false);
        ShortLDefault.gameObject.SetActive(false);
        ShortR.gameObject.SetActive(false);
        ShortRDefault.gameObject.SetActive(false);
        ShortDefault.gameObject.SetActive(false);
        Short.gameObject.SetActive(false);
    }

    public override void ChangeShortL(Sprite sprite)
    {
        // Forwards straight to the base method, which gives no behaviour of its own for this
        // character.
        base.ChangeShortL(sprite);
    }

    public void ChangeShortL(Texture2D texture)
    {
        // The left default short is re-skinned as a SpriteFrame with ChangeSpriteFrame, like the
        // right one. The hip piece is a SpriteMesh and uses ChangeSpriteMesh.
        texture1 = texture;
        ShortLDefault.gameObject.SetActive(true);
        CharactorInstance.GetComponent<Armature>().ChangeSpriteFrame(ShortLDefault.GetComponent<SpriteFrame>(), texture, null);
    }

    public void ChangeShort(Texture2D texture)
    {
        // The skirt is hidden so the re-skinned hip piece is not covered. IsSkirtShow is not
        // changed.
        texture2 = texture;
        ShortDefault.gameObject.SetActive(true);
        SkirtSpriteMesh.gameObject.SetActive(false);
        CharactorInstance.GetComponent<Armature>().ChangeSpriteMesh(ShortDefault.GetComponent<SpriteMesh>(), texture, null);
    }

    public void ChangeShortR(Texture2D texture)
    {
        texture3 = texture;
        ShortRDefault.gameObject.SetActive(true);
        CharactorInstance.GetComponent<Armature>().ChangeSpriteFrame(ShortRDefault.GetComponent<SpriteFrame>(), texture, null);
    }

    public void ChangeShortSkirt(Texture2D texture)
    {
        // Same as ChangeSkirt except that IsSkirtShow is not changed.
        SkirtSpriteMesh.gameObject.SetActive(true);
        CharactorInstance.GetComponent<Armature>().ChangeSpriteMesh(SkirtSpriteMesh.GetComponent<SpriteMesh>(), texture, null);
        ShortL.gameObject.SetActive(false);
        ShortLDefault.gameObject.SetActive(false);
        ShortR.gameObject.SetActive(false);
        ShortRDefault.gameObject.SetActive(false);
        ShortDefault.gameObject.SetActive(false);
        Short.gameObject.SetActive(false);
    }

    public void ChangeSoloShortSkirt(Texture2D texture)
    {
        // Shows the skirt like ChangeSkirt, but a set flag is then cleared and the default top is
        // restored. After this call IsSkirtShow is false even though the skirt is showing.
        SkirtSpriteMesh.gameObject.SetActive(true);
        CharactorInstance.GetComponent<Armature>().ChangeSpriteMesh(SkirtSpriteMesh.GetComponent<SpriteMesh>(), texture, null);
        ShortL.gameObject.SetActive(false);
        ShortLDefault.gameObject.SetActive(false);
        ShortR.gameObject.SetActive(false);
        ShortRDefault.gameObject.SetActive(false);
        ShortDefault.gameObject.SetActive(false);
        Short.gameObject.SetActive(false);
        if (IsSkirtShow)
        {
            IsSkirtShow = false;
            Tshirt.gameObject.SetActive(false);
            TshirtDefault.gameObject.SetActive(true);
            LV2Thirt.gameObject.SetActive(false);
            LV3Tshirt.gameObject.SetActive(false);
        }
    }

    public void ChangeLv3Tshirt(Sprite sprite)
    {
        // In skirt mode the skirt comes off and the three default short pieces come back before
        // the level-three top is put on. For example, after ChangeSkirt, ChangeLv3Tshirt(s) shows
        // the default shorts, clears the flag and shows only LV3Tshirt with s.
        if (IsSkirtShow)
        {
            SkirtSpriteMesh.gameObject.SetActive(false);
            ShortL.gameObject.SetActive(false);
            ShortLDefault.gameObject.SetActive(true);
            ShortR.gameObject.SetActive(false);
            ShortRDefault.gameObject.SetActive(true);
            ShortDefault.gameObject.SetActive(true);
            Short.gameObject.SetActive(false);
            IsSkirtShow = false;
        }
        Tshirt.gameObject.SetActive(false);
        TshirtDefault.gameObject.SetActive(false);
        LV2Thirt.gameObject.SetActive(false);
        LV3Tshirt.gameObject.SetActive(true);
        LV3Tshirt.GetComponent<SpriteRenderer>().sprite = sprite;
    }
    public void ChangeArmL(Sprite sprite)
    {
        // The SetSprite helper gives ArmLeft the sprite.
        SetSprite(ArmLeft, sprite);
    }

    public void ChangeArmR(Sprite sprite)
    {
        SetSprite(ArmRight, sprite);
    }

    public void ChangeMask(Sprite sprite)
    {
        SetSprite(Mask, sprite);
    }

    public void LoadShoesComplete(CharactorData.CharactorPart part, Sprite sprite)
    {
        // Each case calls the method on Instance, not on this object, so the last Dordania to wake
        // gets the change. A part that is not listed changes nothing.
        switch (part)
        {
            case CharactorData.CharactorPart.Shoes:
                Instance.ChangeShoes(sprite);
                break;
            case CharactorData.CharactorPart.Tshirt:
                Instance.ChangeTshirt(sprite);
                break;
            case CharactorData.CharactorPart.ShortL:
                Instance.ChangeShortL(sprite);
                break;
            case CharactorData.CharactorPart.ShortR:
                Instance.ChangeShortR(sprite);
                break;
            case CharactorData.CharactorPart.Short:
                // The ShortL, ShortR and Short cases pass a Sprite, so they reach the Sprite
                // overloads and not the Texture2D loaders.
                Instance.ChangeShort(sprite);
                break;
            case CharactorData.CharactorPart.HandWear:
                Instance.ChangeHandWear(sprite);
                break;
            case CharactorData.CharactorPart.Hair:
                Instance.ChangeHair(sprite);
                break;
            case CharactorData.CharactorPart.Lv2Tshirt:
                Instance.ChangeLv2Tshirt(sprite);
                break;
            case CharactorData.CharactorPart.Lv3Tshirt:
                Instance.ChangeLv3Tshirt(sprite);
                break;
            case CharactorData.CharactorPart.Ear:
                Instance.ChangeEar(sprite);
                break;
            case CharactorData.CharactorPart.Neck:
                Instance.ChangeNeck(sprite);
                break;
            case CharactorData.CharactorPart.Lv2Shoes:
                Instance.ChangeLv2Shoes(sprite);
                break;
            case CharactorData.CharactorPart.Glass:
                Instance.ChangeGlass(sprite);
                break;
            case CharactorData.CharactorPart.Mask:
                Instance.ChangeMask(sprite);
                break;
            case CharactorData.CharactorPart.ArmLeft:
                Instance.ChangeArmL(sprite);
                break;
            case CharactorData.CharactorPart.ArmRight:
                Instance.ChangeArmR(sprite);
                break;
        }
    }

    public override void SaveChractor(GameObject charactor = null)
    {
        // The mask and hand wear are removed before the base method saves, and the breathing
        // animation is played after it.
        ResetMask();
        ResethandWear();
        base.SaveChractor(charactor);
        PlayAnimation("dordania_breath");
    }

    public override Vector3 getScale(Vector3 current, bool faceRight)
    {
        // Only the sign of x changes and its size is kept. For example, x = -1.2 with faceRight
        // true gives 1.2, and x = 1.2 with faceRight false gives -1.2.
        if (faceRight)
        {
            current.x = Mathf.Abs(current.x);
        }
        else
        {
            current.x = -Mathf.Abs(current.x);
        }
        return current;
    }

    protected override Vector3 getPos(bool isSeat)
    {
        // Fixed positions for this character, with one value for seated and one for standing.
        if (isSeat)
        {
            return new Vector3(4.15f, 7.78f, 0);
        }
        else
        {
            return new Vector3(-2.68f, 16.77f, 0);
        }
    }

    protected override Transform GetTextRoot(bool isright, bool isRevers)
    {
        // isright picks the side and isRevers picks the child whose name starts with "-". For
        // example, (true, true) gives "-right". Transform.Find returns null when that child does
        // not exist.
        if (isright)
        {
            if (isRevers)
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
            if (isRevers)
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
