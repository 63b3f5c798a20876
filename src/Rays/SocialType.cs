namespace Rays
{
    // Leaderboard source: Unity Social (Play Games) or PlayFab.
    public enum SocialType
    {
        Unity,
        Playfab
    }
}
