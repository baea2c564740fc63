// Replacement for DOTween's Ease and its easing formulas (the eases that the game uses; others ease as OutQuad).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Numbered unlike DOTween's Ease, which begins with Unset, so stored values do not match.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InExpo,
        OutExpo,
        Flash
    }

    internal static class Eases
    {
        const int FlashCount = 2;

        internal static float Evaluate(Ease ease, float u)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return u;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(u * Math.PI / 2);
                case Ease.InCubic:
                    return u * u * u;
                case Ease.OutCubic:
                    return 1f - Cube(1f - u);
                case Ease.InOutCubic:
                    return u < 0.5f ? 4f * u * u * u : 1f - Cube(2f - 2f * u) / 2f;
                case Ease.InExpo:
                    return u <= 0f ? 0f : (float)Math.Pow(2, 10 * u - 10);
                case Ease.OutExpo:
                    return u >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * u);
                case Ease.Flash:
                    // Goes to the end and back FlashCount times in all; an even count ends on the start value.
                    float x = u * FlashCount;
                    int i = Math.Min((int)x, FlashCount - 1);
                    return (i & 1) == 0 ? x - i : 1f - (x - i);
                default:
                    return u * (2f - u);
            }
        }

        static float Cube(float v) => v * v * v;
    }
}
