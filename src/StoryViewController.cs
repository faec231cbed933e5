/*
 * Plays a Spine story animation and shows a skip button. It calls the stored callback once, either
 * when skip is touched or after track 0's animation duration has passed. The remaining methods
 * take object arrays to play a sound or show a dialogue bubble for a set time.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryViewController : MonoBehaviour
{
    public SkeletonAnimation skeleton;
    public TalkUIController talkUIController;
    public Transform btnSkip;

    public string animationName;

    public delegate void StoryCompeletCallback();
    /// <summary>
    /// Cleared after it is invoked. Null means the story has already ended, which keeps both the
    /// skip listener and the timer from firing a second time.
    /// </summary>
    private StoryCompeletCallback m_callback;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartStory(StoryCompeletCallback callback = null)
    {
        m_callback = callback;

        // A skip froze the last story; this one plays.
        skeleton.timeScale = 1.0f;
        skeleton.AnimationName = animationName;
        skeleton.transform.localScale = Vector3.one;
        // Track 0's entry is read after AnimationName is set; if there is none, no timer starts
        // and only skip can end the story.
        var track = skeleton.state.GetCurrent(0);

        var touchScale = btnSkip.GetComponent<UITouchScale>();
        if (touchScale != null)
        {
            // Each StartStory call adds one more listener. Every listener reads the current
            // m_callback, and the first to run clears it, so the callback runs once.
            touchScale.onTouchClick.AddListener(() =>
            {
                if (m_callback != null)
                {
                    skeleton.timeScale = 0.0f;
                    m_callback.Invoke();
                    m_callback = null;
                    // Cancels the pending RunCallBack timer, and also any dialogue coroutine that
                    // is running.
                    StopAllCoroutines();
                }
            });
        }

        btnSkip.gameObject.SetActive(true);

        if (track != null)
        {
            // WaitForSeconds uses game time and ignores skeleton.timeScale; a 12-second animation
            // triggers the callback after 12 seconds.
            StartCoroutine(RunCallBack(track.Animation.Duration));
        }
    }

    IEnumerator RunCallBack(float time)
    {
        yield return new WaitForSeconds(time);

        if (m_callback != null)
        {
            m_callback.Invoke();
            m_callback = null;
        }
    }

    public void PlaySound(object[] param)
    {
        // param[0] is the sound name passed to AudioManager.
        AudioManager.Instance.PlaySoundEffect(param[0].ToString());
    }

    public void PlaySoundWithText(object[] param)
    {
        StartCoroutine(PlaySoundWithTextInCrontine(param));
    }

    //播放音效的时候同时显示对话框或者something
    IEnumerator PlaySoundWithTextInCrontine(object[] param)
    {
        // Layout: [1] and [0] go to ShowLeft or ShowRight as their first and second arguments, [2]
        // is "left" or "right", [3] must be a boxed bool and [4] a boxed float. Any other [2]
        // value shows nothing but still hides.
        talkUIController.gameObject.SetActive(true);
        if ("left".Equals(param[2].ToString()))
        {
            talkUIController.ShowLeft(param[1].ToString(), param[0].ToString(), null, null, (bool)param[3]);
        }
        else if ("right".Equals(param[2].ToString()))
        {
            talkUIController.ShowRight(param[1].ToString(), param[0].ToString(), null, null, (bool)param[3]);
        }
        // With a duration of 0 there is no wait, so Hide runs in the same frame.
        if ((float)param[4] != 0.0f)
            yield return new WaitForSeconds((float)param[4]);

        talkUIController.Hide();
    }
}
