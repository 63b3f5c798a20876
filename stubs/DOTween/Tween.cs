// Stand-in for DOTween's core (DG.Tweening: Tween, Tweener, Ease, TweenCallback, DOTween), not available here: tweens run over the engine's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here, and their numbers differ from DOTween's Ease, which starts with
    /// Unset and Linear.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        OutQuint,
        InOutBack
    }

    /// <summary>
    /// Unlike DOTween's Tween, one here always plays once from the next frame: there is no delay,
    /// loop, pause, restart or unscaled-time update, and it ends only by completing or by Kill.
    /// </summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal abstract void Startup();
        internal abstract void Apply(float pEased);

        // Advances the tween by pDt seconds; returns false once it is over.
        internal bool Advance(float pDt)
        {
            if (!active)
                return false;
            if (target == null)
            {
                Kill();
                return false;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += pDt;
            if (elapsed < duration)
            {
                Apply(DOTween.Evaluate(ease, elapsed / duration));
                return true;
            }
            Complete();
            return false;
        }

        void Complete()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            Apply(1f);
            active = false;
            if (onComplete != null)
                onComplete();
            if (onKill != null)
                onKill();
        }

        public void Kill(bool complete = false)
        {
            if (!active)
                return;
            if (complete && target != null)
            {
                Complete();
                return;
            }
            active = false;
            if (onKill != null)
                onKill();
        }
    }

    public abstract class Tweener : Tween
    {
    }

    sealed class Tweener<T> : Tweener
    {
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        readonly T _end;
        T _start;

        internal Tweener(UnityEngine.Object pTarget, Func<T> pGetter, Action<T> pSetter, T pEnd, float pDuration, Func<T, T, float, T> pLerp)
        {
            target = pTarget;
            _getter = pGetter;
            _setter = pSetter;
            _end = pEnd;
            duration = pDuration;
            _lerp = pLerp;
        }

        internal override void Startup()
        {
            _start = _getter();
        }

        internal override void Apply(float pEased)
        {
            _setter(_lerp(_start, _end, pEased));
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _running = new List<Tween>();
        static DOTweenComponent _driver;

        internal static Tweener Add<T>(UnityEngine.Object pTarget, Func<T> pGetter, Action<T> pSetter, T pEnd, float pDuration, Func<T, T, float, T> pLerp)
        {
            if (_driver == null)
            {
                UnityEngine.GameObject t_go = new UnityEngine.GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(t_go);
                _driver = t_go.AddComponent<DOTweenComponent>();
            }
            Tweener t_tween = new Tweener<T>(pTarget, pGetter, pSetter, pEnd, pDuration, pLerp);
            _running.Add(t_tween);
            return t_tween;
        }

        internal static void Step(float pDt)
        {
            // Callbacks may add or kill tweens, so a snapshot is walked.
            Tween[] t_snapshot = _running.ToArray();
            for (int i = 0; i < t_snapshot.Length; i++)
                t_snapshot[i].Advance(pDt);
            _running.RemoveAll(t => !t.active);
        }

        internal static int KillTarget(UnityEngine.Object pTarget, bool pComplete)
        {
            int t_count = 0;
            Tween[] t_snapshot = _running.ToArray();
            for (int i = 0; i < t_snapshot.Length; i++)
            {
                if (t_snapshot[i].active && ReferenceEquals(t_snapshot[i].target, pTarget))
                {
                    t_snapshot[i].Kill(pComplete);
                    t_count++;
                }
            }
            _running.RemoveAll(t => !t.active);
            return t_count;
        }

        internal static float Evaluate(Ease pEase, float t)
        {
            switch (pEase)
            {
                case Ease.OutQuint:
                    t -= 1f;
                    return t * t * t * t * t + 1f;
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    t *= 2f;
                    if (t < 1f)
                        return 0.5f * (t * t * ((s + 1f) * t - s));
                    t -= 2f;
                    return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
                default:
                    return -t * (t - 2f);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    // Hidden driver on a DontDestroyOnLoad object: advances every running tween once a frame.
    public class DOTweenComponent : UnityEngine.MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(UnityEngine.Time.deltaTime);
        }
    }
}
