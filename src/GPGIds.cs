/// <summary>
/// Holds one string constant used as the best-score leaderboard id.
/// </summary>
public static class GPGIds
{
	public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_ID_PLACEHOLDER";
}
