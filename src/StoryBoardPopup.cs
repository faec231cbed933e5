/*
 * Shows a timed story panel with a background, caption text and music. The static ShowStoyBoard
 * opens the popup and fills its fields, and Start then passes the background path to the first
 * preload entry. When shown, it plays the music, optionally swaps to a second caption after
 * changeTime, and closes itself after soundTime. Closing early cancels the pending timed close.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class StoryBoardPopup : BasePopUp
{
    public RawImage bg;
    public Text txtInfo;
    [HideInInspector]
    public string bgUrl;
    [HideInInspector]
    public string txtInfoUrl;
    [HideInInspector]
    public string txtInfoUrl2;
    [HideInInspector]
    public string sound;
    [HideInInspector]
    public float soundTime;
    float changeTime;
    /// <summary>
    /// The fields read here must already be set. ShowStoyBoard sets them right after Show returns,
    /// before Unity runs this Start. The background is loaded by overwriting the path of the first
    /// PreLoadResourcesManager entry.
    /// </summary>
    protected override IEnumerator Start()
    {
        PreLoadResourcesManager.Instance.preLoadResources[0].path = bgUrl;
        txtInfo.text = txtInfoUrl;
        return base.Start();
    }
    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnShow()
    {
        base.OnShow();
        AudioManager.Instance.PlayMusic(sound);

        // With the default changeTime of 0 no second caption is shown, even if txtInfoUrl2 is set.
        if (changeTime > 0)
        {
            StartCoroutine(ChangeTxt2());
        }
        // The popup closes after soundTime seconds, which is meant to cover the music.
        Invoke("Close", soundTime);

    }

    IEnumerator ChangeTxt2()
    {
        yield return new WaitForSeconds(changeTime);
        txtInfo.text = txtInfoUrl2;

    }

    /// <summary>
    /// Fields are assigned on the returned component immediately, so they are in place when the
    /// popup's Start coroutine runs.
    /// </summary>
    public static StoryBoardPopup ShowStoyBoard(string bgurl, string txtInfoUrl, string sounds, float soundTime, string txtInfoUrl2 = null, float changeTime = 0f)
    {
        var go = BasePopUp.Show<StoryBoardPopup>("StoryBoardPopup");
        go.bgUrl = bgurl;
        go.txtInfoUrl = txtInfoUrl;
        go.sound = sounds;
        go.soundTime = soundTime;
        go.txtInfoUrl2 = txtInfoUrl2;
        go.changeTime = changeTime;
        return go;
    }

    public override void Close()
    {
        // Cancels the pending timed close so an early manual close does not trigger Close a second
        // time.
        CancelInvoke("Close");
        base.Close();

        // Stops only the track this popup started, by its path.
        AudioManager.Instance.StopMusicByPath(sound);
    }

}
