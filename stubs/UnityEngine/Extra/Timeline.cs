// Stand-in for Unity's Playables and Timeline: a director holds the asset it plays and reports its duration; nothing is animated.
namespace UnityEngine.Playables
{
    public enum DirectorWrapMode
    {
        Hold,
        Loop,
        None
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration => 0d;
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;

        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            playableAsset = asset;
        }
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineAsset : Playables.PlayableAsset
    {
        public double fixedDuration { get; set; }
        public override double duration => fixedDuration;
    }
}
