/*
 * Defines the shared base for challenges: a type and category set in the Unity inspector, a level
 * kept in PlayerPrefs, and localized description text. Each public method forwards to a protected
 * virtual one, so subclasses change evaluation, reset and text while callers keep one entry point.
 * InitializeChallenge must run before the level is read or raised, because it builds the
 * PlayerPrefs key and loads the stored level. Description text comes from the type's number mapped
 * onto a localization key, filled with the needed and remaining amounts that subclasses supply.
 */
using UnityEngine;

public class BaseChallenge : MonoBehaviour 
{
	#region ENUMS
	public enum ChallengeCategory
	{
		Miscellaneous,
		Coins,
		CloseOnes,
		Distance,
		GrabPowerups,
		Teleporting,
		Merging,
	}

	/// <summary>
	/// Each value must equal the ChallengeType value of the same name, because
	/// GetSimpleDescriptionString casts the type straight to this enum and uses the member name as
	/// the localization key; a type with no matching member here would give a numeric key instead.
	/// </summary>
	public enum ChallengeDescriptionKeys
	{
		CHALL_CHALLENGECOLLECTCOINSROUND = 0,						
		CHALL_CHALLENGETRAVELDISTANCEROUND = 1,						
		CHALL_CHALLENGECLOSEONESROUND = 2,							
		CHALL_CHALLENGECOLLECTCOINSCUMULATIVE = 3,					
		CHALL_CHALLENGETRAVELDISTANCECUMULATIVE = 4,					
		CHALL_CHALLENGECLOSEONESCUMULATIVE = 5,						
		CHALL_CHALLENGEMERGECHARACTERSCUMULATIVE = 6,					
		CHALL_CHALLENGEWINMISSIONSCUMULATIVE = 7,                      
		CHALL_CHALLENGEFREEZEBOMBSCUMULATIVE = 8,                      
		CHALL_CHALLENGETRAVELDISTANCECOMMONCUMULATIVE = 9,            
		CHALL_CHALLENGETRAVELDISTANCERARECUMULATIVE = 10,              
		CHALL_CHALLENGETRAVELDISTANCEEPICCUMULATIVE = 11,              
		CHALL_CHALLENGEGRABPOWERUPSROUND = 12,                         
		CHALL_CHALLENGEGRABSHIELDPOWERUPSROUND = 13,                   
		CHALL_CHALLENGEGRABFREEZEPOWERUPSROUND = 14,                   
		CHALL_CHALLENGEGRABCOINPOWERUPSROUND = 15,                     
		CHALL_CHALLENGEGRABTREEPOWERUPSROUND = 16,                     
		CHALL_CHALLENGEGRABTREEREGULARPOWERUPSROUND = 17,              
		CHALL_CHALLENGEGRABTREESOLIDPOWERUPSROUND = 18,                
		CHALL_CHALLENGEGRABBOOSTPOWERUPSROUND = 19,                    
		CHALL_CHALLENGEGRABCUBEZILLAPOWERUPSROUND = 20,                
		CHALL_CHALLENGEGRABPOWERUPSCUMULATIVE = 21,                    
		CHALL_CHALLENGEGRABSHIELDPOWERUPSCUMULATIVE = 22,              
		CHALL_CHALLENGEGRABFREEZEPOWERUPSCUMULATIVE = 23,              
		CHALL_CHALLENGEGRABCOINPOWERUPSCUMULATIVE = 24,                
		CHALL_CHALLENGEGRABTREEPOWERUPSCUMULATIVE = 25,                
		CHALL_CHALLENGEGRABTREEREGULARPOWERUPSCUMULATIVE = 26,         
		CHALL_CHALLENGEGRABTREESOLIDPOWERUPSCUMULATIVE = 27,           
		CHALL_CHALLENGEGRABBOOSTPOWERUPSCUMULATIVE = 28,               
		CHALL_CHALLENGEGRABCUBEZILLAPOWERUPSCUMULATIVE = 29,           
		CHALL_CHALLENGETELEPORTROUND = 30,                             
		CHALL_CHALLENGETELEPORTCUMULATIVE = 31,                        
		CHALL_CHALLENGEPUSHBYBORDERROUND = 32,						   
		CHALL_CHALLENGEPUSHBYBORDERCUMULATIVE = 33,					   
		CHALL_CHALLENGEEXACTCOINSGRABBED = 34,						   
		CHALL_CHALLENGEDEATHCOUNTERCUMULATIVE = 35,					   
		CHALL_CHALLENGETRAVELDISTANCECOMMONROUND = 36,				   
		CHALL_CHALLENGESAMECOLUMNTRAVELDISTANCEROUND = 37,			   
		CHALL_CHALLENGESPENDCOINSONSHIELDSCUMULATIVE = 38,			   
		CHALL_CHALLENGECOLLECTCOINSCOINPOWERUPCUMULATIVE = 39,		   
		CHALL_CHALLENGECOLLECTCOINSAVOIDPOWERUPSROUND = 40,			   
	}

