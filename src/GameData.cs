/*
 * Holds the player's saved progress as one serializable object: coin and gem balances, best scores
 * and distances, account-link flags, mission unlocks, four workbenches, four squad slots,
 * purchased SKUs and per-character revive state. Character ownership lives in a static XML
 * document of character tags, where each tag's "number" attribute counts owned copies.
 * LoadCharacterData or ReadCharacterInventory must fill that document before a GameData is
 * constructed, because the constructor reads it. Unlock and remove operations edit the XML and
 * write its text back to PlayerPrefs, and dirty flags such as CharactersDataWasChanged and
 * CurrencyDataWasChanged record what changed. Several members go through the static
 * currentGameData instance instead of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Monetization;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class GameData
{
	/// <summary>
	/// Signature of the callback held in onCharactersUpdate, which UnlockCharacter invokes after
	/// every unlock that is not an initial one.
	/// </summary>
	public delegate void OnCharactersUpdate();

	/// <summary>
	/// PlayerPrefs key that DisableTutorial sets to 1.
	/// </summary>
	private static string TUTORIAL_KEY = "Tutorial";
	/// <summary>
	/// When true, ShowTutorial reports true even if the stored _showTutorial flag is false.
	/// </summary>
	private static bool TESTING_TUTORIAL = false;

	public static bool DISABLE_TUTORIAL = false;

	/// <summary>
	/// Static and shared by every instance. It is null-checked before it is invoked, so leaving it
	/// unassigned is allowed.
	/// </summary>
	public static OnCharactersUpdate onCharactersUpdate;

	/// <summary>
	/// PlayerPrefs int that UnlockCharacter sets to 1 once the player owns two or more copies in
	/// total. No code here sets it back to 0 except the PlayerPrefs.DeleteAll in ResetData.
	/// </summary>
	public const string WORKBENCH_RESTRICTION_KEY = "WORKBENCH_RESTRICTION_KEY";

	/// <summary>
	/// Serves as both the PlayerPrefs key for the saved XML text and the Resources path of the
	/// bundled default inventory.
	/// </summary>
	private const string LOCAL_CHARACTERS_DATA_PATH = "CharactersInventory";

	/// <summary>
	/// Static, so every GameData instance shares one character inventory. It stays null until
	/// ReadCharacterInventory runs.
	/// </summary>
	private static XMLReader _charactersXML;

	/// <summary>
	/// Fallback id that SelectedCharacter uses when the stored id does not resolve. The constructor
	/// and ResetData use "base" instead.
	/// </summary>
	private const string DEFAULT_CHARACTER = "rc1";
	/// <summary>
	/// The shared instance. UnlockCharacter and GetReviveCost read through it even when called on
	/// another instance.
	/// </summary>
	public static GameData currentGameData;
	/// <summary>
	/// Static cache for SelectedCharacter. It is rebuilt whenever its id no longer matches
	/// _selecteCharacterId.
	/// </summary>
	public static Characters.CharacterData selectedCharacterData;
	private int _maxScoreCommon;
	private int _maxScoreRare;
	private int _maxScoreEpic;
	private int _maxScoreLegendary;
	private int _maxScoreMaster;
	public const int MIN_CHARACTERS_TO_SHOW_ACCOUNT_MESSAGE = 5;
	private const string REVIVAL_DATE_CHARACTER_SUFFIX = "REVIVAL_DATE_OF_";
	private string playerName = "player";
	/// <summary>
	/// Exposed through UnlockedCharacters. The XML-based unlock and count methods in this class
	/// neither read nor write it.
	/// </summary>
	private Dictionary<string, int> _playerUnlockedCharacters = new Dictionary<string, int>();
	private string _selecteCharacterId = DEFAULT_CHARACTER;
	private bool _showTutorial = true;
	/// <summary>
	/// Filled with four entries by the constructor. Index 0 starts unlocked.
	/// </summary>
	private List<WorkBenchData> _workbenches = new List<WorkBenchData>();
	/// <summary>
	/// Filled with four entries by the constructor. Index 0 is force-enabled and holds "base".
	/// </summary>
	private List<SquadSlot> _squadSlots = new List<SquadSlot>();
	private List<string> _purchasdSkus = new List<string>();
	/// <summary>
	/// Keyed by character id, with one entry per XML character tag present at construction. The
	/// indexer lookups below throw KeyNotFoundException for any id missing at that time.
	/// </summary>
	private Dictionary<string, CharacterAliveData> _characterAliveDatas = new Dictionary<string, CharacterAliveData>();
	private int _maxScoreOnRegionalLeaderboard;
    private int _maxDistanceOnRegionalLeaderboard;
	private int _maxScore;
    private int _maxDistance;
	private int _lastScore;
    private int _lastDistance;
    private int _coinsBalance;
	private int _gemsBalance;
	private bool _hasToSendInitialBalanceAnalytics;
	private int _shieldsBalance;
	private int _currentProgress;
	/// <summary>
	/// The value CurrentProgress held before its most recent assignment.
	/// </summary>
	private int _oldProgress;
	private int _oldCoinsBalance;
	private int _oldGemsBalance;
	private int _currentTutorialWave;
	private int _oldCoinBalance;
	private bool _usingPlayFabAccount;
	private string _playfabSessionTicket;
	private string _playfabUserId;
	private string _playFabUserName;
	private string _playFabPassword;
	private string _facebookId;
	private string _facebookUserName;
	private string _advertisingIdentifier;
	private int _bestScorePelratraId;
    private int _bestDistancePelratraId;
	private bool _showLinkAccountMessage = false;
	private bool _linkAccountMessageWasDisplayed = false;
	private bool _charactersDataWasChanged = false;
	private bool _currencyDataWasChanged = false;
	private bool _linkedToGooglePlay;
	private bool _linkedToGameCenter;
	private bool _linkedToFacebook;
	private string _facebookAuthenticationToken;
	private string _displayName = string.Empty;
	private string _customId = string.Empty;
	private bool _usingSocialBackend;
	private UserAccountInfo _userPlayFabInfo;
	private bool _starterMissionUnlocked = false;
	private bool _desertMissionUnlocked = false;
	private bool _snowMissionUnlocked = false;
	private bool _lavaMissionUnlocked = false;
	private string _countryCode;
	private string _continentZone;
	private string _notificationsDeviceToken = string.Empty;
	private bool _registerForNotification;
	private bool _registerNativeNotications;
	private bool _maxScoreChanged;
    private bool _maxDistanceChanged;
	
	private bool _purchasesWereUpdated;

	private Rays.GameMode _fillingGameMode = Rays.GameMode.MissionStarter;
	private bool _displayedLastGameModeFill = true;

	/// <summary>
	/// Requires _charactersXML to be loaded. With it null, reading Children throws
	/// NullReferenceException.
	/// </summary>
	public GameData()
	{
		_displayedLastGameModeFill = true;
		_fillingGameMode = Rays.GameMode.MissionStarter;
		_selecteCharacterId = "base";
		// The best score is stored as a float and truncated toward zero, so a stored 1234.9
		// becomes 1234.
		_maxScore = (int)PlayerPrefs.GetFloat("MAX_SCORE", 0f);

		for (int i=0;i!=4;i++)
		{
			_workbenches.Add(new WorkBenchData());
		}

		_workbenches[0].IsUnlocked = true;

		for (int i=0;i!=4;i++)
		{
			_squadSlots.Add(new SquadSlot());
		}

		_squadSlots[0].WasForceEnabled = true;
		_squadSlots[0].AssignCharacter("base");

		// Dictionary.Add throws ArgumentException if two character tags share an id.
		List<XMLTag> characters = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0;i!= characters.Count;i++)
		{
			string id = characters[i].GetStringAttribute("id");
			_characterAliveDatas.Add(id,new CharacterAliveData(id));
		}

		// A new profile starts with the inventory's initial coin and gem amounts and is flagged to
		// report that starting balance to analytics.
		_coinsBalance = InventoryController.INITIAL_NUMBER_OF_COINS;
		_gemsBalance = InventoryController.INITIAL_NUMBER_OF_GEMS;
		_hasToSendInitialBalanceAnalytics = true;
	}
	public int MaxScoreCommon
	{
		get { return _maxScoreCommon; }
	}

	public int MaxScoreRare
	{
		get { return _maxScoreRare; }
	}

	public int MaxScoreEpic
	{
		get { return _maxScoreEpic; }
	}

	public int MaxScoreLegendary
	{
		get { return _maxScoreLegendary; }
	}

	public int MaxScoreMaster
	{
		get { return _maxScoreMaster; }
	}

	public int MaxScoreOnRegionalLeaderboard
	{
		get { return _maxScoreOnRegionalLeaderboard; }
		set { _maxScoreOnRegionalLeaderboard = value; }
	}

    public int MaxDistanceOnRegionalLeaderboard
    {
        get { return _maxDistanceOnRegionalLeaderboard; }
        set { _maxDistanceOnRegionalLeaderboard = value; }
    }

    public int BestScorePelratraId
	{
		get { return _bestScorePelratraId; }
		set { _bestScorePelratraId = value; }
	}

    public int BestDistancePelratraId
    {
        get { return _bestDistancePelratraId; }
        set { _bestDistancePelratraId = value; }
    }

	public bool RegisteredForPlayfabNotification
	{
		get { return _registerForNotification; }
		set {
			_registerForNotification = value;
		}
	}

	public bool RegisterNativeNotications
	{
		// The getter is true if either this flag or the PlayFab registration flag is set.
		get { return _registerNativeNotications || RegisteredForPlayfabNotification; }
		set
		{
			_registerNativeNotications = value;
		}
	}

	public string NotificationsDeviceToken
	{
		get { return _notificationsDeviceToken; }
		set {
			_notificationsDeviceToken = value;
		}
	}

	public string CountryCode
	{
		set { _countryCode = value; }
		get { return _countryCode; }
	}

	public string ContinentZone
	{
		set { _continentZone = value; }
		get { return _continentZone; }
	}

	public string FacebookId
	{
		get { return _facebookId; }
		set { _facebookId = value; }
	}

	/// <summary>
	/// The setter saves the whole profile at once through SaveLoadManager.Save, as do the
	/// LinkedToGameCenter and LinkedToFacebook setters.
	/// </summary>
	public string FacebookAuthenticationToken
	{
		get { return _facebookAuthenticationToken; }
		set { 
			_facebookAuthenticationToken = value;
			SaveLoadManager.Save();
		}
	}

	public string DisplayName
	{
		get { return _displayName; }
		set { _displayName = value; }
	}

	public string CustomId
	{
		get { return _customId; }
		set { _customId = value; }
	}

	public string FacebookUserName
	{
		get { return _facebookUserName; }
		set { _facebookUserName = value; }
	}

	public bool DesertMissionUnlocked
	{
		get { return _desertMissionUnlocked;  }
		set { _desertMissionUnlocked = value;  }
	}

	public bool StarterMissionUnlocked
	{
		get { return _starterMissionUnlocked;  }
		set { _starterMissionUnlocked = value;  }
	}

	public bool SnowMissionUnlocked
	{
		get { return _snowMissionUnlocked;  }
		set { _snowMissionUnlocked = value;  }
	}

	public bool LavaMissionUnlocked
	{
		get { return _lavaMissionUnlocked;  }
		set { _lavaMissionUnlocked = value;  }
	}

	public bool LinkedToGameCenter
	{
		get { return _linkedToGameCenter;  }
		set { 
			_linkedToGameCenter = value;
			SaveLoadManager.Save();
		}
	}

	public bool LinkedToFacebook
	{
		get { return _linkedToFacebook; }
		set { 
			_linkedToFacebook = value;
			SaveLoadManager.Save();
		}
	}

	public bool UsingSocialBackend
	{
		get { return _usingSocialBackend; }
		set { _usingSocialBackend = value; }
	}

	public List<string> PurchasdSkus
	{
		get { return _purchasdSkus; }
	}

	public bool LinkedToGooglePlay
	{
		get { return _linkedToGooglePlay; }
		set
		{
			_linkedToGooglePlay = true;
			SaveLoadManager.Save();
		}
	}

	public string PlayFabUserName
	{
		get { return _playFabUserName; }
		set { _playFabUserName = value; }
	}

	public string PlayFabPassword
	{
		get { return _playFabPassword; }
		set { _playFabPassword = value; }
	}

	public bool UsingPlayFabAccount
	{
		get { return _usingPlayFabAccount; }
		set { _usingPlayFabAccount = value; }
	}

	public string PlayfabSessionTicket
	{
		get { return _playfabSessionTicket; }
		set { _playfabSessionTicket = value; }
	}

	public UserAccountInfo UserPlayFabInfo
	{
		get { return _userPlayFabInfo; }
		set { _userPlayFabInfo = value; }
	}

	public bool HasToSendInitialBalanceAnalytics
	{
		get { return _hasToSendInitialBalanceAnalytics; }
		set { _hasToSendInitialBalanceAnalytics = value; }
	}

	/// <summary>
	/// Reading normalizes None to MissionStarter and writes that back, so callers never receive
	/// None.
	/// </summary>
	public Rays.GameMode FillingGameMode
	{
		get
		{
			if(_fillingGameMode == Rays.GameMode.None)
			{
				_fillingGameMode = Rays.GameMode.MissionStarter;
			}
			return _fillingGameMode;
		}
		set { _fillingGameMode = value; }
	}

	public bool DisplayedLastGameModeFill
	{
		get { return _displayedLastGameModeFill; }
		set { _displayedLastGameModeFill = value; }
	}

	/// <summary>
	/// Uses the coin balance already clamped to zero or above by CoinsBalance.
	/// </summary>
	public void RecalculateCurrentMissionToFill()
	{
		RecalculateCurrentMissionToFill(CoinsBalance);
	}

	/// <summary>
	/// A workbench counts as free only if it is unlocked and not busy. An empty list gives false.
	/// </summary>
	private bool HasAFreeWorkbench()
	{
		for (int i = 0; i < _workbenches.Count; i++)
		{
			if (_workbenches[i].IsUnlocked && !_workbenches[i].IsBusy)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks only IsUnlocked, so a busy workbench still counts. An empty list gives true.
	/// </summary>
	public bool AreAllWorkbenchesPurchaed()
	{
		for (int i = 0; i < _workbenches.Count; i++)
		{
			if (!_workbenches[i].IsUnlocked)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Every mode first needs a free workbench. Starter then needs nothing more; Easy needs an
	/// alive Common; Medium needs an alive Rare; Hard needs an alive Epic, Legendary or Master. Any
	/// other mode, None included, returns false.
	/// </summary>
	public bool CanPlayGameMode(Rays.GameMode pGameMode)
	{
		if (HasAFreeWorkbench())
		{
			if (pGameMode == Rays.GameMode.MissionStarter)
			{
				return true;
			}

			if (pGameMode == Rays.GameMode.MissionEasy)
			{
				if (CharactersDataSet.Instance.GetCharactersAlife(Characters.CharacterType.Common).Count > 0)
				{
					return true;
				}
			}
			else if (pGameMode == Rays.GameMode.MissionMedium)
			{
				if (CharactersDataSet.Instance.GetCharactersAlife(Characters.CharacterType.Rare).Count > 0)
				{
					return true;
				}
			}
			else if (pGameMode == Rays.GameMode.MissionHard)
			{
				if (CharactersDataSet.Instance.GetCharactersAlife(Characters.CharacterType.Epic).Count > 0 || CharactersDataSet.Instance.GetCharactersAlife(Characters.CharacterType.Legendary).Count > 0
					|| CharactersDataSet.Instance.GetCharactersAlife(Characters.CharacterType.Master).Count > 0)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Uses the same rarity-to-mode mapping as CanPlayGameMode, but checks for unlocked characters
	/// instead of alive ones and ignores workbenches. None and Starter always pass.
	/// </summary>
	public bool AreCharactersUnlockForGameMode(Rays.GameMode pGameMode)
	{
		if (pGameMode == Rays.GameMode.None)
		{
			return true;
		}

		if (pGameMode == Rays.GameMode.MissionStarter)
		{
			return true;
		}

		if (pGameMode == Rays.GameMode.MissionEasy)
		{
			if (IsGameModeAvailableToFill(Characters.CharacterType.Common))
			{
				return true;
			}

			return false;
		}
		else if (pGameMode == Rays.GameMode.MissionMedium)
		{
			if (IsGameModeAvailableToFill(Characters.CharacterType.Rare))
			{
				return true;
			}

			return false;
		}
		else if (pGameMode == Rays.GameMode.MissionHard)
		{
			if (IsGameModeAvailableToFill(Characters.CharacterType.Epic) ||
				IsGameModeAvailableToFill(Characters.CharacterType.Legendary)
				|| IsGameModeAvailableToFill(Characters.CharacterType.Master))
			{
				return true;
			}

			return false;
		}

		return false;
	}

	/// <summary>
	/// Maps modes to the stored flags: Starter to starter, Easy to desert, Medium to snow, Hard to
	/// lava. Unknown modes are false.
	/// </summary>
	public bool IsMissionModeUnlock(Rays.GameMode pGameMode)
	{
		if (pGameMode == Rays.GameMode.None)
		{
			return true;
		}

		if (pGameMode == Rays.GameMode.MissionStarter)
		{
			return _starterMissionUnlocked;
		}

		if (pGameMode == Rays.GameMode.MissionEasy)
		{
			return _desertMissionUnlocked;
		}
		else if (pGameMode == Rays.GameMode.MissionMedium)
		{
			return _snowMissionUnlocked;
		}
		else if (pGameMode == Rays.GameMode.MissionHard)
		{
			return _lavaMissionUnlocked;
		}

		return false;
	}

	/// <summary>
	/// Walks the mission costs upward and picks the band the balance has not yet reached, falling
	/// back to a lower mode when no character of the band's rarity is unlocked. For example, with
	/// costs of 100, 300, 800 and 2000, a balance of 500 is in the medium band. It becomes
	/// MissionMedium if a Rare is unlocked, otherwise MissionEasy because 500 &gt;= 300.
	/// _displayedLastGameModeFill is set to true only when the band's own mode is chosen or the
	/// balance is below the starter cost; fallbacks leave it untouched.
	/// </summary>
	public void RecalculateCurrentMissionToFill(int pCoinsBalance)
	{
		float intialMissionCost = Characters.CharacterData.GetMissionCost(Rays.GameMode.MissionStarter);

		if (pCoinsBalance < intialMissionCost)
		{
			FillingGameMode = Rays.GameMode.MissionStarter;
			_displayedLastGameModeFill = true;
		}

		else
		{
			float easyMissionCost = Characters.CharacterData.GetMissionCost(Rays.GameMode.MissionEasy);

			if (pCoinsBalance < easyMissionCost)
			{
				if (IsGameModeAvailableToFill(Characters.CharacterType.Common))
				{
					FillingGameMode = Rays.GameMode.MissionEasy;
					_displayedLastGameModeFill = true;
				}
				else
				{
					FillingGameMode = Rays.GameMode.MissionStarter;
				}
			}

			else
			{
				float mediumMissionCost = Characters.CharacterData.GetMissionCost(Rays.GameMode.MissionMedium);

	    		if (pCoinsBalance < mediumMissionCost)
				{
					if (IsGameModeAvailableToFill(Characters.CharacterType.Rare))
					{
						FillingGameMode = Rays.GameMode.MissionMedium;
						_displayedLastGameModeFill = true;
					}
					else if (pCoinsBalance >= easyMissionCost)
					{
						FillingGameMode = Rays.GameMode.MissionEasy;
					}
					else
					{
						FillingGameMode = Rays.GameMode.MissionStarter;
					}
				}
				else
				{
					float hardMissionCost = Characters.CharacterData.GetMissionCost(Rays.GameMode.MissionHard);

				 	// A balance at or above the hard mission cost wraps back to MissionStarter, as
				 	// in the final else.
				 	if (pCoinsBalance < hardMissionCost)
					{
						if (IsGameModeAvailableToFill(Characters.CharacterType.Epic) ||
							IsGameModeAvailableToFill(Characters.CharacterType.Legendary) ||
							IsGameModeAvailableToFill(Characters.CharacterType.Master))
						{
							FillingGameMode = Rays.GameMode.MissionHard;
							_displayedLastGameModeFill = true;
						}
						else if (pCoinsBalance >= mediumMissionCost)
						{
							FillingGameMode = Rays.GameMode.MissionMedium;
						}
						else if (pCoinsBalance >= easyMissionCost)
						{
							FillingGameMode = Rays.GameMode.MissionEasy;
						}
						else
						{
							FillingGameMode = Rays.GameMode.MissionStarter;
						}
					}
					else
					{
						FillingGameMode = Rays.GameMode.MissionStarter;
					}
				}
			}
		}
	}

	/// <summary>
	/// True when CharactersDataSet lists at least one unlocked character of the given rarity.
	/// </summary>
	public bool IsGameModeAvailableToFill(Characters.CharacterType pCharacterType)
	{
		return CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, pCharacterType).Count > 0;
	}

	public bool HasLinkedAccount
	{
		get { return _linkedToGooglePlay; }
	}

	public string AdvertisingIdentifier
	{
		get { return _advertisingIdentifier; }
		set { _advertisingIdentifier = value; }
	}

	public string PlayfabUserId
	{
		get { return _playfabUserId; }
		set { _playfabUserId = value; }
	}

	/// <summary>
	/// Re-resolves the cache when it is empty or its id differs from the stored one. If the lookup
	/// yields null, the stored id is replaced with DEFAULT_CHARACTER and that character is
	/// returned.
	/// </summary>
	public Characters.CharacterData SelectedCharacter
	{
		get
		{
			if (selectedCharacterData == null)
			{
				selectedCharacterData = CharactersDataSet.Instance.GetCharacter(_selecteCharacterId);
			}
			else if (selectedCharacterData.id != _selecteCharacterId)
			{
				selectedCharacterData = CharactersDataSet.Instance.GetCharacter(_selecteCharacterId);
			}

			if (selectedCharacterData == null)
			{
				_selecteCharacterId = DEFAULT_CHARACTER;
				selectedCharacterData = CharactersDataSet.Instance.GetCharacter(_selecteCharacterId);
			}

			return selectedCharacterData;
		}
	}

	public bool CharactersDataWasChanged
	{
		get { return _charactersDataWasChanged; }
		set { _charactersDataWasChanged = value; }
	}

	public bool CurrencyDataWasChanged
	{
		get { return _currencyDataWasChanged; }
		set { _currencyDataWasChanged = value; }
	}

	public bool MaxScoreChanged
	{
		get { return _maxScoreChanged; }
		set { _maxScoreChanged = value; }
	}

    public bool MaxDistanceChanged
    {
        get { return _maxDistanceChanged; }
        set { _maxDistanceChanged = value; }
    }

	public bool PurchasesWereUpdated
	{
		get { return _purchasesWereUpdated; }
		set { _purchasesWereUpdated = value; }
	}

	public string SelectedCharacterId
	{
		get { return _selecteCharacterId; }
		// Resolves and caches the character data at once, so SelectedCharacter does not need
		// another lookup.
		set
		{
			_selecteCharacterId = value;
			selectedCharacterData = CharactersDataSet.Instance.GetCharacter(_selecteCharacterId);
		}
	}

	public int SelectedCharacterNumericalId
	{
		// Unlike SelectedCharacter, this looks the id up directly with no fallback to the default
		// character.
		get { return CharactersDataSet.Instance.GetCharacter(_selecteCharacterId).numericalId; }
	}

	public int CurrentTutorialWave
	{
		get { return _currentTutorialWave; }
		set { _currentTutorialWave = value; }
	}

	public bool ShowTutorial
	{
		get {
			DISABLE_TUTORIAL = false;
			return (_showTutorial || TESTING_TUTORIAL) && !DISABLE_TUTORIAL;
		}

		set
		{
			// Persists the profile right away through SaveLoadManager.Save.
			_showTutorial = value;
			SaveLoadManager.Save();
		}
	}

	public int OldCoinsBalance {
		get { return _oldCoinsBalance; }
		set { _oldCoinsBalance = value; }
	}

	public int OldGemsBalance {
		get { return _oldGemsBalance; }
		set { _oldGemsBalance = value; }
	}

	public int LastScore
	{
		get { return _lastScore; }
		set { _lastScore = value; }
	}

    public int LastDistance
    {
        get { return _lastDistance; }
        set { _lastDistance = value; }
    }

	public List<WorkBenchData> Workbenches
	{
		get { return _workbenches; }
	}

	public List<SquadSlot> SquadSlots
	{
		get { return _squadSlots; }
	}

	public Dictionary<string, CharacterAliveData> CharacterAliveDatas
	{
		get { return _characterAliveDatas; }
	}

	public int OldProgress
	{
		get { return _oldProgress; }
	}

	/// <summary>
	/// Negative balances are clamped to 0 on both read and write; for example, setting -50 stores
	/// 0. Every set marks currency as changed, even when the value is unchanged.
	/// </summary>
	public int CoinsBalance
	{
		get
		{
			if (_coinsBalance < 0)
			{
				_coinsBalance = 0;
			}
			return _coinsBalance;
		}

		set
		{
			_coinsBalance = value;
			if (_coinsBalance < 0)
			{
				_coinsBalance = 0;
			}
			_currencyDataWasChanged = true;
		}
	}

	public int ShieldsBalance
	{
		get { return _shieldsBalance; }
		set { _shieldsBalance = value; }
	}

	public int GemsBalance
	{
		get { return _gemsBalance; }
		// Gems are not clamped. Every set marks currency as changed.
		set
		{
			_gemsBalance = value;
			_currencyDataWasChanged = true;
		}
	}

	public Dictionary<string, int> UnlockedCharacters
	{
		get { return _playerUnlockedCharacters; }
	}

	public int MaxScore
	{
		get { return _maxScore; }
		// The change flag is raised on every assignment, even when the value equals the current
		// best.
		set
		{
			_maxScoreChanged = true;
			_maxScore = value;
		}
	}

	public int MaxDistance
    {
        get { return _maxDistance; }
        set
        {
            _maxDistanceChanged = true;
            _maxDistance = value;
        }
    }

	public int CurrentProgress
	{
		get { return _currentProgress; }
		// Each assignment shifts the previous value into OldProgress; for example, setting 3 and
		// then 5 leaves OldProgress at 3.
		set
		{
			_oldProgress = _currentProgress;
			_currentProgress = value;
		}
	}


	/// <summary>
	/// Enqueues characters in slot order and skips slots whose character is the empty string. If no
	/// slot has a character, the queue holds only "base", so it is never empty.
	/// </summary>
	public Queue<string> GetSelectedSquad()
	{
		Queue<string> squadQueue = new Queue<string>();

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].CurrentCharacter != string.Empty)
			{
				squadQueue.Enqueue(_squadSlots[i].CurrentCharacter);
			}
		}

		if (squadQueue.Count == 0)
		{
			squadQueue.Enqueue("base");
		}

		return squadQueue;
	}

	/// <summary>
	/// List form of GetSelectedSquad, with the same slot order and the same "base" fallback.
	/// </summary>
	public List<string> GetSelectedSquadList()
	{
		List<string> squadList = new List<string>();

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].CurrentCharacter != string.Empty)
			{
				squadList.Add(_squadSlots[i].CurrentCharacter);
			}
		}

		if (squadList.Count == 0)
		{
			squadList.Add("base");
		}

		return squadList;
	}

	public int NumberOfPurchasedSlots()
	{
		int count = 0;

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].WasPurchased)
			{
				count++;
			}
		}

		return count;
	}

	public int NumberOfRentedSlots()
	{
		int count = 0;

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].WasRented)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Counts slots whose IsAvailable is true; what makes a slot available is decided inside
	/// SquadSlot.
	/// </summary>
	public int NumberOfAvailableSlots()
	{
		int count = 0;

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].IsAvailable)
			{
				count++;
			}
		}

		return count;
	}

	// The pDelayedBroadcast parameter should be "true" only if the call method if from foreign thread.
	public void UnlockCharacter(string pCharacterId, bool pInitialUnlock = false, bool pDelayedBroadcast = false)
	{
		// Set before the XML is changed. It is true when the matching collection is one unlock
		// short of the threshold rechecked at the end, which gates the collection reward.
		bool unlockingTypeComplete = false;

		// Initial unlocks skip the collection check, the broadcast, the callback and the reward.
		if (!pInitialUnlock)
		{
			Characters.CharacterData characterInCharacterSet = CharactersDataSet.Instance.GetCharacter(pCharacterId);
			Characters.TypeFilter characterTypeFilter = CharactersDataSet.GetFilterFromCharacterType(characterInCharacterSet.characterType);
			if (characterInCharacterSet.characterType == Characters.CharacterType.Common ||
				characterInCharacterSet.characterType == Characters.CharacterType.Rare ||
				characterInCharacterSet.characterType == Characters.CharacterType.Epic)
			{
				List<Characters.CharacterData> unlockedCharacterBySpecificColor = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, characterTypeFilter, characterInCharacterSet.colorType);
				// Common, Rare and Epic collections are grouped by rarity and color. Three
				// unlocked before this call means this one may make four.
				if (unlockedCharacterBySpecificColor.Count == 3)
				{
					unlockingTypeComplete = true;
				}
			}
			else if (characterInCharacterSet.characterType == Characters.CharacterType.Legendary)
			{
				List<Characters.CharacterData> unlockedCharacterBySpecificColor = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, characterTypeFilter, Characters.ColorFilter.All);
				// Legendary is counted across all colors, with two before this call.
				if (unlockedCharacterBySpecificColor.Count == 2)
				{
					unlockingTypeComplete = true;
				}
			}
			else if (characterInCharacterSet.characterType == Characters.CharacterType.Master)
			{
				List<Characters.CharacterData> unlockedCharacterBySpecificColor = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, characterTypeFilter, Characters.ColorFilter.All);
				// Master is counted across all colors and is armed only when none is unlocked yet.
				if (unlockedCharacterBySpecificColor.Count == 0)
				{
					unlockingTypeComplete = true;
				}
			}
		}
	
		// Finds the first tag with a matching id. An unknown id leaves the XML unchanged, but the
		// save, broadcast and callback below still run.
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (id == pCharacterId)
			{
				// An initial unlock turns 0 or 1 into 1, so repeating it on the same character
				// adds no copy; a count of 2 becomes 3. A normal unlock always adds one copy.
				int value = charactersList[i].GetIntAttribute("number");
				if (pInitialUnlock)
				{
					if (value == 0 || value == 1)
					{
						value = 1;
					}
					else
					{
						value++;
					}
				}
				else
				{
					value++;
				}
				charactersList[i].SetIntAttribute("number", value);
				break;
			}
		}

		if (!pInitialUnlock)
		{
			// From another thread the broadcast is stored as a PlayerPrefs flag.
			// CheckAndBroadcastPendingReceivedPelratra sends it later.
			if (!pDelayedBroadcast)
			{
				Messenger.Broadcast(DodgeEventType.ReceivedNewPelratra);
			}
			else
			{
				PlayerPrefs.SetInt("PENDING_RECEIVED_PELRATRA_NOTIFICATION", 1);
			}
		}

		_charactersDataWasChanged = true;

		// Counts copies through currentGameData, including duplicates; for example, copy counts of
		// 1 and 1, or 2 and 0, both set the flag.
		if (PlayerPrefs.GetInt(WORKBENCH_RESTRICTION_KEY, 0) == 0)
		{
			if (currentGameData.GetTotalUnlockedCharacters() >= 2)
			{
				PlayerPrefs.SetInt(WORKBENCH_RESTRICTION_KEY, 1);
			}
		}

		// The XML text is written back to PlayerPrefs on every unlock, the initial one included.
		PlayerPrefs.SetString(LOCAL_CHARACTERS_DATA_PATH, _charactersXML.GetXMLString());

		if (!pInitialUnlock)
		{
			if (onCharactersUpdate != null)
			{
				onCharactersUpdate();
			}
		}

		// Rechecks the collection after the increment. The reward popup is queued only if the
		// count reached the next step: 4 of one color for Common, Rare and Epic, 3 Legendary, or 1
		// Master. The coin amount is read from BackendGameData for the character's rarity.
		if (!pInitialUnlock && unlockingTypeComplete)
		{
			Characters.CharacterData characterInCharacterSet = CharactersDataSet.Instance.GetCharacter(pCharacterId);
			Characters.TypeFilter characterTypeFilter = CharactersDataSet.GetFilterFromCharacterType(characterInCharacterSet.characterType);
			if (characterInCharacterSet.characterType == Characters.CharacterType.Common ||
			characterInCharacterSet.characterType == Characters.CharacterType.Rare ||
			characterInCharacterSet.characterType == Characters.CharacterType.Epic)
			{
				List<Characters.CharacterData> unlockedCharacterBySpecificColor = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, characterTypeFilter, characterInCharacterSet.colorType);
				if (unlockedCharacterBySpecificColor.Count == 4)
				{
					int rewardAmount = BackendGameData.Instance.GetIntKey(characterInCharacterSet.characterType, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
					CoinRewardPopup.SetPopUpNotification(characterInCharacterSet.characterType, characterInCharacterSet.colorType, rewardAmount);
				}
			}
			else if (characterInCharacterSet.characterType == Characters.CharacterType.Legendary)
			{
				List<Characters.CharacterData> unlockedCharacterBySpecificColor = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, characterTypeFilter, Characters.ColorFilter.All);
				if (unlockedCharacterBySpecificColor.Count == 3)
				{
					int rewardAmount = BackendGameData.Instance.GetIntKey(characterInCharacterSet.characterType, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
					CoinRewardPopup.SetPopUpNotification(characterInCharacterSet.characterType, characterInCharacterSet.colorType, rewardAmount);
				}
			}
			else if (characterInCharacterSet.characterType == Characters.CharacterType.Master)
			{
				List<Characters.CharacterData> unlockedCharacterBySpecificColor = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, characterTypeFilter, Characters.ColorFilter.All);
				if (unlockedCharacterBySpecificColor.Count == 1)
				{
					int rewardAmount = BackendGameData.Instance.GetIntKey(characterInCharacterSet.characterType, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
					CoinRewardPopup.SetPopUpNotification(characterInCharacterSet.characterType, characterInCharacterSet.colorType, rewardAmount);
				}
			}
		}
	}

	/// <summary>
	/// The flag is cleared before broadcasting, so each stored flag produces a single broadcast.
	/// </summary>
	public void CheckAndBroadcastPendingReceivedPelratra()
	{
		bool pendingToShow = PlayerPrefs.GetInt("PENDING_RECEIVED_PELRATRA_NOTIFICATION", 0) == 1;
		if (pendingToShow)
		{
			PlayerPrefs.SetInt("PENDING_RECEIVED_PELRATRA_NOTIFICATION", 0);
			Messenger.Broadcast(DodgeEventType.ReceivedNewPelratra);
		}
	}

	/// <summary>
	/// Removes one copy, floored at zero, so a count of 1 becomes 0 and 0 stays 0. Unlike
	/// UnlockCharacter, it sends no broadcast or callback, but it does persist the XML.
	/// </summary>
	public void RemoveCharacter(string pCharacterId)
	{
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (id == pCharacterId)
			{
				int value = charactersList[i].GetIntAttribute("number");
				value = Mathf.Max(0, value - 1);
				charactersList[i].SetIntAttribute("number", value);
				break;
			}
		}
		_charactersDataWasChanged = true;
		PlayerPrefs.SetString(LOCAL_CHARACTERS_DATA_PATH, _charactersXML.GetXMLString());
	}

	/// <summary>
	/// A character counts as unlocked when it owns at least one copy. An id absent from the XML
	/// returns false.
	/// </summary>
	public bool IsCharacterUnlocked(string pCharacterId)
	{
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (id == pCharacterId)
			{
				return charactersList[i].GetIntAttribute("number") > 0;
			}
		}

		return false;
	}

	/// <summary>
	/// Unlocks indices below pUnlockNumber and never relocks any; for example, 2 unlocks indices 0
	/// and 1. A number of zero or less changes nothing, and a number larger than the list unlocks
	/// all. The profile is saved afterwards in every case.
	/// </summary>
	public void UpdateWorkbenches(int pUnlockNumber)
	{
		for (int i = 0; i < _workbenches.Count; i++)
		{
			if (i < pUnlockNumber)
			{
				_workbenches[i].IsUnlocked = true;
			}
		}

		SaveLoadManager.Save();
	}

	/// <summary>
	/// Marks slots below pUnlockNumber as purchased, following the same rules as UpdateWorkbenches,
	/// and then saves.
	/// </summary>
	public void UpdateSquadSlots(int pUnlockNumber)
	{
		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (i < pUnlockNumber)
			{
				_squadSlots[i].WasPurchased = true;
			}
		}

		SaveLoadManager.Save();
	}


	public int GetUnlockWorkbenchesCount()
	{
		int count = 0;

		for (int i = 0; i < _workbenches.Count; i++)
		{
			if (_workbenches[i].IsUnlocked)
			{
				count++;
			}
		}

		return count;
	}

	public int GetUnlockedSquadSlotsCount()
	{
		int count = 0;

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			// Force-enabled slots count as unlocked, so the constructor's slot 0 is always
			// counted.
			if (_squadSlots[i].WasPurchased || _squadSlots[i].WasForceEnabled)
			{
				count++;
			}
		}

		return count;
	}

	public int GetRentedSquadSlotsCount()
	{
		int count = 0;

		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].WasRented)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Returns the copy count for the first matching tag, or 0 for an unknown id.
	/// </summary>
	public int GetNumberOfCards(string pCharacterId)
	{
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (id == pCharacterId)
			{
				return charactersList[i].GetIntAttribute("number");
			}
		}
		return 0;
	}

	public bool ShouldShowLinkPopup()
	{
		// Counts copies, not distinct characters, and requires strictly more than five; six copies
		// qualify while five do not.
		_showLinkAccountMessage = GetTotalUnlockedCharacters() > MIN_CHARACTERS_TO_SHOW_ACCOUNT_MESSAGE;

		if (!_linkAccountMessageWasDisplayed && _showLinkAccountMessage)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sums every tag's copy count, duplicates included; for example, counts of 1, 3 and 0 give 4.
	/// </summary>
	public int GetTotalUnlockedCharacters()
	{
		int count = 0;
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			count += charactersList[i].GetIntAttribute("number");
		}

		return count;
	}

	/// <summary>
	/// Every id in the XML must resolve in CharactersDataSet, because data is dereferenced without
	/// a null check.
	/// </summary>
	public int GetTotalUnlockedCharacters(Characters.CharacterType pRarity)
	{
		int count = 0;
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			Characters.CharacterData data = CharactersDataSet.Instance.GetCharacter(charactersList[i].GetStringAttribute("id"));
			if (data.characterType == pRarity)
			{
				count += charactersList[i].GetIntAttribute("number");
			}
		}

		return count;
	}

	/// <summary>
	/// Counts only copies beyond the first for the given rarity; for example, a character with 3
	/// copies adds 2, and one with 1 copy adds nothing.
	/// </summary>
	public int GetTotalOverFlowCharacters(Characters.CharacterType pRarity)
	{
		int count = 0;
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			int typeCount = charactersList[i].GetIntAttribute("number");
			Characters.CharacterData data = CharactersDataSet.Instance.GetCharacter(charactersList[i].GetStringAttribute("id"));
			if (typeCount - 1 > 0 && data.characterType == pRarity)
			{
				count += (typeCount - 1);
			}
		}

		return count;
	}

    /// <summary>
    /// The same copies-beyond-the-first total as GetTotalOverFlowCharacters, taken across all
    /// rarities.
    /// </summary>
    public int GetTotalOfExtraCopies()
	{
		int count = 0;
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			int typeCount = charactersList[i].GetIntAttribute("number");
			Characters.CharacterData data = CharactersDataSet.Instance.GetCharacter(charactersList[i].GetStringAttribute("id"));
			if (typeCount - 1 > 0)
			{
				count += (typeCount - 1);
			}
		}

		return count;
	}

	/// <summary>
	/// Lists each id that has two or more copies once, however many extras it has.
	/// </summary>
	public List<string> GetOverFlowCharacters(Characters.CharacterType pRarity)
	{
		List<string> overFlowCharacters = new List<string>();

		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			int typeCount = charactersList[i].GetIntAttribute("number");
			Characters.CharacterData data = CharactersDataSet.Instance.GetCharacter(charactersList[i].GetStringAttribute("id"));
			if (typeCount - 1 > 0 && data.characterType == pRarity)
			{
				overFlowCharacters.Add(data.id);
			}
		}

		return overFlowCharacters;
	}

	/// <summary>
	/// Throws KeyNotFoundException if the selected character has no alive-data entry.
	/// </summary>
	public CharacterAliveData GetCurrentCharacterAliveData()
	{
		return _characterAliveDatas[SelectedCharacter.id];
	}

	public CharacterAliveData GetCharacterAliveData(string pId)
	{
		return _characterAliveDatas[pId];
	}

	/// <summary>
	/// Stamps every pending character revive and every pending workbench with the current game time
	/// from GameClock. Ids missing from the alive-data dictionary are skipped.
	/// </summary>
	public void AssignStartTimeToAllPendingLifesData()
	{
		for (int i = 0; i < CharactersDataSet.Instance.characters.Count; i++)
		{
			string id = CharactersDataSet.Instance.characters[i].id;
			if (_characterAliveDatas.ContainsKey(id)
				&& _characterAliveDatas[id].PendingToAssignReviveStartTime)
			{
				_characterAliveDatas[id].AssignStartReviveTime(GameClock.Instance.GetGameTime());
			}
		}

		for (int i = 0; i != _workbenches.Count; i++)
		{
			if (_workbenches[i].PendingToAssignReviveStartTime)
			{
				_workbenches[i].AssignPendingStartTime(GameClock.Instance.GetGameTime());
			}
		}
	}

	/// <summary>
	/// Every XML id must have an alive-data entry, since the indexer is used without ContainsKey.
	/// </summary>
	public int GetNumberOfCharactersDead()
	{
		int count = 0;

		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (!_characterAliveDatas[id].IsAlive)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Adds up GetReviveCost for each character that is not alive.
	/// </summary>
	public int GetTotalCostOfRevivingAll()
	{
		int totalCost = 0;

		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];

		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (!_characterAliveDatas[id].IsAlive)
			{
				totalCost += GetReviveCost(id);
			}
		}

		return totalCost;
	}

	public void ReviveAllCharacters()
	{
		List<XMLTag> charactersList = _charactersXML.Children["characters"].ChildrenList["character"];
		for (int i = 0; i != charactersList.Count; i++)
		{
			string id = charactersList[i].GetStringAttribute("id");
			if (!_characterAliveDatas[id].IsAlive)
			{
				// The id is recorded in GameManager.RecentlyRevivedIds before the character is
				// revived.
				GameManager.RecentlyRevivedIds.Add(id);
				_characterAliveDatas[id].ReviveCharacter();
			}
		}
	}

	/// <summary>
	/// Cost is the base cost times the rarity multiplier, reduced linearly toward 0 by the revive
	/// progress and floored at 1. For example, base 10 and multiplier 3 give 30; a progress of 0.5
	/// gives 15, and a progress of 1 gives 0, raised to 1. Mathf.Lerp clamps the progress to the
	/// range 0 to 1.
	/// </summary>
	private int GetReviveCost(string pCharacterId)
	{
		Characters.CharacterData data = CharactersDataSet.Instance.GetCharacter(pCharacterId);
		int cost = BackendGameData.Instance.GetIntKey(BackendGameData.Variables.BASE_REVIVAL_COST)
		 	* BackendGameData.Instance.GetIntKey(data.characterType, BackendGameData.Variables.REVIVAL_COST_MULTIPLIER);

		CharacterAliveData revival = currentGameData.GetCharacterAliveData(pCharacterId);

		cost = (int)Mathf.Max(1f, Mathf.Lerp(cost, 0f, revival.CurrentProgress));

		return cost;
	}

	/// <summary>
	/// Repeated ids are ignored. Buying the starter kit also unlocks a workbench, but only while at
	/// most one is unlocked.
	/// </summary>
	public void AddNewPurchase(string pPurchaseId)
	{
		if (!_purchasdSkus.Contains(pPurchaseId))
		{
			if (pPurchaseId == SkusData.Instance.GetSku(MoneySkus.STARTER_KIT).GetId())
			{
				if (GetUnlockWorkbenchesCount() <= 1)
				{
					InventoryController.Instance.UnlockWorkbench();
				}
			}
			_purchasdSkus.Add(pPurchaseId);
		}
	}

	public bool DidPurchaseSku(MoneySkus pSku)
	{
		// Resolves the SKU enum to its store id before checking the purchase list.
		return DidPurchaseSku(SkusData.Instance.GetSku(pSku).GetId());
	}

	public bool DidPurchaseSku(string pSkuId)
	{
		return _purchasdSkus.Contains(pSkuId);
	}

	public static void ResetData(bool pResetBackend = false)
	{
		// Wipes every PlayerPrefs key, including the tutorial, onboarding, workbench restriction
		// and pending broadcast flags.
		PlayerPrefs.DeleteAll();

		// The bundled inventory is loaded first, and the new GameData is built from it. PlayerPrefs
		// was already cleared, so the stored copy is rewritten by ReadCharacterInventory.
		string newInventory = Resources.Load<TextAsset>(LOCAL_CHARACTERS_DATA_PATH).text;
		ReadCharacterInventory(newInventory);
		currentGameData = new GameData();
		// The initial unlock gives "base" one copy without a broadcast, callback or reward.
		currentGameData.UnlockCharacter("base", true);
		currentGameData.SelectedCharacterId = "base";
		// Raising every dirty flag makes the following save treat all data as changed.
		// pResetBackend is passed through to SaveLoadManager.Save.
		currentGameData.CharactersDataWasChanged = true;
		currentGameData.CurrencyDataWasChanged = true;
		currentGameData.MaxScoreChanged = true;
		currentGameData.PurchasesWereUpdated = true;
		PlayerPrefs.Save();
		SaveLoadManager.Save(pResetBackend);
	}

	public static void DisableTutorial()
	{
		PlayerPrefs.SetInt(TUTORIAL_KEY, 1);
	}

	/// <summary>
	/// Parses into a separate reader and leaves the shared inventory untouched. It reads the
	/// "version" attribute of the root characters tag.
	/// </summary>
	public static int GetFileVersion(string pXmlData)
	{
		XMLReader reader = new XMLReader();
		reader.Load(pXmlData);
		return reader.Children["characters"].GetIntAttribute("version");
	}

	/// <summary>
	/// The static field is replaced before Load runs, so on an XmlException it already points to
	/// the new reader. The error is logged, false is returned, and PlayerPrefs keeps its old text.
	/// </summary>
	public static bool ReadCharacterInventory(string pData)
	{
		try
		{
			string data;
			data = pData;

			_charactersXML = new XMLReader();
			_charactersXML.Load(data);

			PlayerPrefs.SetString(LOCAL_CHARACTERS_DATA_PATH, data);

			return true;
		}
		catch (XmlException e)
		{
			Debug.LogError("Error reading monetization data." + e.Message);
			return false;
		}
	}
	/// <summary>
	/// Prefers the copy saved in PlayerPrefs and uses the bundled resource only when no copy was
	/// saved.
	/// </summary>
	public static void LoadCharacterData()
	{
		if (PlayerPrefs.HasKey(LOCAL_CHARACTERS_DATA_PATH))
		{
			ReadCharacterInventory(PlayerPrefs.GetString(LOCAL_CHARACTERS_DATA_PATH));
		}
		else
		{
			string newInventory = Resources.Load<TextAsset>(LOCAL_CHARACTERS_DATA_PATH).text;
			ReadCharacterInventory(newInventory);
		}
	}

	/// <summary>
	/// Empties only slots that are neither rented, purchased nor force-enabled.
	/// </summary>
	public void ClearNotRentedSpaces()
	{
		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (!_squadSlots[i].WasRented && !_squadSlots[i].WasPurchased && !_squadSlots[i].WasForceEnabled)
			{
				_squadSlots[i].ClearCharacter();
			}
		}
	}

	/// <summary>
	/// Empties every slot whatever its state, including the force-enabled slot 0.
	/// </summary>
	public void ClearRentedCharacters()
	{
		for (int i = 0; i < _squadSlots.Count; i++)
		{
			_squadSlots[i].ClearCharacter();
		}
	}

	/// <summary>
	/// Clears the rented flag on every slot but leaves the assigned characters in place.
	/// </summary>
	public void ResetRenting()
	{
		for (int i = 0; i < _squadSlots.Count; i++)
		{
			_squadSlots[i].WasRented = false;
		}
	}

	/// <summary>
	/// Clears the rented flag only on the first slot holding the selected character.
	/// </summary>
	public void ResetRentingForCurrentCharactersSlot()
	{
		for (int i = 0; i < _squadSlots.Count; i++)
		{
			if (_squadSlots[i].CurrentCharacter == SelectedCharacterId)
			{
				_squadSlots[i].WasRented = false;
				return;
			}
		}
	}

	private const string ONBOARDING_SEQUENCE_KEY = "ONBOARDING_SEQUENCE_COMPLETE";
	public static bool triggerInitialOnBoardingSequence = false;

	public bool IsOnboardingSequenceComplete()
	{
		DISABLE_TUTORIAL = false;
		if (DISABLE_TUTORIAL)
		{
			return true;
		}
		// A missing key reads as 0, which means the sequence is not complete.
		return PlayerPrefs.GetInt(ONBOARDING_SEQUENCE_KEY, 0) == 1;
	}

	public void CompleteOnboardingSequence()
	{
		PlayerPrefs.SetInt(ONBOARDING_SEQUENCE_KEY, 1);
		// Flushes to disk at once, so the flag survives a crash.
		PlayerPrefs.Save();
	}

	public void EnableOnBoardingSequence()
	{
		PlayerPrefs.SetInt(ONBOARDING_SEQUENCE_KEY, 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns Unity's device identifier. It does not read or change the _customId field.
	/// </summary>
	public static string GetCustomId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
