/*
 * Accumulates traveled distance across runs in PlayerPrefs and reports TravelALot once the total
 * is strictly greater than 42195.
 */
using UnityEngine;

public class TravelALotAchievement : BaseAchievement {

	private const string KEY = "TRAVEL_A_LOT_ACHIEVEMENT";
	private const float DISTANCE_TO_TRAVEL = 42195f;

	private float distanceTraveled;
	
	protected override void ConfigureEvent()
	{
		LoadCumulativeDistance();

		// Saving and the threshold check happen only when a game ends or is exited to the menu,
		// not on each distance update.
		Messenger.AddListener(DodgeEventType.ExitGameToMainMenu , SaveCumulativeDistance);
		Messenger.AddListener(DodgeEventType.EndGame , SaveCumulativeDistance);
		Messenger.AddListener< float , Characters.CharacterType  >(DodgeEventType.TraveledDistance, RefreshDistanceEventExecuted);
	}

	private void LoadCumulativeDistance()
	{
		distanceTraveled = PlayerPrefs.GetFloat(KEY, 0f);
	}

	private void SaveCumulativeDistance()
	{
		PlayerPrefs.SetFloat(KEY, distanceTraveled);

		Evaluate();
	}

	private void RefreshDistanceEventExecuted(float pDistance , Characters.CharacterType pCharacterType)
	{
		// The character type is ignored. For example, 42000 stored plus 300 this run gives 42300,
		// which is reported when the run ends.
		distanceTraveled += pDistance;
	}

	private void Evaluate()
	{
		if (distanceTraveled > DISTANCE_TO_TRAVEL)
		{
			ReportAchievement(AchievementType.TravelALot);
		}
	}
}
