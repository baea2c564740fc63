// Replacement for DOTween's shortcut extensions on Transform, CanvasGroup and Component (DOMove…, DOFade, DOKill, DOPause, DOPlay).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random Rng = new System.Random();

        static Tweener Make(Component target, float duration, Func<Action<float, int>> setup) =>
            TweenManager.Add(new Tweener(target, duration, setup));

        /// <summary>
        /// DOTween's DOMove, DOMoveX, DOMoveY, DOLocalMove and DOLocalMoveZ also take an optional
        /// snapping flag that rounds to whole numbers; none of these takes one, and they never
        /// round.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                var s = t.position;
                return (e, k) => t.position = s + (endValue - s) * (e + k);
            });

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            Make(t, duration, () =>
            {
                float s = t.position.x;
                return (e, k) =>
                {
                    var p = t.position;
                    p.x = s + (endValue - s) * (e + k);
                    t.position = p;
                };
            });

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            Make(t, duration, () =>
            {
                float s = t.position.y;
                return (e, k) =>
                {
                    var p = t.position;
                    p.y = s + (endValue - s) * (e + k);
                    t.position = p;
                };
            });

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                var s = t.localPosition;
                return (e, k) => t.localPosition = s + (endValue - s) * (e + k);
            });

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) =>
            Make(t, duration, () =>
            {
                float s = t.localPosition.z;
                return (e, k) =>
                {
                    var p = t.localPosition;
                    p.z = s + (endValue - s) * (e + k);
                    t.localPosition = p;
                };
            });

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Make(g, duration, () =>
            {
                float s = g.alpha;
                return (e, k) => g.alpha = s + (endValue - s) * (e + k);
            });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                var s = t.localScale;
                return (e, k) => t.localScale = s + (endValue - s) * (e + k);
            });

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Each Euler axis takes the shorter way round (DOTween's RotateMode.Fast).
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () =>
            {
                var s = t.eulerAngles;
                var d = new Vector3(Mathf.DeltaAngle(s.x, endValue.x), Mathf.DeltaAngle(s.y, endValue.y), Mathf.DeltaAngle(s.z, endValue.z));
                return (e, k) => t.rotation = Quaternion.Euler(s + d * (e + k));
            });

        /// <summary>
        /// DOTween's DOLookAt also takes an axis constraint and an up vector; this one takes
        /// neither, and the end rotation uses LookRotation's default world up.
        /// </summary>
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration) =>
            Make(t, duration, () =>
            {
                var s = t.rotation;
                var dir = towards - t.position;
                var end = dir.sqrMagnitude > 1e-10f ? Quaternion.LookRotation(dir) : s;
                return (e, k) => t.rotation = Quaternion.Slerp(s, end, e);
            });

        // Shakes the local position through random points (fading if asked) and ends where it started.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var tween = Make(t, duration, () =>
            {
                var o = t.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                var points = new Vector3[n + 1];
                var dir = RandomUnit();
                for (int i = 1; i < n; i++)
                {
                    dir = (dir * -1f + RandomUnit() * (randomness / 90f)).normalized;
                    points[i] = dir * (strength * (fadeOut ? 1f - (float)i / n : 1f));
                }
                return (e, k) =>
                {
                    float x = Mathf.Clamp(e, 0f, 1f) * n;
                    int i = Math.Min((int)x, n - 1);
                    var p = o + Vector3.Lerp(points[i], points[i + 1], x - i);
                    t.localPosition = snapping ? new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z)) : p;
                };
            });
            return tween.SetEase(Ease.Linear);
        }

        public static int DOKill(this Component target, bool complete = false) =>
            TweenManager.ForTarget(target, t =>
            {
                t.DoKill(complete);
                return true;
            });

        public static int DOPause(this Component target) =>
            TweenManager.ForTarget(target, t =>
            {
                bool was = t.Playing;
                t.Playing = false;
                return was;
            });

        public static int DOPlay(this Component target) =>
            TweenManager.ForTarget(target, t =>
            {
                bool was = t.Playing;
                t.Playing = true;
                return !was;
            });

        public static int DOTogglePause(this Component target) =>
            TweenManager.ForTarget(target, t =>
            {
                t.Playing = !t.Playing;
                return true;
            });

        static Vector3 RandomUnit()
        {
            var v = new Vector3((float)Rng.NextDouble() * 2f - 1f, (float)Rng.NextDouble() * 2f - 1f, (float)Rng.NextDouble() * 2f - 1f);
            return v.sqrMagnitude > 1e-6f ? v.normalized : Vector3.up;
        }
    }
}
