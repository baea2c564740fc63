// Replacement for DOTween's tween settings and control extensions (SetEase, SetLoops, OnComplete, Append…, Kill, IsActive).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// DOTween also has SetEase overloads that take an overshoot, or an amplitude and a period;
        /// here only the ease itself can be set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            t.Curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.Curve = curve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (!t.Started)
            {
                t.Loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
                t.LoopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.OnCompleteCallback = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t, s.Duration);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (!s.Started)
                s.Duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(new Sequence { OnCompleteCallback = callback }, s.Duration);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                t.DoKill(complete);
        }

        public static bool IsActive(this Tween t) => t != null && t.Active;
    }
}