	/// <summary>
	/// Numbers are explicit and matched one to one with ChallengeDescriptionKeys; the level key in
	/// PlayerPrefs uses the member name, so renaming a member changes which stored level is read.
	/// </summary>
	public enum ChallengeType
	{
		CollectCoinsRound = 0,
		TravelDistanceRound = 1,							
		CloseOnesRound = 2,									
		CollectCoinsCumulative = 3,							
		TravelDistanceCumulative = 4,						
		CloseOnesCumulative = 5,							
		MergeCharactersCumulative = 6,                      
		WinMissionsCumulative = 7,                          
		FreezeBombsCumulative = 8,                          
		TravelDistanceCommonCumulative = 9,                 
		TravelDistanceRareCumulative = 10,                  
		TravelDistanceEpicCumulative = 11,                  
		GrabPowerupsRound = 12,                             
		GrabShieldPowerupsRound = 13,                       
		GrabFreezePowerupsRound = 14,                       
		GrabCoinPowerupsRound = 15,                         
		GrabTreePowerupsRound = 16,                         
		GrabTreeRegularPowerupsRound = 17,                  
		GrabTreeSolidPowerupsRound = 18,                    
		GrabBoostPowerupsRound = 19,                        
		GrabCubezillaPowerupsRound = 20,                    
		GrabPowerupsCumulative = 21,                        
		GrabShieldPowerupsCumulative = 22,                  
		GrabFreezePowerupsCumulative = 23,                  
		GrabCoinPowerupsCumulative = 24,                    
		GrabTreePowerupsCumulative = 25,                    
		GrabTreeRegularPowerupsCumulative = 26,             
		GrabTreeSolidPowerupsCumulative = 27,               
		GrabBoostPowerupsCumulative = 28,                   
		GrabCubezillaPowerupsCumulative = 29,               
		TeleportRound = 30,                                 
		TeleportCumulative = 31,                            
		PushByBorderRound = 32,								
		PushByBorderCumulative = 33,						
		ExactCoinsRound = 34,								
		DeathCounterCumulative = 35,						
		TravelDistanceCommonRound = 36,						
		SameColumnTravelDistanceRound = 37,					
		SpendCoinsOnShieldsCumulative = 38,					
		CollectCoinsCoinPowerupCumulative = 39,		   
		CollectCoinsAvoidPowerupsRound = 40,   
	}

	
	#endregion
	
	#region FIELDS

	//SerialiedFields
	[SerializeField]
	protected BaseChallenge.ChallengeType _type;
	[SerializeField]
	protected BaseChallenge.ChallengeCategory _category;
	
	//Normal fields
	protected int _currentLevel = 0;
	/// <summary>
	/// Set in Initialize from the type name; for example, CollectCoinsRound gives
	/// "Challenge_Level_CollectCoinsRound". LoadLevel and SaveLevel both use it.
	/// </summary>
	protected string _levelPlayerPrefsKey = string.Empty;
	
	protected bool _isSingleRound = false; 

	
	//Static Constants
	private const string PLAYER_PREFS_LEVEL_SUFFIX = "Challenge_Level_";
	#endregion
	#region UNITY_MONOBEHAVIOUR_METHODS
	
