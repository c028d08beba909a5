/*
 * Drives the Supersonic ad agent for players without premium: rewarded videos grant a reward
 * through the interface, and interstitials are kept preloaded. initing and loading track the
 * single pending interstitial request. LoadInterstitial first initialises the interstitial unit
 * and loads only after init has succeeded. Update retries every 30 seconds when nothing is pending
 * or ready, and pause and resume are passed on to the agent.
 */
using UnityEngine;
using SupersonicJSON;
public class Publi_IronSource : MonoBehaviour {

	public static Publi_IronSource instance;

    [HideInInspector]
    public bool onVideo = false;
    /// <summary>
    /// Cleared on each ShowRewardedAd, so only the first of the rewarded, ended or closed callbacks
    /// grants the reward.
    /// </summary>
    bool rewarded = false;
    
    bool initing = false;
    bool inited = false;

    /// <summary>
    /// Seconds left until the next retry of the interstitial load.
    /// </summary>
    float cooldown = 30;
    bool loading = false;
    string appKey = "YOUR_SUPERSONIC_APP_KEY";

    public bool ready
    {
        get
        {
            return Supersonic.Agent.isRewardedVideoAvailable();
        }
    }
    public bool readyInterstitial
    {
        get
        {
            return Supersonic.Agent.isInterstitialReady();
        }
    }

    public void Awake()
    {
        instance = this;

        Supersonic.Agent.start();
    }

    public void Initialize()
    {
        // Premium players get no listeners and no ad requests.
        if (!Purchases.premium.content)
        {

		    SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		    SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoEndEvent += RewardedVideoAdEndedEvent;

            SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
            SupersonicEvents.onInterstitialInitFailedEvent += InterstitialInitFailEvent;
            SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
            SupersonicEvents.onInterstitialLoadFailedEvent += InterstitialLoadFailedEvent;
            SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;

            Supersonic.Agent.initRewardedVideo(appKey, Identifier.unique);

            LoadInterstitial();
        }

    }
    private void InterstitialInitSuccessEvent()
    {
        inited = true;
        initing = false;

        // A successful init leads straight into the first load.
        LoadInterstitial();
    }

    private void InterstitialInitFailEvent(SupersonicError _error)
    {
        initing = false;
    }

    private void InterstitialAdClosedEvent()
    {
        // Loads the next interstitial as soon as one is dismissed.
        LoadInterstitial();
    }

    private void InterstitialReadyEvent()
    {
        loading = false;
    }

    private void InterstitialLoadFailedEvent(SupersonicError _error)
    {
        loading = false;
    }

    private void LoadInterstitial()
    {
        // Skips when offline or when a request is already running. The failure callbacks clear
        // these flags so the timer in Update can try again.
        if (!Purchases.premium.content && !initing && !loading && Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!inited)
            {
                Supersonic.Agent.initInterstitial(appKey, Identifier.unique);
                initing = true;
            }
            else
            {
                Supersonic.Agent.loadInterstitial();
                loading = true;
            }
        }
    }

    public void ShowRewardedAd()
    {
        rewarded = false;

        // Nothing happens if no video is available, and onVideo stays false.
        if (ready)
        {
            Supersonic.Agent.showRewardedVideo();
            onVideo = true;
        }
    }

    public void ShowInterstitial()
    {
        if (readyInterstitial)
        {
            Supersonic.Agent.showInterstitial();
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            Supersonic.Agent.onPause();
        }
        else
        {
            Supersonic.Agent.onResume();
        }
    }

    /************* RewardedVideo AdInfo Delegates *************/
    // Indicates that the ad has successfully completed and that the user should be rewarded
    void RewardedVideoAdRewardedEvent(SupersonicPlacement ssp)
    {
        if(!rewarded)
        {
            onVideo = false;
            rewarded = true;
            Interface.instance.premium.ViewedVideo();
        }
    }

    /// <summary>
    /// Grants the reward once, the same way as the other two callbacks, since the agent may raise
    /// any of them first.
    /// </summary>
    void RewardedVideoAdEndedEvent()
    {
        if(!rewarded)
        {
            onVideo = false;
            rewarded = true;
            Interface.instance.premium.ViewedVideo();
        }
    }

    void RewardedVideoAdClosedEvent()
    {
        if (!rewarded)
        {
            onVideo = false;
            rewarded = true;
            Interface.instance.premium.ViewedVideo();
        }
    }

    void Update()
    {
        if(cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            // The counter goes back to 30 after crossing zero, giving a fixed retry period.
            if(cooldown < 0)
            {
                cooldown = 30;

                if(!initing && !loading && !readyInterstitial)
                    LoadInterstitial();
            }
        }
    }
}
