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
            Vector3 from = Vector3.zero;
            return TweenEngine.To(target, duration, () => from = target.position, e => target.position = Lerp(from, endValue, e));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenEngine.To(target, duration, () => from = target.localPosition, e => target.localPosition = Lerp(from, endValue, e));
        }

        // The other axes are left as they are at each step.
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.localPosition.x, e =>
            {
                Vector3 p = target.localPosition;
                p.x = Lerp(from, endValue, e);
                target.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.localPosition.y, e =>
            {
                Vector3 p = target.localPosition;
                p.y = Lerp(from, endValue, e);
                target.localPosition = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return TweenEngine.To(target, duration, () => from = target.localScale, e => target.localScale = Lerp(from, endValue, e));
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
            Vector2 from = Vector2.zero;
            return TweenEngine.To(target, duration, () => from = target.anchoredPosition, e =>
                target.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, e), Lerp(from.y, endValue.y, e)));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.anchoredPosition.x, e =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = Lerp(from, endValue, e);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.anchoredPosition.y, e =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = Lerp(from, endValue, e);
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = Vector2.zero;
            return TweenEngine.To(target, duration, () => from = target.sizeDelta, e =>
                target.sizeDelta = new Vector2(Lerp(from.x, endValue.x, e), Lerp(from.y, endValue.y, e)));
        }

        // Graphic, SpriteRenderer

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                c.a = Lerp(from, endValue, e);
                target.color = c;
            });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                c.a = Lerp(from, endValue, e);
                target.color = c;
            });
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
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.horizontalNormalizedPosition,
                e => target.horizontalNormalizedPosition = Lerp(from, endValue, e));
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            float from = 0f;
            return TweenEngine.To(target, duration, () => from = target.verticalNormalizedPosition,
                e => target.verticalNormalizedPosition = Lerp(from, endValue, e));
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
