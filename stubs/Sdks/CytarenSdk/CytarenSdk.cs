// Stand-in for CytarenSdk (ads): no video or interstitial ever plays, so no reward callback is ever called.
using System;

public sealed class CytarenSdk
{
    public static readonly CytarenSdk Instance = new CytarenSdk();

    public static void PlayVideo(Action onRewarded) { }

    public void ShowInterstitial() { }
}
