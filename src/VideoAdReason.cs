// Why a rewarded video was watched, for AnalyticsManager.AnalyticsVideoAdWatched.
public enum VideoAdReason
{
    ReceiveCoins,
    AccelerateWorkbench
}
