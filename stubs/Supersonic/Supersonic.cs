// Stand-in for the Supersonic (ironSource) ads SDK: Supersonic.Agent and SupersonicEvents.
// Ads "show" by printing one line; an interstitial's events fire at once, a rewarded video's on the next frame, once it has played.
using System;

public class Supersonic
{
    public static readonly Supersonic Agent = new Supersonic();

    bool rewardedVideoInited, interstitialInited, interstitialReady;

    // No SDK session or ad playback to start, pause or resume here.
    public void start() { }
    public void onPause() { }
    public void onResume() { }

    public void initRewardedVideo(string appKey, string userId)
    {
        rewardedVideoInited = !string.IsNullOrEmpty(appKey);
    }

    /// <summary>
    /// Reports a video as soon as initRewardedVideo got a non-empty app key, and it stays available
    /// after playing; the real SDK answers true only while a fetched ad is ready to play.
    /// </summary>
    public bool isRewardedVideoAvailable() { return rewardedVideoInited; }

    public void showRewardedVideo()
    {
        if (!rewardedVideoInited)
            return;
        Console.WriteLine("Supersonic: showRewardedVideo");
        UnityEngine.Engine.nextFrame += () => SupersonicEvents.RewardedVideoWatched(new SupersonicPlacement());
    }

    public void initInterstitial(string appKey, string userId)
    {
        interstitialInited = !string.IsNullOrEmpty(appKey);
        if (interstitialInited)
            SupersonicEvents.InterstitialInitSucceeded();
        else
            SupersonicEvents.InterstitialInitFailed(new SupersonicError(1, "Missing app key"));
    }

    public void loadInterstitial()
    {
        if (!interstitialInited)
        {
            SupersonicEvents.InterstitialLoadFailed(new SupersonicError(2, "Interstitial not initialized"));
            return;
        }
        // Loading succeeds at once without any request; the real SDK fetches an interstitial over
        // the network and can fail to get one.
        interstitialReady = true;
        SupersonicEvents.InterstitialReady();
    }

    public bool isInterstitialReady() { return interstitialReady; }

    public void showInterstitial()
    {
        if (!interstitialReady)
            return;
        Console.WriteLine("Supersonic: showInterstitial");
        interstitialReady = false;
        SupersonicEvents.InterstitialClosed();
    }
}

public static class SupersonicEvents
{
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
#pragma warning disable 67 // subscribed by the game, never raised: a shown video raises rewarded then closed
    public static event Action onVideoEndEvent;
#pragma warning restore 67
    public static event Action onInterstitialInitSuccessEvent;
    public static event Action<SupersonicError> onInterstitialInitFailedEvent;
    public static event Action onInterstitialReadyEvent;
    public static event Action<SupersonicError> onInterstitialLoadFailedEvent;
    public static event Action onInterstitialCloseEvent;

    internal static void RewardedVideoWatched(SupersonicPlacement placement)
    {
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void InterstitialInitSucceeded() => onInterstitialInitSuccessEvent?.Invoke();
    internal static void InterstitialInitFailed(SupersonicError e) => onInterstitialInitFailedEvent?.Invoke(e);
    internal static void InterstitialReady() => onInterstitialReadyEvent?.Invoke();
    internal static void InterstitialLoadFailed(SupersonicError e) => onInterstitialLoadFailedEvent?.Invoke(e);
    internal static void InterstitialClosed() => onInterstitialCloseEvent?.Invoke();
}

public class SupersonicError
{
    public int code;
    public string description;

    public SupersonicError(int code, string description) { this.code = code; this.description = description; }
    public override string ToString() { return code + " : " + description; }
}

public class SupersonicPlacement { }

namespace SupersonicJSON
{
    // The game imports this namespace without using anything from it.
    public static class SupersonicJSONInfo { }
}
