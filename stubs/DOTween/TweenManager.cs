// Replacement for DOTween's hidden manager: a DontDestroyOnLoad object whose Update drives every root tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenManager : MonoBehaviour
    {
        static readonly List<Tween> Tweens = new List<Tween>();
        static readonly Predicate<Tween> Gone = t => !t.Active || t.IsNested;
        static TweenManager _instance;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (_instance == null)
            {
                // A new manager means a new world (first use or an engine reset): old tweens go.
                Tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenManager>();
            }
            tween.BornFrame = Time.frameCount;
            Tweens.Add(tween);
            return tween;
        }

        // Runs op on each root tween whose target is target; returns how many it acted on.
        internal static int ForTarget(object target, Func<Tween, bool> op)
        {
            int count = 0;
            foreach (var t in Tweens.ToArray())
                if (t.Active && !t.IsNested && ReferenceEquals(t.Target, target) && op(t))
                    count++;
            return count;
        }

        void Update()
        {
            int frame = Time.frameCount, n = Tweens.Count;
            for (int i = 0; i < n; i++)
            {
                var t = Tweens[i];
                // A tween starts on the frame after the one that made it.
                if (!t.Active || t.IsNested || t.BornFrame == frame)
                    continue;
                if (t.Lost())
                {
                    t.Active = false;
                    continue;
                }
                if (!t.Playing)
                    continue;
                try
                {
                    t.Goto(t.Position + (t.Unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                    t.Active = false;
                }
            }
            Tweens.RemoveAll(Gone);
        }
    }
}
