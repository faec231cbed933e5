/*
 * Shows a choose-one-of-three boxes reward popup. Showing it starts the Animator, and
 * OnAnimComplete makes the boxes clickable. Clicking a box locks all three, swaps in its opened
 * sprite and picks a random entry from datas. That entry's id is saved through UnlockManager, and
 * its image is loaded into the reward graphic. After the reward animation it runs callBack, or
 * loads the map page when none is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class PresentPopupController : BasePopUp
{
    public CompleteCallBack callBack;
    [System.Serializable]
    public class Data
    {
        public string lv;
        public string id;
        public string img;
    }

    [Space]
    //背景
    public Image bg;
    public Image title;
    public Image box1;
    public Image box2;
    public Image box3;
    public Image reward;
    public ParticleSystem paticle;

    [Header("数据")]
    public TextAsset csv;
    public Data[] datas;
    protected override void OnStart()
    {
        base.OnStart();


    }

    protected override void OnShow()
    {
        base.OnShow();
        GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Until this runs the boxes keep whatever interactable state the prefab gives them.
    /// </summary>
    public void OnAnimComplete()
    {
        box1.GetComponent<Button>().interactable = true;
        box2.GetComponent<Button>().interactable = true;
        box3.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// All three boxes are locked first so only one pick is possible. The opened sprite path is the
    /// clicked image's name plus "_1". The reward is chosen uniformly by Random.Range with an
    /// exclusive upper bound, so any index from 0 to Length minus 1 can come up, and an empty datas
    /// array would throw.
    /// </summary>
    public void OnClickBox(Image img)
    {

        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        box1.GetComponent<Button>().interactable = false;
        box2.GetComponent<Button>().interactable = false;
        box3.GetComponent<Button>().interactable = false;

        StartCoroutine(LoadSpriteAndReplace("comm/box/" + img.name.ToString() + "_1" + ".png", img));

        //展示哪个箱子的奖励

        reward.rectTransform.anchoredPosition = img.rectTransform.anchoredPosition;


        //从随机得到的奖励Id中随机一个

        Data rid = datas[Random.Range(0, datas.Length)];

        string imgUrl = "rewards/" + rid.img + ".png";

        StartCoroutine(LoadSpriteAndReplace(imgUrl, reward, (Texture2D obj) =>
        {
            reward.SetNativeSize();


            StartCoroutine(ShowRewardAnim());
        }));

        // The reward is saved immediately, before its sprite has loaded or its animation has
        // played.
        UnlockManager.instance.SaveById(rid.id);

    }

    IEnumerator ShowRewardAnim()
    {

        AudioManager.Instance.PlaySoundEffect("UI/magic");

        reward.color = Color.white;
        reward.transform.localScale = Vector3.zero;
        reward.transform.DOScale(1, 1f);
        reward.rectTransform.DOAnchorPos(new Vector2(0, 70), 1f).SetEase(Ease.OutSine);
        // The reward rises to y 70 over 1 second, then drops to y -80 after a 1.2 second delay.
        // The coroutine waits for that drop, about 2.2 seconds in all.
        yield return reward.rectTransform.DOAnchorPos(new Vector2(0, -80), 1f).SetDelay(1.2f).SetEase(Ease.InSine).WaitForCompletion();

        //消失其它的箱子
        box1.DOFade(0, 0.3f);
        box2.DOFade(0, 0.3f);
        box3.DOFade(0, 0.3f);
        paticle.transform.position = reward.transform.position;
        paticle.Play();
        // The pulse loops forever, so it keeps running until the popup goes away.
        reward.transform.DOScale(1.5f, 0.75f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(3f);
        //先转到地图
        if (callBack != null)
        {
            callBack();
        }
        else
        {
            Loading.Create("MapPage");
        }

    }

    public delegate void CompleteCallBack();
}
