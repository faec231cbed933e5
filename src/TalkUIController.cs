/*
 * Shows one of two speech bubbles with a pop-in scale tween, its text and an optional sound, and
 * closes both on Hide. ShowLeft and ShowRight pass their bubble, text and opposite bubble to Show,
 * which stores onHide in m_onHide. Hide runs only the most recently stored callback, and only
 * once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Story dialogue: a left and a right speech bubble, each with a Text. Showing one pops it in,
/// sets its text and plays its voice; Hide closes both.
/// </summary>
public class TalkUIController : MonoBehaviour
{
    public GameObject leftBubble;
    public Text leftText;
    public GameObject rightBubble;
    public Text rightText;

    private Action m_onHide;

    public void ShowLeft(string content, string soundPath, Action onShow, Action onHide, bool hideOther)
    {
        Show(leftBubble, leftText, rightBubble, content, soundPath, onShow, onHide, hideOther);
    }

    public void ShowRight(string content, string soundPath, Action onShow, Action onHide, bool hideOther)
    {
        Show(rightBubble, rightText, leftBubble, content, soundPath, onShow, onHide, hideOther);
    }

    public void Hide()
    {
        leftBubble.SetActive(false);
        rightBubble.SetActive(false);
        // The field is cleared before the call, so a callback that shows the next line can store
        // its own onHide without it being wiped.
        var onHide = m_onHide;
        m_onHide = null;
        if (onHide != null)
        {
            onHide();
        }
    }

    private void Show(GameObject bubble, Text text, GameObject other, string content, string soundPath,
        Action onShow, Action onHide, bool hideOther)
    {
        if (hideOther)
        {
            other.SetActive(false);
        }
        // Overwrites any earlier pending onHide, which then never runs.
        m_onHide = onHide;
        text.text = content;
        bubble.SetActive(true);
        // Starting from zero scale makes the pop-in replay even when the bubble was already
        // showing.
        bubble.transform.localScale = Vector3.zero;
        bubble.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        if (!string.IsNullOrEmpty(soundPath))
        {
            AudioManager.Instance.PlaySoundEffect(soundPath);
        }
        if (onShow != null)
        {
            onShow();
        }
    }
}
