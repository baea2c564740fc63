// Stand-in for the ByteDance (Pangle) union ads native side: the ad objects that the game's listener interfaces name; none is ever loaded.
namespace ByteDance.Union
{
    public sealed class BannerAd { }
    public sealed class DrawFeedAd { }
    public sealed class FeedAd { }
    public sealed class FullScreenVideoAd { }
    public sealed class InteractionAd { }
    public sealed class NativeAd { }
    public sealed class RewardVideoAd { }
    public sealed class SplashAd { }
}