	#endregion

	#region PUBLIC_METHODS

	/// <summary>
	/// Subclasses extend Initialize rather than this method, calling base first so the level key
	/// and stored level are in place.
	/// </summary>
	public void InitializeChallenge()
	{
		Initialize();
	}

	protected virtual void Initialize()
	{
		_levelPlayerPrefsKey = PLAYER_PREFS_LEVEL_SUFFIX + _type.ToString();
		LoadLevel();
	}

	public void EvaluateChallenge()
	{
		Evaluate();
	}
	
	/// <summary>
	/// Empty here; the shown subclasses override it to compare progress with GetTrackedValueNeeded
	/// and report completion to ChallengeManager.
	/// </summary>
	protected virtual void Evaluate()
	{

	}
	
	public bool IsSingleRound()
	{
		return _isSingleRound;
	}
	
	public string GetCompleteDescriptionStringChallenge()
	{	
		return GetCompleteDescriptionString();
	}

	public string GetSimpleDescriptionStringChallenge()
	{
		return GetSimpleDescriptionString();
	}

	/// <summary>
	/// Looks up the translation whose key is the matching ChallengeDescriptionKeys name and fills
	/// its first placeholder with the needed amount; for example, type 0 needing 150 uses
	/// CHALL_CHALLENGECOLLECTCOINSROUND with 150 as {0}.
	/// </summary>
	protected virtual string GetSimpleDescriptionString()
	{
		BaseChallenge.ChallengeDescriptionKeys challengeEnumKey = (BaseChallenge.ChallengeDescriptionKeys)_type;
		string stringForLocalization = LocalizationManager.Instance.GetTranslation(challengeEnumKey.ToString());
		string descriptionStringStart = string.Format(stringForLocalization, GetTrackedValueNeeded().ToString());
		return descriptionStringStart;
	}

	protected virtual string GetLeftDescriptionString()
	{
		// The leading space keeps this text apart from the simple description when
		// GetCompleteDescriptionString appends it.
		string stringForLocalization = " " + LocalizationManager.Instance.GetTranslation("CHALL_REMAINING");
		string descriptionStringEnd = string.Format(stringForLocalization, GetRemaining().ToString());	
		return descriptionStringEnd;
	}
	
	protected virtual int GetTrackedValueNeeded()
	{
		return 0;
	}

	public int GetRemainingChallenge()
	{	
		return GetRemaining();
	}
	
	/// <summary>
	/// The base value is a fixed negative number; without an override, GetLeftDescriptionString
	/// would show it as the remaining amount.
	/// </summary>
	protected virtual int GetRemaining()
	{	
		return -9999;
	}

	protected virtual string GetCompleteDescriptionString()
	{
		return GetSimpleDescriptionString() + GetLeftDescriptionString();
	}


	public void ResetChallenge()
	{
		Reset();
	}

	/// <summary>
	/// Empty here; BaseChallengeCumulative overrides it to clear saved progress. The level is not
	/// touched by this path.
	/// </summary>
	protected virtual void Reset()
	{

	}
	
	private void LoadLevel()
	{
		// A missing key yields level 0.
		_currentLevel = PlayerPrefs.GetInt(_levelPlayerPrefsKey, 0);
	}
	
	private void SaveLevel()
	{
		PlayerPrefs.SetInt(_levelPlayerPrefsKey, _currentLevel);
	}
	
	/// <summary>
	/// Raises the level and writes it at once, so it survives a restart; in the shown subclasses
	/// this also raises GetTrackedValueNeeded.
	/// </summary>
	public void IncreaseLevel()
	{
		_currentLevel++;
		SaveLevel();
	}

	public int GetLevel()
	{
		return _currentLevel;
	}
	
	public BaseChallenge.ChallengeType GetChallengeType()
	{
		return _type;
	}
	
	public BaseChallenge.ChallengeCategory GetChallengeCategory()
	{
		return _category;
	}




	#endregion
}
