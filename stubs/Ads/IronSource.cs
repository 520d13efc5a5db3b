// Plain stand-in for the ironSource ads SDK (it cannot be had here, and an ad service is not
// rebuilt): a rewarded video is "loaded" once the agent is initialised, and showing it raises the
// SDK's events in their order. NoFill is the host's side and not the SDK's: while it is set the ad
// network has no fill, so nothing loads. Reset starts a new session (for tests).
using System;

public class IronSource
{
    bool m_IsVideoLoaded;

    public static IronSource Agent { get; private set; } = new IronSource();
    public static bool NoFill;

    public static void Reset()
    {
        Agent = new IronSource();
        NoFill = false;
        IronSourceEvents.Clear();
        SolveDor.Ad.InHouseAd.Instance.RequestCount = 0;
    }

    public void init(string appKey)
    {
        LoadRewardedVideo();
    }

    public void loadInterstitial()
    {
    }

    public bool isRewardedVideoAvailable()
    {
        return m_IsVideoLoaded && !NoFill;
    }

    public void showRewardedVideo()
    {
        if (!isRewardedVideoAvailable())
        {
            IronSourceEvents.RaiseShowFailed(new IronSourceError(509, "No ads to show"));
            return;
        }
        m_IsVideoLoaded = false;
        IronSourceEvents.RaiseShown(new IronSourcePlacement("DefaultRewardedVideo", "Virtual Item", 1));
        LoadRewardedVideo();
    }

    void LoadRewardedVideo()
    {
        if (NoFill) return;
        m_IsVideoLoaded = true;
        IronSourceEvents.RaiseAvailabilityChanged(true);
    }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void RaiseAvailabilityChanged(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);
    internal static void RaiseShowFailed(IronSourceError error) => onRewardedVideoAdShowFailedEvent?.Invoke(error);

    internal static void RaiseShown(IronSourcePlacement placement)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onRewardedVideoAdStartedEvent?.Invoke();
        onRewardedVideoAdEndedEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(placement);
        onRewardedVideoAdClosedEvent?.Invoke();
    }

    internal static void Clear()
    {
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdStartedEvent = null;
        onRewardedVideoAdEndedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdShowFailedEvent = null;
    }
}

public class IronSourcePlacement
{
    public readonly string placementName, rewardName;
    public readonly int rewardAmount;

    public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }
}

public class IronSourceError
{
    public readonly int code;
    public readonly string description;

    public IronSourceError(int code, string description)
    {
        this.code = code;
        this.description = description;
    }
}
