// Working replacement for DOTween's shortcut extensions on Transform, RectTransform, Image, SpriteRenderer and CanvasGroup.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens.Make builds a Tweener whose begin reads the start value through the getter, whose
    /// apply writes lerp(start, end, loop + e) through the setter and whose length measures start
    /// to end, then registers it with DOTween.Add under the target; Float and Vector supply those
    /// functions for floats and Vector3s. Most shortcuts wrap one property, while rotation, punch
    /// and path tweens run a value from 0 to 1 and replace begin to capture their own start state.
    /// </summary>
    internal static class Tweens
    {
        internal static Tweener Make<T>(object target, float duration, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, Func<T, T, float> distance, T end)
        {
            T start = default(T);
            Tweener t = new Tweener { duration = duration };
            t.begin = () => start = getter();
            t.apply = (e, loop) => setter(lerp(start, end, loop + e));
            t.length = () => distance(start, end);
            return DOTween.Add(t, target);
        }

        internal static Tweener Float(object target, float duration, Func<float> getter, Action<float> setter, float end)
        {
            return Make(target, duration, getter, setter, (a, b, e) => a + (b - a) * e, (a, b) => Mathf.Abs(b - a), end);
        }

        internal static Tweener Vector(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end)
        {
            return Make(target, duration, getter, setter, Vector3.LerpUnclamped, Vector3.Distance, end);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Tweens.Vector(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Tweens.Vector(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return Tweens.Float(t, duration, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Tweens.Vector(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Tweens.Float(t, duration, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Tweens.Float(t, duration, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), endValue);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 delta = Vector3.zero;
            // The RotateMode argument is never read: every call turns by the shortest angle on
            // each axis, which DOTween does only for RotateMode.Fast.
            Tweener tween = Tweens.Float(t, duration, () => 0, e => t.localRotation = Quaternion.Euler(start + delta * e), 1);
            tween.begin = () =>
            {
                start = t.localEulerAngles;
                delta = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
            };
            return tween;
        }

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            // elasticity is never read here, whereas DOTween uses it to set how far the punch
            // swings back past the start.
            Tweener tween = Tweens.Float(t, duration, () => 0, e => t.localRotation = Quaternion.Euler(start + punch * (Mathf.Sin(e * Mathf.PI * vibrato) * (1 - e))), 1);
            tween.begin = () => start = t.localEulerAngles;
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration)
        {
            Vector3[] points = new Vector3[path.Length + 1];
            float total = 0;
            Tweener tween = Tweens.Float(t, duration, () => 0, e => t.localPosition = PointAt(points, total * e), 1);
            tween.begin = () =>
            {
                points[0] = t.localPosition;
                Array.Copy(path, 0, points, 1, path.Length);
                total = 0;
                for (int i = 1; i < points.Length; i++)
                {
                    total += Vector3.Distance(points[i - 1], points[i]);
                }
            };
            tween.length = () => total;
            return tween;
        }

        static Vector3 PointAt(Vector3[] points, float distance)
        {
            for (int i = 1; i < points.Length; i++)
            {
                float d = Vector3.Distance(points[i - 1], points[i]);
                if (distance <= d && d > 0)
                {
                    return Vector3.Lerp(points[i - 1], points[i], distance / d);
                }
                distance -= d;
            }
            return points[points.Length - 1];
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return Tweens.Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return Tweens.Float(t, duration, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return Tweens.Float(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Tweens.Float(g, duration, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), endValue);
        }

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
        {
            return Tweens.Float(image, duration, () => image.fillAmount, f => image.fillAmount = f, endValue);
        }

        public static Tweener DOFade(this SpriteRenderer sr, float endValue, float duration)
        {
            return Tweens.Float(sr, duration, () => sr.color.a, a => sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, a), endValue);
        }

        public static Tweener DOColor(this SpriteRenderer sr, Color endValue, float duration)
        {
            return Tweens.Make(sr, duration, () => sr.color, c => sr.color = c, Color.Lerp, (a, b) => Mathf.Abs(b.a - a.a), endValue);
        }

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration)
        {
            return Tweens.Float(group, duration, () => group.alpha, a => group.alpha = a, endValue);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
