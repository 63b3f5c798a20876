namespace Notifications
{
    // NotificationManager finds a NotificationData entry by this value.
    public enum NotificationType
    {
        TaskCompleted,
        ChallengeCompleted,
        CoinReward,
        GemReward
    }
}
