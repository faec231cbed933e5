/*
 * Gives a logo a squash-and-stretch bounce with music and a hit sound when clicked, disabling the
 * component until the bounce ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Resting scale taken from the x axis in Start; the bounce ends at (m_sc, m_sc), so y is set
    /// equal to x.
    /// </summary>
    private float m_sc;
    void Start()
    {
        m_sc = this.transform.localScale.x;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        enabled = false;
        AudioManager.Instance.PlayMusic("Home/femalelogo0014");

        Sequence mySequence = DOTween.Sequence();
        // With m_sc = 1 the scale goes to (1.05, 0.95) in 0.15 s, (0.95, 1.05) in 0.2 s, then (1,
        // 1) in 0.15 s, for 0.5 s in total.
        mySequence.Append(transform.DOScale(new Vector3(m_sc+0.05f,m_sc-0.05f,1),0.15f));
        mySequence.Append(transform.DOScale(new Vector3(m_sc-0.05f,m_sc+0.05f,1),0.2f));
        mySequence.Append(transform.DOScale(new Vector3(m_sc,m_sc,1),0.15f));
        mySequence.Play();
        mySequence.OnComplete(()=>{
            enabled = true;
        });

        AudioManager.Instance.PlaySoundEffect("Home/logohit");
    }

}
