/// <summary>
/// Groups string constants that identify achievements and leaderboards, so callers use one symbol
/// instead of repeating literal ids. There are nineteen achievement_ constants and two leaderboard_
/// constants. Every member is const, so the compiler copies each value into the code that reads it.
/// Changing a value here therefore means recompiling any other assembly that uses it. The name
/// leaderboard_best_score also appears in GPGIds and IDS, where it holds a different value from
/// this one. Which class a caller names decides which id it gets.
/// </summary>
public static class GPGSIds
{
	public const string achievement_a_saviour_and_a_saint = "ACHIEVEMENT_A_SAVIOUR_AND_A_SAINT_ID_PLACEHOLDER";
	public const string achievement_please_be_safe = "ACHIEVEMENT_PLEASE_BE_SAFE_ID_PLACEHOLDER";
	public const string achievement_you_always_remember_your_first = "ACHIEVEMENT_YOU_ALWAYS_REMEMBER_YOUR_FIRST_ID_PLACEHOLDER";
	public const string achievement_3_x_4__epic = "ACHIEVEMENT_3_X_4_EPIC_ID_PLACEHOLDER";
	public const string achievement_risky_business = "ACHIEVEMENT_RISKY_BUSINESS_ID_PLACEHOLDER";
	public const string achievement_mission_master = "ACHIEVEMENT_MISSION_MASTER_ID_PLACEHOLDER";
	public const string achievement_youve_got_the_power = "ACHIEVEMENT_YOUVE_GOT_THE_POWER_ID_PLACEHOLDER";
	public const string achievement_reinforcements_have_arrived = "ACHIEVEMENT_REINFORCEMENTS_HAVE_ARRIVED_ID_PLACEHOLDER";
	public const string achievement_epic_save = "ACHIEVEMENT_EPIC_SAVE_ID_PLACEHOLDER";
	public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_GPGS_ID_PLACEHOLDER";
	public const string achievement_marathon_run = "ACHIEVEMENT_MARATHON_RUN_ID_PLACEHOLDER";
	public const string achievement_legend = "ACHIEVEMENT_LEGEND_ID_PLACEHOLDER";
	public const string achievement_do_the_double_doppelganger = "ACHIEVEMENT_DO_THE_DOUBLE_DOPPELGANGER_ID_PLACEHOLDER";
	public const string achievement_dont_flinch = "ACHIEVEMENT_DONT_FLINCH_ID_PLACEHOLDER";
	public const string achievement_here_comes_a_new_challenger = "ACHIEVEMENT_HERE_COMES_A_NEW_CHALLENGER_ID_PLACEHOLDER";
	public const string achievement_3_colours_rare = "ACHIEVEMENT_3_COLOURS_RARE_ID_PLACEHOLDER";
	public const string achievement_a_rare_breed = "ACHIEVEMENT_A_RARE_BREED_ID_PLACEHOLDER";
	public const string achievement_this_is_just_the_start = "ACHIEVEMENT_THIS_IS_JUST_THE_START_ID_PLACEHOLDER";
	public const string leaderboard_longest_distance = "LEADERBOARD_LONGEST_DISTANCE_ID_PLACEHOLDER";
	public const string achievement_bakers_dozen = "ACHIEVEMENT_BAKERS_DOZEN_ID_PLACEHOLDER";
	public const string achievement_crowned_king_of_the_hill = "ACHIEVEMENT_CROWNED_KING_OF_THE_HILL_ID_PLACEHOLDER";
}
