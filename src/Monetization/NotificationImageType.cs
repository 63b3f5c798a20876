namespace Monetization
{
    // The int value indexes NotificationPopup._sprites; None (0) is the no-image fallback.
    public enum NotificationImageType
    {
        None,
        Warning,
        AlertIcon,
        Success,
        Error,
        Progress,
        Shield,
        Coins,
        Gems,
        Chest
    }
}
