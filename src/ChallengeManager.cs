/*
 * Keeps a persisted set of three challenges picked from a serialized pool, tracks which of them
 * are completed, and pays a reward once all three are done. Awake restores the slots, the
 * completion flags, the next-set time and the awaiting flags from PlayerPrefs, or generates a
 * fresh set. Challenges call IsActiveChallenge and CompleteChallenge. When every slot is complete,
 * _awaitingRedeem is set; GetReward pays out and sets _awaitingRefresh. Update then keeps calling
 * RefreshPostReward until the next-set time passes, and at that point it levels up the old
 * challenges and replaces the set. The reward depends on _missionSetNumber, which grows only on a
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChallengeManager : MonoBehaviour
{

	public BaseChallenge[] ActiveChallenges
	{
		get{ return _activeChallenges; }
		set{ _activeChallenges = value; }
	}
	public bool[] CompletedChallenges
	{
		get{ return _completedChallenges; }
		set{ _completedChallenges = value; }
	}
	public static ChallengeManager Instance
	{
		get{ return _instance; }
	}

	//durations
	const float NUMBER_OF_HOURS_BETWEEN_SETS = 24;
	/// <summary>
	/// The slot count. The three slot keys, the three flag keys and the hard-coded indices 0 to 2
	/// in saving and analytics all assume exactly three.
	/// </summary>
	const int NUMBER_OF_CHALLENGES = 3;

	const string CHALLENGE_SLOT_1_KEY = "Challenge_Slot_1";
	const string CHALLENGE_SLOT_2_KEY = "Challenge_Slot_2";
	const string CHALLENGE_SLOT_3_KEY = "Challenge_Slot_3";

	const string CHALLENGE_FLAG_1_KEY = "Challenge_Flag_1";
	const string CHALLENGE_FLAG_2_KEY = "Challenge_Flag_2";
	const string CHALLENGE_FLAG_3_KEY = "Challenge_Flag_3";

	const string MISSION_SET_NUMBER_KEY = "Mission_Set_Number";
	/// <summary>
	/// Holds DateTime.ToBinary as a decimal string, because PlayerPrefs has no long type.
	/// </summary>
	const string CHALLENGE_NEXT_SET_DATE_KEY = "Challenge_Next_Set_Date";

	const string AWAITING_REDEEM_KEY = "Challenge_Awaiting_Redeem";
	const string AWAITING_REFRESH_KEY = "Challenge_Awaiting_Refresh";

	/// <summary>
	/// The coin reward is BASE_COIN_REWARD plus REWARD_COIN_STEP per set number, clamped to
	/// MAX_COIN_REWARD.
	/// </summary>
	const int BASE_COIN_REWARD = 100;
	const int MAX_COIN_REWARD = 500;
	const int REWARD_COIN_STEP = 10;

	const int NUMBER_REWARD_GEMS = 10;

	[SerializeField]
	ChallengesScreen _challengesScreen;

	[SerializeField]
	List<BaseChallenge> _possibleChallenges;
	/// <summary>
	/// Slot i of _activeChallenges pairs with flag i of _completedChallenges, and the slots hold
	/// references taken from _possibleChallenges.
	/// </summary>
	BaseChallenge[] _activeChallenges;
	bool[] _completedChallenges;

	int _missionSetNumber;

	static ChallengeManager _instance;

	/// <summary>
	/// Set once all slots are complete and cleared by GetReward; stored in PlayerPrefs as 0 or 1.
	/// </summary>
	bool _awaitingRedeem;
	/// <summary>
	/// Set after a payout and cleared when the next set is generated after _nextSetDate.
	/// </summary>
	bool _awaitingRefresh;

	/// <summary>
	/// The local time after which the next set may be generated; AwaitingNewSet compares against
	/// it.
	/// </summary>
	DateTime _nextSetDate;

	void Awake ()
	{
		// The first instance survives scene loads. Later copies destroy themselves and return
		// before touching any state.
		if (_instance == null) 
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		_activeChallenges = new BaseChallenge[NUMBER_OF_CHALLENGES];
		_completedChallenges = new bool[NUMBER_OF_CHALLENGES];

		// Every pool challenge is initialized, not only the active ones, and this happens before
		// any slot is restored.
		InitializeAllChallenges();

		_missionSetNumber = PlayerPrefs.GetInt( MISSION_SET_NUMBER_KEY, 0 );
		long nextSetDateLong = System.Convert.ToInt64(PlayerPrefs.GetString( CHALLENGE_NEXT_SET_DATE_KEY, "-1" ));
		// The "-1" default marks a first run; using the current time makes a set available
		// straight away.
		if( nextSetDateLong == -1 )
		{
			_nextSetDate = DateTime.Now;
		}
		else
		{
			_nextSetDate = DateTime.FromBinary( nextSetDateLong );
		}

		// The awaiting flags load before LoadInfo, because LoadInfo reads _awaitingRedeem.
		LoadAwaitingFlags();

		string challenge1Raw = PlayerPrefs.GetString( CHALLENGE_SLOT_1_KEY, string.Empty );
		string challenge2Raw = PlayerPrefs.GetString( CHALLENGE_SLOT_2_KEY, string.Empty );
		string challenge3Raw = PlayerPrefs.GetString( CHALLENGE_SLOT_3_KEY, string.Empty );

		// If any single slot is missing, the other two are discarded and a whole new set is
		// generated.
		if( challenge1Raw == string.Empty || challenge2Raw == string.Empty || challenge3Raw == string.Empty )
		{
			//generate new challenges
			GetNewChallenges();
		}
		else
		{
			LoadInfo();
		}
	}

	void UpdateNextDate()
	{
		// The next set unlocks NUMBER_OF_HOURS_BETWEEN_SETS hours from now, e.g. 24 hours after
		// generation.
		_nextSetDate = DateTime.Now.AddHours( NUMBER_OF_HOURS_BETWEEN_SETS );
		// When no date has been stored yet, the first set's timer is set to now instead.
		if( !PlayerPrefs.HasKey( CHALLENGE_NEXT_SET_DATE_KEY ) )
		{
			_nextSetDate = DateTime.Now;
		}
		PlayerPrefs.SetString( CHALLENGE_NEXT_SET_DATE_KEY, _nextSetDate.ToBinary().ToString() );
	}

	public bool IsActiveChallenge( BaseChallenge pChallenge )
	{
		bool isActiveChallenge = false;
		// A challenge counts as active when it sits in a slot by reference and is not flagged
		// complete; a pool challenge in no slot returns false.
		int slotIndex = Array.IndexOf( _activeChallenges, pChallenge );
		if( slotIndex > -1 )
		{
			if( !_completedChallenges[slotIndex] )
			{
				isActiveChallenge = true;
			}
		}

		return isActiveChallenge;
	}

	public string GetTimeLeftString()
	{
		TimeSpan timeLeft = _nextSetDate - DateTime.Now;
		// Only the hours, minutes and seconds are kept, e.g. 5 h 3 min 2.7 s gives "05:03:02".
		TimeSpan displayTime = new TimeSpan( timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds );
		return displayTime.ToString();
	}

	public void ShowIfAwaiting()
	{
		if( _awaitingRedeem )
		{
			ShowChallengesScreen();
		}
	}

	public void CompleteChallenge( BaseChallenge pChallengeCompleted )
	{
		// The notification is shown before the slot check, for whatever challenge is passed in.
		Notifications.NotificationManager.Show( Notifications.NotificationType.TaskCompleted, pChallengeCompleted.GetSimpleDescriptionStringChallenge(), 3f );
		for(int i=0; i < NUMBER_OF_CHALLENGES; ++i )
		{
			// Slots are matched by challenge type, not by reference. Completed slots are skipped,
			// so each slot broadcasts ChallengeCompleted at most once.
			if( _activeChallenges[i].GetChallengeType() == pChallengeCompleted.GetChallengeType() && !_completedChallenges[i])
			{
				Debug.Log("Challenge was completed");
				_completedChallenges[i] = true;
				Messenger.Broadcast(DodgeEventType.ChallengeCompleted);
			}
		}

		// The flags are saved before the all-complete check, which then saves _awaitingRedeem as
		// well.
		SaveInfo();

		if( CheckCompletedChallengesStatus() )
		{
			Notifications.NotificationManager.Show( Notifications.NotificationType.ChallengeCompleted, LocalizationManager.Instance.GetTranslation( "ALL_CHALLENGES_NOTIFICATION" ), 3f );
		}
	}

	bool CheckCompletedChallengesStatus()
	{
		bool missionComplete = true;
		// The loop stops at the first incomplete slot, so missionComplete ends true only when all
		// three flags are true.
		for(int i=0; i < NUMBER_OF_CHALLENGES && missionComplete; ++i )
		{
			missionComplete = _completedChallenges[i];
		}
		// As a side effect, the set is marked as awaiting redeem and that flag is saved.
		if( missionComplete )
		{
			_awaitingRedeem = true;
			SaveAwaitingFlags();
		}
		return missionComplete;
	}

	public bool AwaitingRedeem()
	{
		return _awaitingRedeem;
	}

	public bool AwaitingNewSet()
	{
		return DateTime.Now < _nextSetDate;
	}

	public bool AwaitingRefresh()
	{
		return _awaitingRefresh;
	}

	public void GetReward()
	{
		// The guard makes repeat calls after a payout do nothing.
		if(_awaitingRedeem)
		{
			_awaitingRedeem = false;
			// Analytics and payout both call CalculateReward before RefreshPostReward increments
			// _missionSetNumber, so they report and pay the same reward.
			AnalyticsRedeemedChallenges();
			AwardReward();
			// _awaitingRefresh is saved before the refresh attempt, so a pending refresh survives
			// a restart.
			_awaitingRefresh = true;
			SaveAwaitingFlags();
			// Refreshes at once if the next-set time has already passed; doing so clears
			// _awaitingRefresh.
			RefreshPostReward();
			// If the refresh is still pending, the timer is running, and the notification is
			// scheduled for the seconds left until _nextSetDate.
			if(_awaitingRefresh)
			{
				TimeSpan timeLeft = _nextSetDate - DateTime.Now;
				CreateNotification( timeLeft.TotalSeconds );
			}
		}
	}

	public void CreateNotification( double pSecondsOffset )
	{
		string title = LocalizationManager.Instance.GetTranslation( "POP_NOTIFICATION_TITLE" );
		string message = LocalizationManager.Instance.GetTranslation("CHALLENGES_POP_NOTIFICATION_MESSAGE");

		int icon = 20;
		
		var notificationParams = new Assets.SimpleAndroidNotifications.NotificationParams
		{
			Id = -2, //DO NOT TOUCH THIS ON THE ANDROID SO THERE ONLY EXISTS ONE CHALLENGES NOTIFICATION
			Delay = TimeSpan.FromSeconds( pSecondsOffset ),
			Title = title,
			Message = message,
			Ticker = "Ticker",
			Sound = true,
			Vibrate = true,
			Vibration = new [] { 500, 500, 500, 500, 500, 500 },
			Light = true,
			LightOnMs = 1000,
			LightOffMs = 1000,
			LightColor = Color.red,
			SmallIcon = (Assets.SimpleAndroidNotifications.NotificationIcon) icon,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon",
			ExecuteMode = Assets.SimpleAndroidNotifications.NotificationExecuteMode.Inexact,
			CallbackData = "notification created at " + DateTime.Now,
		};
		
		Assets.SimpleAndroidNotifications.NotificationManager.SendCustom( notificationParams );
	}

	void LoadAwaitingFlags()
	{
		// Missing keys read as 0, so both flags start false on a first run.
		_awaitingRedeem = PlayerPrefs.GetInt( AWAITING_REDEEM_KEY ) == 1;
		_awaitingRefresh = PlayerPrefs.GetInt( AWAITING_REFRESH_KEY ) == 1;
	}

	void SaveAwaitingFlags()
	{
		int redeemValue = 0;
		int refreshValue = 0;
		if( _awaitingRedeem )
		{
			redeemValue = 1;
		}
		if( _awaitingRefresh )
		{
			refreshValue = 1;
		}

		PlayerPrefs.SetInt( AWAITING_REDEEM_KEY, redeemValue );
		PlayerPrefs.SetInt( AWAITING_REFRESH_KEY, refreshValue );
	}

	void RefreshPostReward()
	{
		// Runs only after a payout and only once _nextSetDate is reached. Because Update calls it
		// every frame, it fires on the first frame after that time.
		if( _awaitingRefresh && !AwaitingNewSet() )
		{			
			// The flags are cleared before the new set is picked, so the new slots start
			// incomplete.
			ResetCompletedFlags();
			// Levels up the outgoing challenges, then picks a new set; that step also saves the
			// slots and restarts the timer.
			CompleteAndRefreshChallenges();
			// The set number grows only here, which moves the reward formula forward.
			_missionSetNumber++;
			PlayerPrefs.SetInt( MISSION_SET_NUMBER_KEY, _missionSetNumber );
			PlayerPrefs.Save();
			_awaitingRefresh = false;
			SaveAwaitingFlags();
			Notifications.NotificationManager.Show( Notifications.NotificationType.TaskCompleted, LocalizationManager.Instance.GetTranslation("NEW_CHALLENGES_NOTIFICATION"), 3f );
			Messenger.Broadcast(DodgeEventType.ChallengesRefreshed);
		}
	}

	void AnalyticsRedeemedChallenges()
	{
		Dictionary< string, object > eventParams = new Dictionary<string, object>();
		Reward reward = CalculateReward();
		eventParams.Add("rewardType", reward.type.ToString());
		eventParams.Add("rewardAmount", reward.amount);
		eventParams.Add("challenge1", _activeChallenges[0].GetSimpleDescriptionStringChallenge() );
		eventParams.Add("challenge2", _activeChallenges[1].GetSimpleDescriptionStringChallenge() );
		eventParams.Add("challenge3", _activeChallenges[2].GetSimpleDescriptionStringChallenge() );
		eventParams.Add("missionSetNumber", _missionSetNumber);
		AnalyticsManager.Instance.CreateAndSubmitEvent("redeemedChallenges", eventParams);
	}

	void AwardReward()
	{
		Reward reward = CalculateReward();
		if( reward.type == Reward.RewardType.Coins )
		{
			Monetization.InventoryController.Instance.UpdateInventory(reward.amount, Monetization.InventoryItemType.Coins, "Completed challenge set", "Challenges");
			AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Challenge Set Reward", AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, reward.amount, "ChallengesScreen");
			Notifications.NotificationManager.Show( Notifications.NotificationType.CoinReward, string.Empty + reward.amount + " " + LocalizationManager.Instance.GetTranslation("COINS_REWARDED") + "!", 3f );
		}
		else if( reward.type == Reward.RewardType.Gems )
		{
			Monetization.InventoryController.Instance.UpdateInventory(reward.amount, Monetization.InventoryItemType.Gems, "Completed challenge set", "Challenges");
			AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Challenge Set Reward", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, reward.amount, "ChallengesScreen");
			Notifications.NotificationManager.Show( Notifications.NotificationType.GemReward, string.Empty + reward.amount + " " + LocalizationManager.Instance.GetTranslation("GEMS_REWARDED") + "!", 3f );
		}
	}

	const int CHALLENGES_GEMS_REWARD_FREQUENCY_DEFAULT = 2;
	public Reward CalculateReward()
	{
		Reward reward = new Reward();
		// Gems are given on every Nth set, with N read from the backend (default 2). For example,
		// with N = 2: set 0 gives 10 gems; set 3 gives 100 + 10 × 3 = 130 coins; set 51 gives 610,
		// clamped to 500 coins.
		if( _missionSetNumber % BackendGameData.Instance.GetIntKey( BackendGameData.Variables.CHALLENGES_GEMS_REWARD_FREQUENCY, CHALLENGES_GEMS_REWARD_FREQUENCY_DEFAULT ) == 0 )
		{
			reward.type = Reward.RewardType.Gems;
			reward.amount = NUMBER_REWARD_GEMS;
		}
		else
		{
			reward.type = Reward.RewardType.Coins;
			reward.amount = BASE_COIN_REWARD + (REWARD_COIN_STEP * _missionSetNumber);
			reward.amount = Mathf.Clamp( reward.amount, BASE_COIN_REWARD, MAX_COIN_REWARD );
		}
		return reward;
	}

	void CompleteAndRefreshChallenges()
	{
		for(int i=0 ; i < NUMBER_OF_CHALLENGES; ++i )
		{
			// The level rises before the reset. Because GetNewChallenges sorts by ascending level,
			// a levelled-up challenge sorts later and less advanced ones are preferred next time.
			_activeChallenges[i].IncreaseLevel();
			_activeChallenges[i].ResetChallenge();
		}
		GetNewChallenges();
	}

	[SerializeField]
	BaseChallenge.ChallengeType[] _filteredChallengesTypes;
	/// <summary>
	/// A linear scan; types listed in the serialized _filteredChallengesTypes are never offered.
	/// </summary>
	bool IsOnFilteredList( BaseChallenge.ChallengeType pType )
	{
		for( int i = 0; i < _filteredChallengesTypes.Length; ++i )
		{
			if( _filteredChallengesTypes[i] == pType )
			{
				return true;
			}
		}
		return false;
	}

	void GetNewChallenges()
	{
		// Takes the pool minus filtered types and sorts it by level, then by category, so the
		// least advanced challenges are picked first.
		List< BaseChallenge > copyThenSort = new List<BaseChallenge>();
		for(int i=0; i < _possibleChallenges.Count; ++i )
		{
			if( !IsOnFilteredList( _possibleChallenges[i].GetChallengeType() ) )
			{
				copyThenSort.Add ( _possibleChallenges[i] );
			}
		}
		copyThenSort.Sort(delegate(BaseChallenge p1, BaseChallenge p2){
			int diff = p1.GetLevel() - p2.GetLevel();
			if( diff == 0 )
			{
				return p1.GetChallengeCategory() - p2.GetChallengeCategory();
			}
			return diff;
		});

		// A fresh array, so CategoryContainedInActiveChallenges sees only the slots filled in this
		// pass.
		_activeChallenges = new BaseChallenge[NUMBER_OF_CHALLENGES];
		int slot = 0;
		for(int i = 0; i < copyThenSort.Count; ++i )
		{
			// Allows one challenge per category. For example, sorted A (cat 0), B (cat 0), D (cat
			// 2), C (cat 1) fills the slots with A, D and C and skips B.
			if( !CategoryContainedInActiveChallenges( copyThenSort[i].GetChallengeCategory() ) )
			{
				_activeChallenges[slot] = copyThenSort[i];
				slot++;
			}
			if( slot == NUMBER_OF_CHALLENGES)
			{
				break;
			}
		}
		// Reset, save and timer restart happen for every new set, including the one generated on a
		// first run.
		ResetActiveChallenges();
		SaveInfo();
		UpdateNextDate();
	}

	bool CategoryContainedInActiveChallenges( BaseChallenge.ChallengeCategory pCategory )
	{
		bool contains = false;
		for(int i=0; i < NUMBER_OF_CHALLENGES && !contains; ++i )
		{
			// Null slots are skipped while the set is still being filled.
			if( _activeChallenges[i] != null )
			{
				contains = _activeChallenges[i].GetChallengeCategory() == pCategory;
			}
		}
		return contains;
	}
	
	void Update()
	{
		// Polling each frame lets a pending set refresh as soon as the wait ends, with no player
		// action.
		RefreshPostReward();
	}

	public void DoCompleteChallenges()
	{
	}

	public void ShowChallengesScreen()
	{
		_challengesScreen.ShowScreen();
	}

	/// <summary>
	/// Functions to let each challenge initialize.
	/// </summary>
	void InitializeAllChallenges()
	{
		for(int i=0; i < _possibleChallenges.Count; ++i )
		{
			_possibleChallenges[i].InitializeChallenge();
		}
	}
	void InitializeActiveChallenges()
	{
		for(int i=0; i < _activeChallenges.Length; ++i )
		{
			_activeChallenges[i].InitializeChallenge();
		}
	}

	/// <summary>
	/// Functions to let each challenge evaluate itself.
	/// </summary>
	void EvaluateActiveChallenges()
	{
		for(int i=0; i < _activeChallenges.Length; ++i )
		{
			_activeChallenges[i].EvaluateChallenge();
		}
	}
	/// <summary>
	/// Function to reset all of the active challenges
	/// </summary>
	void ResetActiveChallenges()
	{
		for(int i=0; i < _activeChallenges.Length; ++i )
		{
			_activeChallenges[i].ResetChallenge();
		}
	}

	void SaveInfo()
	{
		SaveCurrentChallenges();
		SaveCurrentChallengesFlags();
	}

	void SaveCurrentChallenges()
	{
		// Slots are stored by enum name, and LoadChallenge maps each name back to the pool entry
		// of that type.
		PlayerPrefs.SetString( CHALLENGE_SLOT_1_KEY, _activeChallenges[0].GetChallengeType().ToString() );
		PlayerPrefs.SetString( CHALLENGE_SLOT_2_KEY, _activeChallenges[1].GetChallengeType().ToString() );
		PlayerPrefs.SetString( CHALLENGE_SLOT_3_KEY, _activeChallenges[2].GetChallengeType().ToString() );
	}

	void SaveCurrentChallengesFlags()
	{
		PlayerPrefs.SetInt( CHALLENGE_FLAG_1_KEY, _completedChallenges[0] ? 1 : 0 );
		PlayerPrefs.SetInt( CHALLENGE_FLAG_2_KEY, _completedChallenges[1] ? 1 : 0 );
		PlayerPrefs.SetInt( CHALLENGE_FLAG_3_KEY, _completedChallenges[2] ? 1 : 0 );
	}

	void LoadInfo()
	{
		LoadCurrentChallenges();
		LoadCurrentChallengeFlags();
		// Re-checks completion with the loaded flags; this can set and save _awaitingRedeem but
		// never clears it.
		if(_awaitingRedeem)
		{
			CheckCompletedChallengesStatus();
		}	
	}

	void LoadCurrentChallengeFlags()
	{
		LoadChallengeFlag( CHALLENGE_FLAG_1_KEY, 0 );
		LoadChallengeFlag( CHALLENGE_FLAG_2_KEY, 1 );
		LoadChallengeFlag( CHALLENGE_FLAG_3_KEY, 2 );
	}

	void LoadCurrentChallenges()
	{
		bool allActiveChallengesLoaded = true;
		// The load call sits on the left of &&, so every slot is attempted even after an earlier
		// one fails.
		allActiveChallengesLoaded = LoadChallenge( CHALLENGE_SLOT_1_KEY, 0 ) && allActiveChallengesLoaded;
		allActiveChallengesLoaded = LoadChallenge( CHALLENGE_SLOT_2_KEY, 1 ) && allActiveChallengesLoaded;
		allActiveChallengesLoaded = LoadChallenge( CHALLENGE_SLOT_3_KEY, 2 ) && allActiveChallengesLoaded;

		if(!allActiveChallengesLoaded)
		{
			Debug.Log("Couldnt load challenges correctly, getting new challenges.");
			// A single failed slot replaces the whole set.
			GetNewChallenges();
		}
	}

	void LoadChallengeFlag( string pPlayerPrefsKey, int pActiveChallengeFlagSlot )
	{
		// A missing key reads as 0, which means not completed.
		bool flag = PlayerPrefs.GetInt( pPlayerPrefsKey ) == 1 ? true : false;
		_completedChallenges[ pActiveChallengeFlagSlot ] = flag;
	}

	bool LoadChallenge( string pPlayerPrefsKey, int pActiveChallengeSlot )
	{
		bool success = false;
		string activeChallengeType = PlayerPrefs.GetString( pPlayerPrefsKey, string.Empty );
		if( activeChallengeType != string.Empty )
		{
			BaseChallenge.ChallengeType playerPrefsChallengeType = BaseChallenge.ChallengeType.CloseOnesCumulative;
			bool parseValid = true;
			try
			{
				// Enum.Parse throws on a name that is not in ChallengeType; the exception is
				// caught and the slot fails.
				playerPrefsChallengeType = (BaseChallenge.ChallengeType)Enum.Parse( typeof( BaseChallenge.ChallengeType ), activeChallengeType );
			}
			catch( Exception )
			{
				Debug.LogError("Could not parse challenge.");
				parseValid = false;
			}

			if( parseValid )
			{
				//now create the challenge associated with this challenge type first. search through the list of possibilities.
				for(int i=0; i < _possibleChallenges.Count; ++i )
				{
					// There is no break, so if several pool entries share the type, the last one
					// gets the slot.
					if( _possibleChallenges[i].GetChallengeType() == playerPrefsChallengeType )
					{
						_activeChallenges[ pActiveChallengeSlot ] = _possibleChallenges[i];
						success = true;
					}
				}
			}
		}
		else
		{
			Debug.LogError("Could not find challenge playerpref.");
		}
		
		return success;
	}

	void ResetCompletedFlags()
	{
		for(int i=0; i < NUMBER_OF_CHALLENGES; ++i)
		{
			_completedChallenges[i] = false;
		}
	}

	/// <summary>
	/// Builds and submits a "challenges" analytics event from the arguments; the amount sent is
	/// pRewardAmount, not pReward.amount.
	/// </summary>
	void AnalyticsForChallenge( string pChallengeName, bool pChallengeCompleted, bool pRewardRedeemed, bool pRewardPending, Reward pReward, int pRewardAmount )
	{
		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams.Add("challengeName", pChallengeName);
		eventParams.Add("challengeCompleted", pChallengeCompleted);
		eventParams.Add("rewardRedeemed", pRewardRedeemed);
		eventParams.Add("rewardPending", pRewardPending);
		eventParams.Add("rewardType", pReward.type.ToString() );
		eventParams.Add("rewardAmount", pRewardAmount);
		AnalyticsManager.Instance.CreateAndSubmitEvent("challenges", eventParams);
	}
}

/// <summary>
/// A plain holder for a reward's kind and amount, filled by CalculateReward.
/// </summary>
public class Reward
{ 
	public enum RewardType
	{
		Coins,
		Gems
	}
	public RewardType type;
	public int amount;
}
