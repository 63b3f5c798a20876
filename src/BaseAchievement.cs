/*
 * Base for achievement trackers. Start first resends any report left pending, then lets the
 * subclass subscribe to Messenger events. Reports go through DodgeAchievementManager, and a failed
 * send sets a PlayerPrefs flag so the next Start retries it.
 */
using UnityEngine;

public class BaseAchievement : MonoBehaviour {

	/// <summary>
	/// The numeric values index DodgeAchievementManager's id array, so the order must stay aligned
	/// with that array.
	/// </summary>
	public enum AchievementType
	{
		MergedFourSame,
		SingedByThree,
		CloseCloseOnes,
		AllPowerupsSingleRun,
		FirstUnboxing,
		AllCommonPelratra,
		AllRarePelratra,
		AllEpicPelratra,
		AllLegendaryPelratra,
		AllPelratra,
		TravelALot,
		WinTenMissionsPerDifficulty,
		CompleteThirtyChallenges,
		CompleteHardNoShieldsNoContinue,
		CompleteStarterMission,
		CompleteEasyMission,
		CompleteMediumMission,
		CompleteHardMission,
		UnboxMaster
	}

	protected DodgeEventType _eventType;
	[SerializeField]
	protected AchievementType _achievementType;



	private void Start()
	{		
		CheckPending();
		ConfigureEvent();
	}

	protected virtual void ConfigureEvent()
	{
		Messenger.AddListener(_eventType , OnEventHappened);
	}

	protected virtual void OnEventHappened()
	{
		Debug.Log("OnEventHappened:"+ _eventType.ToString());
	}

	protected void ReportAchievement(AchievementType pType)
	{
		DodgeAchievementManager.Instance.ReportAchievement(pType , OnAchievementSent);
	}

	private void CheckPending()
	{
		// The pending flag is keyed by the serialized _achievementType, whichever type a subclass
		// actually reported.
		bool pendingValue = PlayerPrefs.GetInt(GetPendingKey() , 0) == 1;
		if (pendingValue)
		{
			ReportAchievement(_achievementType);
		}
	}

	private void OnAchievementSent(bool pResult)
	{
		if (!pResult)
		{
			SetAchievementAsPending();
		} else
		{
			SetAchievementAsCompleted();
		}
	}

	private void SetAchievementAsCompleted()
	{
		PlayerPrefs.SetInt(GetPendingKey(),0);
	}


	private void SetAchievementAsPending()
	{
		PlayerPrefs.SetInt(GetPendingKey() , 1);
	}

	private string GetPendingKey()
	{
		// For example, TravelALot gives "ACHIEVEMENT_PENDING_VALUE_TRAVELALOT".
		return "ACHIEVEMENT_PENDING_VALUE_" + _achievementType.ToString().ToUpper();
	}

}
