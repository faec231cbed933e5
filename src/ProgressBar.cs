/*
 * Animates a three-part progress bar from a 0 to 1 progress value. Setting progress tweens the
 * bar's x position and the fill's width, and restarts a light sweep when the light has reached its
 * far end.
 */
using UnityEngine;
using DG.Tweening;

public class ProgressBar : MonoBehaviour
{
    public RectTransform bar;
    public RectTransform lights;
    public RectTransform probar;
    float m_Progress;
    const float Light_POS = 270f;
    const float BAR_POS = 335f;
    const float MIN_Pro = 30;
    const float MAX_pro = 367;
    public float progress
    {
        get
        {
            return m_Progress;
        }
        set
        {
            m_Progress = value;

            // Inputs outside 0 to 1 are clamped, so for example 1.4 becomes 1.
            m_Progress = Mathf.Clamp01(m_Progress);

            // The sweep is restarted only once the light has reached the right end. It jumps to
            // -270 and slides back to 270 after a 1 second delay.
            if (lights.anchoredPosition.x >= 269f)
            {
                lights.DOKill();
                lights.anchoredPosition = new Vector2(-270f, lights.anchoredPosition.y);

                lights.DOAnchorPosX(Light_POS, 0.5f).SetDelay(1F);

            }
            bar.DOKill();
            // The bar moves to 335 times progress, so 0.5 gives 167.5.
            bar.DOAnchorPosX(BAR_POS * m_Progress, 0.15f);


            // Fill width is 367 times progress plus 15, minus that 15 again above 183.5, then
            // clamped to 30 to 367. For example, 0 gives 15 clamped to 30, 0.5 gives 198.5 minus
            // 15 for 183.5, and 1 gives 367.
            float posY = MAX_pro * m_Progress + 15;

            if (posY > (183.5f))
            {
                posY -= 15;
            }

            var sizeDelta = new Vector2(Mathf.Clamp(posY, MIN_Pro, MAX_pro), probar.sizeDelta.y);
            probar.DOSizeDelta(sizeDelta, 0.15f);
        }
    }
}
