namespace Rays
{
    // All only opens the native list of every leaderboard (SocialManager.ShowLeaderboards).
    public enum LeaderboardType
    {
        Score,
        Distance,
        All
    }
}
