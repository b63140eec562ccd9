// Working replacement for DOTween: tweens, sequences, eases and loops, ticked each frame by a hidden updater object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only these eleven eases. DOTween's Ease also has others, such as InOutQuad and
    /// the Elastic and Bounce families, so code that uses them will not compile against this stub.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuint,
        OutCirc,
        InBack,
        OutBack,
        InOutSine
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>
    /// Only Fast exists here; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast
    }

    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T value);

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool speedBased;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool killed;
        internal float clock;

        internal float span { get { return delay + (loops < 0 ? float.PositiveInfinity : duration * loops); } }

        internal bool TargetGone() { return target is UnityEngine.Object && !(UnityEngine.Object)target; }

        internal virtual void Begin() { started = true; }

        internal abstract void Apply(float loopTime, int loop);

        // moves the tween to a time since it was created; true when it has ended
        internal bool Goto(float time)
        {
            if (time < delay)
            {
                return false;
            }
            if (!started)
            {
                Begin();
            }
            float t = time - delay;
            if (duration <= 0 || (loops >= 0 && t >= duration * loops))
            {
                int last = Math.Max(loops, 1) - 1;
                Apply(duration, last);
                return true;
            }
            int loop = (int)(t / duration);
            Apply(t - loop * duration, loop);
            return false;
        }

        internal void Complete()
        {
            killed = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        internal float Eased(float t)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InQuint: return Mathf.Pow(t, 5);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float, int> apply;
        internal Func<float> length;

        internal override void Begin()
        {
            base.Begin();
            begin();
            if (speedBased)
            {
                duration = duration > 0 ? length() / duration : 0;
            }
        }

        internal override void Apply(float loopTime, int loop)
        {
            float t = duration > 0 ? loopTime / duration : 1;
            if (loopTime >= duration)
            {
                t = 1;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }
            apply(Eased(t), loopType == LoopType.Incremental ? loop : 0);
        }
    }

    public sealed class Sequence : Tween
    {
        List<Tween> m_items = new List<Tween>();
        List<float> m_offsets = new List<float>();
        int m_done;

        public Sequence Append(Tween t)
        {
            DOTween.s_tweens.Remove(t);
            m_offsets.Add(duration);
            m_items.Add(t);
            duration += t.span;
            return this;
        }

        /// <summary>
        /// m_done is never reset and the loop argument is ignored, so in this stub a looping
        /// Sequence does not replay items that already finished. DOTween replays a Sequence's items
        /// on every loop.
        /// </summary>
        internal override void Apply(float loopTime, int loop)
        {
            for (int i = m_done; i < m_items.Count; i++)
            {
                Tween t = m_items[i];
                if (loopTime < m_offsets[i])
                {
                    break;
                }
                if (t.TargetGone() || t.Goto(loopTime - m_offsets[i]))
                {
                    m_done = i + 1;
                    t.Complete();
                }
            }
        }
    }

    public class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> s_tweens = new List<Tween>();
        static DOTweenUpdater s_updater;

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (s_updater == null)
            {
                s_tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_updater = go.AddComponent<DOTweenUpdater>();
            }
            tween.target = target;
            s_tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                if (t.TargetGone())
                {
                    t.killed = true;
                    continue;
                }
                t.clock += deltaTime;
                if (t.Goto(t.clock))
                {
                    t.Complete();
                }
            }
            s_tweens.RemoveAll(t => t.killed);
        }

        public static Sequence Sequence() { return Add(new Sequence(), null); }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Tweens.Float(null, duration, () => startValue, v => setter(v), endValue);
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.killed && t.target == target)
                {
                    count++;
                    t.Kill(complete);
                }
            }
            return count;
        }
    }

    public class WaitForCompletionInstruction : CustomYieldInstruction
    {
        Tween m_tween;

        internal WaitForCompletionInstruction(Tween tween) { m_tween = tween; }

        public override bool keepWaiting { get { return !m_tween.killed; } }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        /// <summary>
        /// Play does nothing here because this stub never pauses a tween; in DOTween it resumes a
        /// paused tween.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween { return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new WaitForCompletionInstruction(t); }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.killed)
            {
                return;
            }
            if (complete && t.loops >= 0 && !t.TargetGone())
            {
                t.Goto(t.span);
                t.Complete();
            }
            t.killed = true;
        }
    }
}
