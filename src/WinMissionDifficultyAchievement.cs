/*
 * Reports the mission-completion achievement for the difficulty chosen in the inspector when a
 * mission of that same difficulty is won. Wins in other modes are ignored.
 */
using UnityEngine;

public class WinMissionDifficultyAchievement : BaseAchievement {

	[SerializeField]
	private Rays.GameMode _trackedMode;
	

	protected override void ConfigureEvent()
	{
		Messenger.AddListener<Rays.GameMode>(DodgeEventType.WonMissionParam, WonMission);
	}

	private void WonMission(Rays.GameMode pGameMode)
	{
		// Easy, medium and hard each map to their own achievement type; any other tracked mode
		// reports nothing.
		if (_trackedMode == Rays.GameMode.MissionEasy && pGameMode == Rays.GameMode.MissionEasy)
		{
			ReportAchievement(AchievementType.CompleteEasyMission);
		} 
		else if(_trackedMode == Rays.GameMode.MissionMedium && pGameMode == Rays.GameMode.MissionMedium)
		{
			ReportAchievement(AchievementType.CompleteMediumMission);
		} 
		else if(_trackedMode == Rays.GameMode.MissionHard && pGameMode == Rays.GameMode.MissionHard)
		{
			ReportAchievement(AchievementType.CompleteHardMission);
		}
	}
}
