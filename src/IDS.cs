/// <summary>
/// Holds one string constant for the best-score leaderboard id, equal to GPGIds's.
/// </summary>
public static class IDS
{
	public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_ID_PLACEHOLDER";
}
