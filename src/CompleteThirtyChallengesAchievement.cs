/*
 * Keeps a lifetime count of completed challenges in PlayerPrefs and reports
 * CompleteThirtyChallenges once that count reaches 30.
 */
using UnityEngine;

public class CompleteThirtyChallengesAchievement : BaseAchievement  {

	private const string KEY = "CompleteThirtyChallenges_Achievement";
	private const int CHALLENGES_TO_COMPLETE = 30;

	private int completedChallenges;

	
	protected override void ConfigureEvent()
	{
		LoadChallengesCompletedStatistics();
		Messenger.AddListener(DodgeEventType.ChallengeCompleted , ChallengeCompleted);
	}

	private void ChallengeCompleted()
	{		
		// The count is saved on every increment so it survives quitting, and the report repeats on
		// each challenge past 30.
		completedChallenges++;
		SaveChallengesCompletedStatistics();
		Evaluate();
	}

	private void Evaluate()
	{
		if (completedChallenges >= CHALLENGES_TO_COMPLETE)
		{
			ReportAchievement(AchievementType.CompleteThirtyChallenges);
		}
	}

	private void SaveChallengesCompletedStatistics()
	{
		PlayerPrefs.SetInt(KEY, completedChallenges);		
	}

	private void LoadChallengesCompletedStatistics()
	{
		completedChallenges = PlayerPrefs.GetInt(KEY , 0);
	}
}
