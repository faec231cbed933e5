// Stands in for DOTween's shortcut extensions: the DO* tweens the game calls on its components, and DOKill.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = v, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        // The other axes are left as they are at each step.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Interpolates euler angles: Fast takes the shortest way on each axis, FastBeyond360 turns the full amount.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = Vector3.zero;
            Vector3 change = Vector3.zero;
            return TweenEngine.To(target, duration, () =>
            {
                from = target.localEulerAngles;
                change = endValue - from;
                if (mode == RotateMode.Fast)
                {
                    change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
                }
            }, e => target.localEulerAngles = e == 1f ? endValue : from + change * e);
        }

        // RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue);
        }

        // Graphic, SpriteRenderer

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = Color.white;
            return TweenEngine.To(target, duration, () => from = target.color, e => target.color = new Color(
                Lerp(from.r, endValue.r, e), Lerp(from.g, endValue.g, e), Lerp(from.b, endValue.b, e), Lerp(from.a, endValue.a, e)));
        }

        // ScrollRect

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return To(target, duration, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue);
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return To(target, duration, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue);
        }

        // A value tweened from what it is when the tween starts (after its delay) to endValue.
        static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = get(), e => set(Lerp(from, endValue, e)));
        }

        static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            Vector3 from = Vector3.zero;
            return TweenEngine.To(target, duration, () => from = get(), e => set(Lerp(from, endValue, e)));
        }

        // Kills the tweens whose target is this component (a sequence has no target, so it is untouched).
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenEngine.KillTarget(target, complete);
        }

        // Exact on the end value when the eased fraction is 1.
        static float Lerp(float from, float to, float e)
        {
            return e == 1f ? to : from + (to - from) * e;
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float e)
        {
            return new Vector3(Lerp(from.x, to.x, e), Lerp(from.y, to.y, e), Lerp(from.z, to.z, e));
        }

        // The signed angle in (-180, 180] that turns the same way as 'delta'.
        static float ShortAngle(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
