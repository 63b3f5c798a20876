// Stand-in for DOTween's shortcut and settings extensions (DOMove, DOFade, DOColor, SetEase, OnComplete...), not available here.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    /// <summary>
    /// Unlike DOTween, DOMove here has no snapping argument and DORotate no rotate-mode argument;
    /// DORotate always slerps the shortest way to the target rotation.
    /// </summary>
    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                double theta = System.Math.Acos(dot);
                double sin = System.Math.Sin(theta);
                wa = System.Math.Sin((1 - t) * theta) / sin;
                wb = System.Math.Sin(t * theta) / sin;
            }
            double x = wa * a.x + wb * b.x, y = wa * a.y + wb * b.y, z = wa * a.z + wb * b.z, w = wa * a.w + wb * b.w;
            double len = System.Math.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion((float)(x / len), (float)(y / len), (float)(z / len), (float)(w / len));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.localPosition.y, v =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, v, p.z);
            }, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.rotation, v => target.rotation = v, Quaternion.Euler(endValue), duration, Slerp);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Add(target, () => target.rotation, v => target.rotation = v, endValue, duration, Slerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return DOTween.Add(target, () => target.color, v => target.color = v, endValue, duration, Lerp);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}
