// Replacement for DOTween's static entry points: DOTween.Sequence and DOVirtual.DelayedCall.
namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());
    }

    /// <summary>
    /// In DelayedCall, a later OnComplete replaces callback, unlike DOTween.
    /// </summary>
    public static class DOVirtual
    {
        // Like DOTween, ignores Time.timeScale unless told otherwise.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            TweenManager.Add(new Sequence { Duration = delay > 0f ? delay : 0f, Unscaled = ignoreTimeScale, OnCompleteCallback = callback });
    }

    // Named by a using alias in the game's files only.
    public static class TextComponentExtensions
    {
    }
}
