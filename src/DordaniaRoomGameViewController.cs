/*
 * Dresses the Dordania character in a room scene. ShowDordania runs the scripted entrance: it
 * resets decorations, applies default bottoms, walks the character in, plays a spoken line with
 * captions, then reveals the dressing UI. Each OnChange method plays a particle burst at a fixed
 * position for its part and starts a load coroutine whose result goes to a CharactorDordania
 * setter. Either the loaded texture goes straight to that setter, or the sprite goes through a
 * part-based dispatch callback. Resource paths are prefix + index + ".png", so shoes index 3
 * becomes "Level1/Shoes/slipper_03.png".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class DordaniaRoomGameViewController : BaseView
{
    const string PNG = ".png";
    const string JPG = ".jpg";
    //资源位置
    const string SHOES_PATH = "Level1/Shoes/slipper_0";
    /// <summary>
    /// Each prefix ends in "_0", so index 5 gives "pajamas_05.png", while index 10 or more gives
    /// three digits, such as "pajamas_010.png".
    /// </summary>
    const string Tshirt_PATH = "Level1/Tshirt/pajamas_0";
    const string ShortL_PATH = "Level1/Short/jeans_l_0";
    const string ShortR_PATH = "Level1/Short/jeans_r_0";
    const string Short_PATH = "Level1/Short/jeans_hip_0";
    const string HandWear_PATH = "Level1/Fadai/Hairband_0";
    const string Mask_PATH = "Level1/Mask/mask_0";

    /// <summary>
    /// Passed to GetChractor and tweened to local x = 0 during the two-second entrance walk.
    /// </summary>
    public Transform charactor;

    /// <summary>
    /// Set by ShowDordania from GetChractor; its Animator plays the walk clip.
    /// </summary>
    public GameObject dordania;

    /// <summary>
    /// Coroutine that runs the entrance and only shows the UI once the scripted intro has finished.
    /// </summary>
    public IEnumerator ShowDordania()
    {
        CharactorDordania.Instance.ResetAllDecoration();

        // Started after ResetAllDecoration so the index-1 bottoms (hip, left and right textures)
        // are applied to the reset character rather than cleared by it.
        StartCoroutine(LoadTexture(Short_PATH + 1 + PNG, CharactorDordania.Instance.ChangeShort));
        StartCoroutine(LoadTexture(ShortL_PATH + 1 + PNG, CharactorDordania.Instance.ChangeShortL));
        StartCoroutine(LoadTexture(ShortR_PATH + 1 + PNG, CharactorDordania.Instance.ChangeShortR));

        // Shown here and removed only after the fixed wait below, so it brackets the whole
        // entrance.
        BlockLayer.Show("BlockLayer3");
        CharactorDordania.Instance.SetLayerOder(true);
        dordania = CharactorDordania.Instance.GetChractor(charactor);
        dordania.GetComponent<Animator>().Play("dordania_walk");
        charactor.DOLocalMoveX(0, 2).SetEase(Ease.Linear).OnComplete(()=>
        {
            AudioManager.Instance.PlaySoundEffect("Dordania/lv.1/1 - I better get everything ready before my friends come over");
            CharactorDordania.Instance.PlayAnimation("lv1_1");
            CharactorDordania.Instance.ShowText(new string[] { "I better get \neverything ready \nbefore my friends ", "come over." }, new float[] { 3, 1 });
        });

        // Six seconds covers the 2 s walk plus the 3 s and 1 s captions; changing the tween
        // duration or caption times needs this wait changed to match, or the UI appears
        // mid-speech.
        yield return new WaitForSeconds(6f);
        CharactorDordania.Instance.SetLayerOder(false);
        BlockLayer.Remove();

        DordaniaRoomPageManager.Instance.uiController.ShowUI();

    }

    /// <summary>
    /// Pads to two digits: 7 gives "07", 12 gives "12".
    /// </summary>
    private string getIndex(int index)
    {
        if (index < 10)
        {
            return "0" + index;
        }
        else
        {
            return index + string.Empty;
        }
    }
    /// <summary>
    /// 选取第index个鞋子
    /// </summary>
    /// <param name="index"></param>
    public void OnChangeShoes(int index)
    {
        // Each part passes its own fixed position to PlayParticle; hand wear and mask share (0.06,
        // 3.28).
        DordaniaRoomPageManager.Instance.PlayParticle(new Vector3(0.06f, -3.34f, 0));
        StartCoroutine(LoadSprite(CharactorData.CharactorPart.Shoes, SHOES_PATH + index + PNG, LoadShoesComplete));
    }

    /// <summary>
    /// 选取第index个Tshirt
    /// </summary>
    /// <param name="index"></param>
    public void OnChangeTshirt(int index)
    {
        DordaniaRoomPageManager.Instance.PlayParticle(new Vector3( 0.15f, 1.2f,0));
        // Routed through LoadShoesComplete, which picks the setter by the part argument, so the
        // shared callback serves T-shirts as well as shoes.
        StartCoroutine(LoadSprite(CharactorData.CharactorPart.Tshirt, Tshirt_PATH + index + PNG, LoadShoesComplete));
    }

    /// <summary>
    /// 选取第index个下装
    /// </summary>
    /// <param name="index"></param>
    public void OnChangeShort(int index)
    {
        DordaniaRoomPageManager.Instance.PlayParticle(new Vector3(0.06f, -0.58f, 0));
        // Bottoms are three textures (left, right, hip) loaded with the same index and handed
        // straight to CharactorDordania setters instead of through LoadShoesComplete.
        StartCoroutine(LoadTexture(ShortL_PATH + index + PNG, CharactorDordania.Instance.ChangeShortL));
        StartCoroutine(LoadTexture(ShortR_PATH + index + PNG, CharactorDordania.Instance.ChangeShortR));
        StartCoroutine(LoadTexture(Short_PATH + index + PNG, CharactorDordania.Instance.ChangeShort));
    }

    /// <summary>
    /// 选取第index个手饰
    /// </summary>
    /// <param name="index"></param>
    public void OnChangeHandWear(int index)
    {
        DordaniaRoomPageManager.Instance.PlayParticle(new Vector3(0.06f, 3.28f, 0));
        StartCoroutine(LoadSprite(CharactorData.CharactorPart.HandWear, HandWear_PATH + index + PNG, LoadShoesComplete));
    }

    /// <summary>
    /// 选取第index个口罩
    /// </summary>
    /// <param name="index"></param>
    public void OnChangeMask(int index)
    {
        DordaniaRoomPageManager.Instance.PlayParticle(new Vector3(0.06f, 3.28f, 0));
        // This callback is on CharactorDordania, whereas the other parts use this class's
        // LoadShoesComplete.
        StartCoroutine(LoadSprite(CharactorData.CharactorPart.Mask, Mask_PATH + index + PNG, CharactorDordania.Instance.LoadShoesComplete));
        
    }

    /// <summary>
    /// Dispatch callback for sprite loads: the switch maps the part to the matching
    /// CharactorDordania setter, and a part with no case, such as Mask, falls through with no
    /// effect.
    /// </summary>
    public void LoadShoesComplete(CharactorData.CharactorPart part, Sprite sprite)
    {
        switch (part)
        {
            case CharactorData.CharactorPart.Shoes:
                CharactorDordania.Instance.ChangeShoes(sprite);
                break;
            case CharactorData.CharactorPart.Tshirt:
                CharactorDordania.Instance.ChangeTshirt(sprite);
                break;
            case CharactorData.CharactorPart.ShortL:
                CharactorDordania.Instance.ChangeShortL(sprite);
                break;
            case CharactorData.CharactorPart.ShortR:
                CharactorDordania.Instance.ChangeShortR(sprite);
                break;
            case CharactorData.CharactorPart.Short:
                CharactorDordania.Instance.ChangeShort(sprite);
                break;
            case CharactorData.CharactorPart.HandWear:
                CharactorDordania.Instance.ChangeHandWear(sprite);
                break;
        }
    }

}
