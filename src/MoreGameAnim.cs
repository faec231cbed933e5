/*
 * Gives this sprite a scale pulse and a button sound when a single-touch or mouse press lands on
 * its 2D collider and not on UI.
 */
using UnityEngine;
using DG.Tweening;
public class MoreGameAnim : MonoBehaviour {

    private float _baseScale = 0.0f;
    public float changeScale = 0.07f;
    public float during = 0.4f;
	// Update is called once per frame
	void Update () {
        if (Input.touchCount < 2 && Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && IsInputHitMoregame())
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Zero marks the base scale as unread, so the resting scale is captured on the first
            // press, before any pulse changes it.
            if (_baseScale == 0.0f)
            {
                _baseScale = this.transform.localScale.x;
            }
            // Killing the running pulse lets repeated presses restart it without drift; with
            // defaults a base of 1 goes to 1.07 in 0.2 s and back in 0.2 s.
            transform.DOKill();
            Sequence sq = DOTween.Sequence();
            sq.Append(transform.DOScale(_baseScale * (1 + changeScale), during / 2.0f));
            sq.Append(transform.DOScale(new Vector3(_baseScale, _baseScale, 1), during / 2.0f));
            sq.Play();
        }
	}

    private bool IsInputHitMoregame()
    {
        RaycastHit2D[] allRay = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0, LayerMask.NameToLayer("Everything"));
        foreach (RaycastHit2D ray in allRay)
        {
            if (ray)
            {
                if (null != ray.collider.gameObject)
                {
                    if (ray.collider.gameObject == this.gameObject)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
