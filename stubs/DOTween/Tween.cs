// Replacement for DOTween's Tween, Tweener and Sequence: the timeline that moves values and calls callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>
    /// In DOTween, settings such as id and timeScale are public members of Tween; here every field
    /// is internal, so game code reaches them only through the extension methods.
    /// </summary>
    public abstract class Tween
    {
        internal object Target;
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal AnimationCurve Curve;
        internal TweenCallback OnCompleteCallback;
        internal bool Active = true, Playing = true, Unscaled, Started, Completed, IsNested;
        internal float Position;
        internal float StartAt;
        internal int BornFrame;

        internal int LoopCount => Duration > 0f ? Loops : 1;

        internal float FullDuration => LoopCount < 0 ? float.PositiveInfinity : Duration * LoopCount;

        // Moves the tween to a time over all its loops; fires OnComplete once when it reaches its end.
        internal void Goto(float to)
        {
            if (!Started)
            {
                Started = true;
                Startup();
            }
            float full = FullDuration;
            to = to < 0f ? 0f : to > full ? full : to;
            float from = Position;
            Position = to;
            int a = LoopOf(from), b = LoopOf(to);
            if (a == b)
                Move(a, from - a * Duration, to - a * Duration);
            else if (b > a)
            {
                Move(a, from - a * Duration, Duration);
                for (int i = a + 1; i <= b && Active; i++)
                {
                    NewLoop();
                    Move(i, 0f, i == b ? to - b * Duration : Duration);
                }
            }
            else
                Move(b, Duration, to - b * Duration);
            if (!Active)
                return;
            if (to < full)
                Completed = false;
            else if (!Completed)
            {
                Completed = true;
                if (!IsNested)
                    Active = false;
                Call(OnCompleteCallback);
            }
        }

        internal void Rewind()
        {
            if (!Started)
                return;
            Position = 0f;
            Completed = false;
            Move(0, Duration, 0f);
        }

        internal void DoKill(bool complete)
        {
            if (!Active || IsNested)
                return;
            if (complete && LoopCount >= 0)
                Goto(FullDuration);
            Active = false;
        }

        internal virtual bool Lost() => Target is UnityEngine.Object o && o == null;

        internal virtual void Startup()
        {
        }

        internal virtual void NewLoop()
        {
        }

        // Moves inside one loop from local time a to b.
        internal abstract void Move(int loop, float a, float b);

        int LoopOf(float t)
        {
            if (Duration <= 0f)
                return 0;
            int i = (int)(t / Duration);
            return LoopCount >= 0 && i >= LoopCount ? LoopCount - 1 : i;
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float, int>> _setup;
        Action<float, int> _apply;

        // setup runs when the tween starts: it reads the start value and returns the setter of (eased progress, loop offset).
        internal Tweener(object target, float duration, Func<Action<float, int>> setup)
        {
            Target = target;
            Duration = duration;
            _setup = setup;
        }

        internal override void Startup() => _apply = _setup();

        internal override void Move(int loop, float a, float b)
        {
            float u = Duration > 0f ? b / Duration : 1f;
            if (LoopType == LoopType.Yoyo && (loop & 1) == 1)
                u = 1f - u;
            float e = Curve != null ? Curve.Evaluate(u) : Eases.Evaluate(Ease, u);
            _apply(e, LoopType == LoopType.Incremental ? loop : 0);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _items = new List<Tween>();

        internal Sequence()
        {
            Ease = Ease.Linear;
        }

        internal void Add(Tween t, float at)
        {
            if (t == null || t.IsNested || !t.Active || Started)
                return;
            if (t.Loops < 0)
                t.Loops = 1;
            t.IsNested = true;
            t.StartAt = at;
            _items.Add(t);
            Duration = Math.Max(Duration, at + t.FullDuration);
        }

        internal override bool Lost()
        {
            if (base.Lost())
                return true;
            foreach (var t in _items)
                if (t.Lost())
                    return true;
            return false;
        }

        internal override void NewLoop()
        {
            if (LoopType != LoopType.Yoyo)
                Move(0, Duration, 0f);
        }

        internal override void Move(int loop, float a, float b)
        {
            if (LoopType == LoopType.Yoyo && (loop & 1) == 1)
            {
                a = Duration - a;
                b = Duration - b;
            }
            if (b >= a)
            {
                for (int i = 0; i < _items.Count && Active; i++)
                {
                    var t = _items[i];
                    if (b >= t.StartAt && !t.Completed)
                        t.Goto(Math.Min(b - t.StartAt, t.FullDuration));
                }
                return;
            }
            for (int i = _items.Count - 1; i >= 0 && Active; i--)
            {
                var t = _items[i];
                if (!t.Started || b >= t.StartAt + t.FullDuration)
                    continue;
                if (b <= t.StartAt)
                    t.Rewind();
                else
                    t.Goto(b - t.StartAt);
            }
        }
    }
}
