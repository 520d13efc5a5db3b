/*
 * At startup, resets the "ads" preference to 0 and subscribes handlers to seven IronSource
 * rewarded-video events. It then initialises the SDK and preloads an interstitial. If a rewarded
 * video is already available, it is shown right away. Otherwise the in-house ad system is asked
 * for an ad. The availability check runs in the same frame, straight after init.
 */
using UnityEngine;
using SolveDor.Ad;

public class InitIronSource : MonoBehaviour {

    // Use this for initialization
    void Start () {

        PlayerPrefs.SetInt("ads",0);

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");
        IronSource.Agent.loadInterstitial();

        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
        }
        else
        {
            InHouseAd.Instance.SendAdRequest();
        }

    }

    #region Private Methods

    /// <summary>
    /// These handlers only match the SDK event signatures. Their bodies take no action, so
    /// subscribing them changes no game state.
    /// </summary>
    void RewardedVideoAdOpenedEvent()
    {
    }
    /************* Rewarded Video API *************/
    void RewardedVideoAdClosedEvent()
    {
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        bool rewardedVideoAvailability = available;
    }

    void RewardedVideoAdStartedEvent()
    {
    }

    void RewardedVideoAdEndedEvent()
    {
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
    }
    /**
	 * Invoked when the Rewarded Video failed to show
	 * @param error - IronSourceError - contains information about the failure.
	 */
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
    }

    #endregion
}
