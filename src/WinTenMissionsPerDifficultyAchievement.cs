/*
 * Keeps lifetime win counts for easy, medium and hard missions in PlayerPrefs. It reports
 * WinTenMissionsPerDifficulty once every difficulty has at least ten wins.
 */
using UnityEngine;

public class WinTenMissionsPerDifficultyAchievement : BaseAchievement
{
	private const string KEY_PREFIX = "WTMPD_Achievement_";
	private const int MISSIONS_TO_WIN = 10;

	private int easyWins;
	private int mediumWins;
	private int hardWins;

	protected override void ConfigureEvent()
	{
		LoadWinningStatistics();
		Messenger.AddListener<Rays.GameMode>(DodgeEventType.WonMissionParam, WonMission);
	}

	private void WonMission(Rays.GameMode pGameMode)
	{
		// Other game modes change no counter but still run the save and the check below.
		if (pGameMode == Rays.GameMode.MissionEasy)
		{
			easyWins++;
		}
		else if (pGameMode == Rays.GameMode.MissionMedium)
		{
			mediumWins++;
		}
		else if (pGameMode == Rays.GameMode.MissionHard)
		{
			hardWins++;
		}

		SaveWinningStatistics();
		Evaluate();
	}

	private void Evaluate()
	{
		// All three counts must reach ten, so counts of 15, 10 and 9 wait for one more hard win.
		if (easyWins >= MISSIONS_TO_WIN && mediumWins >= MISSIONS_TO_WIN && hardWins >= MISSIONS_TO_WIN)
		{
			ReportAchievement(AchievementType.WinTenMissionsPerDifficulty);
		}
	}

	private void SaveWinningStatistics()
	{
		// Each key is the prefix plus the upper-cased mode name, e.g.
		// "WTMPD_Achievement_MISSIONEASY".
		PlayerPrefs.SetInt(KEY_PREFIX + Rays.GameMode.MissionEasy.ToString().ToUpper(), easyWins);
		PlayerPrefs.SetInt(KEY_PREFIX + Rays.GameMode.MissionMedium.ToString().ToUpper(), mediumWins);
		PlayerPrefs.SetInt(KEY_PREFIX + Rays.GameMode.MissionHard.ToString().ToUpper(), hardWins);
	}

	private void LoadWinningStatistics()
	{
		easyWins = PlayerPrefs.GetInt(KEY_PREFIX + Rays.GameMode.MissionEasy.ToString().ToUpper(), 0);
		mediumWins = PlayerPrefs.GetInt(KEY_PREFIX + Rays.GameMode.MissionMedium.ToString().ToUpper(), 0);
		hardWins = PlayerPrefs.GetInt(KEY_PREFIX + Rays.GameMode.MissionHard.ToString().ToUpper(), 0);
	}
}
