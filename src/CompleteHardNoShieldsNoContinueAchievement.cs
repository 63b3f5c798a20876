/*
 * Reports CompleteHardNoShieldsNoContinue when a hard mission is won in a game where no shield was
 * activated and no continue was used.
 */
using UnityEngine;

public class CompleteHardNoShieldsNoContinueAchievement : BaseAchievement {

	private bool gameFulfillsConditions;

	protected override void ConfigureEvent()
	{
		Messenger.AddListener(DodgeEventType.StartGame , GameStarted);
		Messenger.AddListener<Rays.GameMode>(DodgeEventType.WonMissionParam, MissionWon);
		Messenger.AddListener(DodgeEventType.ActivatedShield , GrabbedShield);
		Messenger.AddListener(DodgeEventType.GameContinued ,GameContinued);
	}

	private void GameStarted()
	{
		gameFulfillsConditions = true;
	}

	private void MissionWon(Rays.GameMode pGameMode)
	{
		if(pGameMode == Rays.GameMode.MissionHard && gameFulfillsConditions)
		{
			ReportAchievement(AchievementType.CompleteHardNoShieldsNoContinue);
		}
		// The flag is cleared after any win, so a later win needs a fresh StartGame to qualify.
		gameFulfillsConditions = false;
	}

	private void GrabbedShield()
	{
		gameFulfillsConditions = false;
	}

	private void GameContinued()
	{
		gameFulfillsConditions = false;
	}
}
