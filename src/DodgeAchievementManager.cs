/*
 * Scene-persistent singleton that maps achievement enum values to platform achievement ids. It
 * hands both reporting and the achievement screen to SocialManager.
 */
using UnityEngine;

public class DodgeAchievementManager : MonoBehaviour {

	private static DodgeAchievementManager _instance;
	public static DodgeAchievementManager Instance
	{
		get{
			return _instance;
		}
	}

	//Storing Achievement Ids
	private string[] AchievementIds =
	{
		"ACHIEVEMENT_ID_00",//_MergedFourSame
		"ACHIEVEMENT_ID_01",//_SingedByThree
		"ACHIEVEMENT_ID_02",//_CloseCloseOnes
		"ACHIEVEMENT_ID_03",//_AllPowerupsSingleRun
		"ACHIEVEMENT_ID_04",//_FirstUnboxing
		"ACHIEVEMENT_ID_05",//_AllCommonPelratra
		"ACHIEVEMENT_ID_06",//_AllRarePelratra
		"ACHIEVEMENT_ID_07",//_AllEpicPelratra
		"ACHIEVEMENT_ID_08",//_AllLegendaryPelratra
		"ACHIEVEMENT_ID_09",//_AllPelratra
		"ACHIEVEMENT_ID_10",//_TravelALot
		"ACHIEVEMENT_ID_11",//_WinTenMissionsPerDifficulty
		"ACHIEVEMENT_ID_12",//_CompleteThirtyChallenges
		"ACHIEVEMENT_ID_13",//_CompleteHardNoShieldsNoContinue
		"ACHIEVEMENT_ID_14",//_CompleteStarterMission
		"ACHIEVEMENT_ID_15",//_CompleteEasyMission
		"ACHIEVEMENT_ID_16",//_CompleteMediumMission
		"ACHIEVEMENT_ID_17",//_CompleteHardMission
		"ACHIEVEMENT_ID_18"//_UnboxMaster
	};

	private void Awake()
	{
		// The first instance keeps itself across scenes; later copies destroy their own
		// GameObject.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}else
		{
			Destroy(this.gameObject);
		}
	}


	//opens achievement screen
	public void ShowAchievements()
	{
		SocialManager.Instance.ShowAchievements(true);
	}

	//Sends certain achievement
	public void ReportAchievement(BaseAchievement.AchievementType pType , System.Action<bool> pCallback)
	{
		// The enum value is used as the array index, e.g. TravelALot (10) picks
		// "ACHIEVEMENT_ID_10". The callback receives SocialManager's success flag, which
		// BaseAchievement uses to set or clear its pending flag.
		string iosAchievementId = AchievementIds[(int)pType];
		SocialManager.Instance.SubmitAchievement(iosAchievementId, pCallback);
	}
}
