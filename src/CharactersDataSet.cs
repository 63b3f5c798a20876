/*
 * Holds the serialized list of character definitions and answers queries over it, checking each
 * character against the player's saved state in GameData.currentGameData for unlock, alive and
 * purchase status. Almost every query goes through the GetCharacters overload that takes a
 * ColorFilter, which walks the list once; the CharacterColor overload, the alive lists, the counts
 * and the All...Unlocked checks all build on its result. A separate static XML reader, loaded from
 * a Resources text asset at startup or on the first prize lookup, supplies prize data per
 * character id. Random unlock picks favour still-locked characters early on or after a lucky roll,
 * and revive and craft times come from BackendGameData, keyed by character type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackEnd;
using Characters;
using DragonHills.Managers;
using UI;
using UnityEngine;

public class CharactersDataSet : ScriptableObject
{
	/// <summary>
	/// Percentage cut-off for the increased-luck roll in GetRandomCharacterToUnlock: a roll of 0 to
	/// 69 out of 0 to 100 restricts the pick to locked characters.
	/// </summary>
	public const int INCREASED_LUCK_RANGE = 70;

    /// <summary>
    /// While the unlocked count minus one is below this, a LockFilter.All request in
    /// GetRandomCharacterToUnlock is narrowed to locked characters only.
    /// </summary>
    public const int ALL_NEW_THRESHOLD = 5;

	public const string CHARACTERS_DATA_KEY = "CharactersInventory";

	/// <summary>
	/// Filled in the inspector or through AddCharacterProgressionItem; every lookup and filter in
	/// this class scans this list in order.
	/// </summary>
	[SerializeField]
	public List<CharacterData> characters;

	public static CharactersDataSet Instance;

    /// <summary>
    /// Used as the expected count of one-per-colour groups: the single starting character in
    /// AllCharactersUnlocked, and the legendary and master checks further down.
    /// </summary>
    public const int BASE_NUMBER_OF_CHARACTERS_PER_COLOR = 1;
    public const int BASE_NUMBER_OF_CHARACTERS_PER_COLOR_PER_TYPE = 1;

	/// <summary>
	/// Expected count per colour for common, rare and epic, so each of those types totals 4 × 3
	/// colours = 12.
	/// </summary>
	public const int DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR = 4;
    public const int DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR_PER_TYPE = 3;

    public const int LEGENDARY_NUMBER_OF_CHARACTERS_PER_COLOR = 1;

    public const int MASTER_NUMBER_OF_CHARACTERS_PER_COLOR = 1;
    public const int MASTER_NUMBER_OF_CHARACTERS_PER_COLOR_PER_TYPE = 1;
	
	//This is used as an aux for getting prizes info
	private static XMLReader _dataSetReader;
	/// <summary>
	/// Resources path with no extension; LoadCharactersInfo loads it as a TextAsset.
	/// </summary>
	public const string DATA_SET_PATH = "CharactersData";

	/// <summary>
	/// PlayerPrefs key that ReadInitialUnlockableData writes once, the first time it finds the key
	/// missing.
	/// </summary>
	private const string FIRST_TIME_KEY = "FirstTime";


	/// <summary>
	/// Derived as total minus locked rather than by counting unlocked ones; e.g. 41 characters with
	/// 30 locked gives 11.
	/// </summary>
	public int UnlockedCharactersNumber
	{
		get
		{
			return this.characters.Count - this.GetCharacters(LockFilter.Locked, TypeFilter.All, ColorFilter.All).Count;
		}
	}

	public int CharactersNumber
	{
		get
		{
			return this.characters.Count;
		}
	}

	//This unlocks the starting character and loads the characters data, its called at the start of game
	public void ReadInitialUnlockableData()
	{
		// Unlocks the "base" character on every call, not only on first launch.
		GameData.currentGameData.UnlockCharacter("base", true, false);
		// Sets the flag only when it is missing, so later launches leave the stored value as it
		// is.
		if (!PlayerPrefs.HasKey(CharactersDataSet.FIRST_TIME_KEY))
		{
			PlayerPrefs.SetInt(CharactersDataSet.FIRST_TIME_KEY, 1);
		}
		// Loads the prize XML eagerly here, so GetPrizesForId does not have to load it on its
		// first call.
		CharactersDataSet.LoadCharactersInfo();
	}

	//This loads the entire characters backend information, it is used to get prizes info for now
	public static void LoadCharactersInfo()
	{
		// Creates a new reader on every call, replacing any earlier one, so calling this again
		// reloads the asset.
		_dataSetReader = new XMLReader();
		TextAsset textAsset = Resources.Load<TextAsset>(CharactersDataSet.DATA_SET_PATH);
		_dataSetReader.Load(textAsset);
	}

	/// <summary>
	/// Unlocks a hard-coded set of ids covering every colour prefix for the common, rare, epic and
	/// legendary groups plus master, always through GameData.currentGameData.UnlockCharacter.
	/// </summary>
	public static void UnlockAllCharacters()
	{
		GameData.currentGameData.UnlockCharacter("bc1", true, false);
		GameData.currentGameData.UnlockCharacter("bc2", true, false);
		GameData.currentGameData.UnlockCharacter("bc3", true, false);
		GameData.currentGameData.UnlockCharacter("bc4", true, false);
		GameData.currentGameData.UnlockCharacter("gc1", true, false);
		GameData.currentGameData.UnlockCharacter("gc2", true, false);
		GameData.currentGameData.UnlockCharacter("gc3", true, false);
		GameData.currentGameData.UnlockCharacter("gc4", true, false);
		GameData.currentGameData.UnlockCharacter("rc1", true, false);
		GameData.currentGameData.UnlockCharacter("rc2", true, false);
		GameData.currentGameData.UnlockCharacter("rc3", true, false);
		GameData.currentGameData.UnlockCharacter("rc4", true, false);
		GameData.currentGameData.UnlockCharacter("br1", true, false);
		GameData.currentGameData.UnlockCharacter("br2", true, false);
		GameData.currentGameData.UnlockCharacter("br3", true, false);
		GameData.currentGameData.UnlockCharacter("br4", true, false);
		GameData.currentGameData.UnlockCharacter("gr1", true, false);
		GameData.currentGameData.UnlockCharacter("gr2", true, false);
		GameData.currentGameData.UnlockCharacter("gr3", true, false);
		GameData.currentGameData.UnlockCharacter("gr4", true, false);
		GameData.currentGameData.UnlockCharacter("rr1", true, false);
		GameData.currentGameData.UnlockCharacter("rr2", true, false);
		GameData.currentGameData.UnlockCharacter("rr3", true, false);
		GameData.currentGameData.UnlockCharacter("rr4", true, false);
		GameData.currentGameData.UnlockCharacter("be1", true, false);
		GameData.currentGameData.UnlockCharacter("be2", true, false);
		GameData.currentGameData.UnlockCharacter("be3", true, false);
		GameData.currentGameData.UnlockCharacter("be4", true, false);
		GameData.currentGameData.UnlockCharacter("ge1", true, false);
		GameData.currentGameData.UnlockCharacter("ge2", true, false);
		GameData.currentGameData.UnlockCharacter("ge3", true, false);
		GameData.currentGameData.UnlockCharacter("ge4", true, false);
		GameData.currentGameData.UnlockCharacter("re1", true, false);
		GameData.currentGameData.UnlockCharacter("re2", true, false);
		GameData.currentGameData.UnlockCharacter("re3", true, false);
		GameData.currentGameData.UnlockCharacter("re4", true, false);
		GameData.currentGameData.UnlockCharacter("re1", false, false);
		GameData.currentGameData.UnlockCharacter("re2", false, false);
		GameData.currentGameData.UnlockCharacter("re3", false, false);
		GameData.currentGameData.UnlockCharacter("re4", false, false);
		GameData.currentGameData.UnlockCharacter("re1", false, false);
		GameData.currentGameData.UnlockCharacter("re2", false, false);
		GameData.currentGameData.UnlockCharacter("re3", false, false);
		GameData.currentGameData.UnlockCharacter("re4", false, false);
		GameData.currentGameData.UnlockCharacter("re1", false, false);
		GameData.currentGameData.UnlockCharacter("re2", false, false);
		GameData.currentGameData.UnlockCharacter("re3", false, false);
		GameData.currentGameData.UnlockCharacter("re4", false, false);
		GameData.currentGameData.UnlockCharacter("gl1", true, false);
		GameData.currentGameData.UnlockCharacter("rl1", true, false);
		GameData.currentGameData.UnlockCharacter("bl1", true, false);
		GameData.currentGameData.UnlockCharacter("master", true, false);
	}

	//This gets a list of tags containing prizes for the requested pId, it is used when claiming prizes
	public static List<XMLTag> GetPrizesForId(string pId)
	{
		// Lazy load guard for the case where a prize is claimed before ReadInitialUnlockableData
		// has run.
		if (_dataSetReader == null)
		{
			LoadCharactersInfo();
		}
		// Expects the XML root to hold a "characters" tag with repeated "character" children; each
		// one's "id" attribute is compared with pId.
		List<XMLTag> list = _dataSetReader.Children["characters"].ChildrenList["character"];
		for (int i = 0; i != list.Count; i++)
		{
			if (pId == list[i].GetStringAttribute("id", null))
			{
				// Only the first "prizes" tag of the matching character is read; its "prize"
				// children are returned as-is.
				return list[i].ChildrenList["prizes"][0].ChildrenList["prize"];
			}
		}
		// An id with no matching character gives a fresh empty list, so callers can iterate
		// without a null check.
		return new List<XMLTag>();
	}

	/// <summary>
	/// Linear scan that returns the first character whose id matches, or null; if duplicate ids
	/// were added, later ones are never found here.
	/// </summary>
	public CharacterData GetCharacter(string pId)
	{
		for (int i = 0; i != this.characters.Count; i++)
		{
			if (this.characters[i].id == pId)
			{
				return this.characters[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan as the string overload but matches numericalId; returns null when nothing matches.
	/// </summary>
	public CharacterData GetCharacter(int pId)
	{
		for (int i = 0; i != this.characters.Count; i++)
		{
			if (this.characters[i].numericalId == pId)
			{
				return this.characters[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Converts the CharacterType to a TypeFilter and applies no colour restriction.
	/// </summary>
	public List<CharacterData> GetCharacters(LockFilter pLockFilter, CharacterType pCharacterType)
    {
		return GetCharacters(pLockFilter, CharactersDataSet.GetFilterFromCharacterType(pCharacterType), ColorFilter.All);
    }

	/// <summary>
	/// Takes the unlocked characters of one type and keeps those whose saved alive data says
	/// IsAlive, looked up by id for each one.
	/// </summary>
	public List<CharacterData> GetCharactersAlife(CharacterType pCharacterType)
	{
		List<CharacterData> characters = GetCharacters(LockFilter.Unlocked, CharactersDataSet.GetFilterFromCharacterType(pCharacterType), ColorFilter.All);

        List<CharacterData> charactersAlive = new List<CharacterData>();

        for (int i = 0; i < characters.Count; i++)
        {
            if (GameData.currentGameData.GetCharacterAliveData(characters[i].id).IsAlive)
            {
                charactersAlive.Add(characters[i]);
            }
        }

        return charactersAlive;
    }

	/// <summary>
	/// Maps each CharacterType to the TypeFilter of the same name; any value not listed falls back
	/// to TypeFilter.Base.
	/// </summary>
	public static TypeFilter GetFilterFromCharacterType(CharacterType pCharacterType)
	{
		if (pCharacterType == CharacterType.Common )
		{
			return TypeFilter.Common;
		}
        if (pCharacterType == CharacterType.Rare)
        {
            return TypeFilter.Rare;
        }
		if (pCharacterType == CharacterType.Epic)
		{
			return TypeFilter.Epic;
		}
		if (pCharacterType == CharacterType.Base )
		{
			return TypeFilter.Base;
		}
        if (pCharacterType == CharacterType.Legendary)
        {
            return TypeFilter.Legendary;
        }
        if (pCharacterType == CharacterType.Master)
        {
            return TypeFilter.Master;
        }
		return TypeFilter.Base;
	}

	/// <summary>
	/// Parses by exact, case-sensitive comparison with the enum names; anything else, including
	/// "common" in lower case or null, becomes CharacterType.Base.
	/// </summary>
	public static CharacterType GetCharacterTypeString(string pCharacterType)
	{
		if (pCharacterType == CharacterType.Common.ToString())
		{
			return CharacterType.Common;
		}
		if (pCharacterType == CharacterType.Rare.ToString())
		{
			return CharacterType.Rare;
		}
		if (pCharacterType == CharacterType.Epic.ToString())
		{
			return CharacterType.Epic;
		}
		if (pCharacterType == CharacterType.Base.ToString())
		{
			return CharacterType.Base;
		}
        if (pCharacterType == CharacterType.Legendary.ToString())
        {
            return CharacterType.Legendary;
        }
        if (pCharacterType == CharacterType.Master.ToString())
        {
            return CharacterType.Master;
        }
		return CharacterType.Base;
	}

	/// <summary>
	/// Exact match against "Red", "Blue" or "Green"; anything else returns CharacterColor.None,
	/// which the CharacterColor overload of GetCharacters treats as "any colour".
	/// </summary>
	public static CharacterColor GetColorTypeString(string pColorType)
	{
		if (pColorType == CharacterColor.Red.ToString())
		{
			return CharacterColor.Red;
		}
		if (pColorType == CharacterColor.Blue.ToString())
		{
			return CharacterColor.Blue;
		}
		if (pColorType == CharacterColor.Green.ToString())
		{
			return CharacterColor.Green;
		}
		return CharacterColor.None;
	}

	/// <summary>
	/// Filters by lock state and type through the ColorFilter overload first, then narrows by
	/// colour in a second pass using the character's colorType field.
	/// </summary>
	public List<CharacterData> GetCharacters(LockFilter pLockFilter, TypeFilter pTypeFilter, CharacterColor pColorFilter)
	{
		List<CharacterData> list = new List<CharacterData>();
		List<CharacterData> characters = this.GetCharacters(pLockFilter, pTypeFilter, ColorFilter.All);

		// Master characters ignore the requested colour, so asking for a red master still returns
		// the master character.
		if (pTypeFilter == TypeFilter.Master)
		{
			pColorFilter = CharacterColor.None;
		}

		for (int i = 0; i != characters.Count; i++)
		{
			// None acts as a wildcard: for example, with a red filter only red characters pass,
			// and with None every character from the first pass is kept.
			if (characters[i].colorType == pColorFilter || pColorFilter == CharacterColor.None)
			{
				list.Add(characters[i]);
			}
		}
		return list;
	}

    /// <summary>
    /// Same as the CharacterType variant above, but the caller picks the lock filter; alive state
    /// is checked only after the lock and type filters have been applied.
    /// </summary>
    public List<CharacterData> GetCharactersAlife(LockFilter pLockFilter, TypeFilter pTypeFilter)
    {
        List<CharacterData> characters = GetCharacters(pLockFilter, pTypeFilter, ColorFilter.All);

        List<CharacterData> charactersAlive = new List<CharacterData>();

        for (int i = 0; i < characters.Count; i++)
        {
            if (GameData.currentGameData.GetCharacterAliveData(characters[i].id).IsAlive)
            {
                charactersAlive.Add(characters[i]);
            }
        }

        return charactersAlive;
    }



	/// <summary>
	/// Core filter used by nearly every other query; lock state comes from
	/// GameData.currentGameData, and type and colour compatibility come from
	/// CharacterData.IsFilterCompatible.
	/// </summary>
	public List<CharacterData> GetCharacters(LockFilter pLockFilter, TypeFilter pTypeFilter, ColorFilter pColorFilter = ColorFilter.All)
	{
		List<CharacterData> list = new List<CharacterData>();
		for (int i = 0; i != this.characters.Count; i++)
		{
			// The three checks below are separate ifs, but each one requires a different
			// LockFilter value, so a character is added at most once per call.
			if (pLockFilter == LockFilter.Unlocked && GameData.currentGameData.IsCharacterUnlocked(this.characters[i].id) && this.characters[i].IsFilterCompatible(pTypeFilter) && this.characters[i].IsFilterCompatible(pColorFilter))
			{
				list.Add(this.characters[i]);
			}
			if (pLockFilter == LockFilter.Locked && !GameData.currentGameData.IsCharacterUnlocked(this.characters[i].id) && this.characters[i].IsFilterCompatible(pTypeFilter) && this.characters[i].IsFilterCompatible(pColorFilter))
			{
				list.Add(this.characters[i]);
			}
			// LockFilter.All skips the unlock lookup entirely and filters only on type and colour.
			if (pLockFilter == LockFilter.All && this.characters[i].IsFilterCompatible(pTypeFilter) && this.characters[i].IsFilterCompatible(pColorFilter))
			{
				list.Add(this.characters[i]);
			}
		}
		return list;
	}

	public CharacterData GetNextUnlockedCharacter(CharacterData pCurrentCharacter)
	{
		// Picks uniformly from every character still locked, of any type or colour; returns null
		// once everything is unlocked.
		List<CharacterData> characters = this.GetCharacters(LockFilter.Locked, TypeFilter.All, ColorFilter.All);
		if (characters.Count > 0)
		{
			return characters[UnityEngine.Random.Range(0, characters.Count)];
		}
		return null;
	}
	
	/// <summary>
	/// Builds a candidate list based on the unlock count, the lock filter and the luck flag, falls
	/// back to the plain filtered list if that comes back empty, then picks one uniformly at
	/// random.
	/// </summary>
	public CharacterData GetRandomCharacterToUnlock(LockFilter pLockFilter, CharacterType pTypeFilter, CharacterColor pColorFilter = CharacterColor.None, bool pIncreasedLuck = false)
	{
		List<CharacterData> characters = null;

        // For example, with 5 unlocked this gives 4, which is still under ALL_NEW_THRESHOLD (5),
        // so an All request only offers locked characters.
        int numberUnlocked = this.NumberCharactersUnlocked() - 1;
 
		if (!pIncreasedLuck)
		{			
#region Normal Chance

			// Early on, a request for any character is narrowed to ones the player does not yet
			// have; other lock filters are used exactly as given.
			if ( numberUnlocked < CharactersDataSet.ALL_NEW_THRESHOLD && pLockFilter == LockFilter.All)
			{
                characters = this.GetCharacters(LockFilter.Locked, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
			}
			else
			{
				characters = this.GetCharacters(pLockFilter, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
			}            
			
#endregion
		}

		else
		{
#region Legendary chance
			// Same early-game narrowing as the normal branch, checked before any luck roll.
			if ( numberUnlocked < CharactersDataSet.ALL_NEW_THRESHOLD && pLockFilter == LockFilter.All)
			{
				characters = this.GetCharacters(LockFilter.Locked, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
			}
			else if (pLockFilter == LockFilter.All)
			{
				// Random.value is in [0,1], so this gives an integer from 0 to 100; values below
				// 70 come up about 70% of the time.
				int randomChance = Mathf.RoundToInt(UnityEngine.Random.value * 100);
		
				if (randomChance < CharactersDataSet.INCREASED_LUCK_RANGE)
				{
					characters = this.GetCharacters(LockFilter.Locked, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
				}
				else
				{
					// A failed roll falls back to the full requested set, owned characters
					// included.
					characters = this.GetCharacters(pLockFilter, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
				}
			}
			else
			{
				characters = this.GetCharacters(pLockFilter, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
			}			
#endregion

		}
		
		// If narrowing to locked characters leaves nothing, for example when every red epic is
		// owned, this retries with the caller's own lock filter; if that filter was already
		// Locked, the retry is empty too.
		if (characters.Count == 0)
		{
			characters = this.GetCharacters(pLockFilter, GetFilterFromCharacterType(pTypeFilter), pColorFilter);
		}

		if (characters.Count > 0)
		{
			
			Debug.Log("Options Number = " + characters.Count); 
			// Random.Range with int arguments excludes the upper bound, so the index always falls
			// within the list.
			return characters[UnityEngine.Random.Range(0,characters.Count)];
		}

		return null;

	}

	
	/// <summary>
	/// Unknown ids return 0 seconds; otherwise the time is looked up in backend data by the
	/// character's type, so every character of one type shares a craft time.
	/// </summary>
	public int GetCharacterCraftTime(string pCharacterId)
	{
		CharacterData data = this.GetCharacter(pCharacterId);
		if ( data == null)
		{
			return 0;
		}
		return BackendGameData.Instance.GetIntKey(data.characterType, BackendGameData.Variables.UNBOXING_TIME, 1);
	}

	/// <summary>
	/// Works out the revive wait from purchased SKUs: some purchases remove it, others halve the
	/// backend's value for this character's type.
	/// </summary>
	public int GetSecondsToRevive(string pCharacterId)
	{
		CharacterData data = this.GetCharacter(pCharacterId);

        bool reducedTime = false;

        // The definite reduction SKU removes the wait for every type; the common SKU removes it
        // only for common characters.
        if (GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_DEFINITE_REVIVAL_TIME_REDUCTION) ||
            (data.characterType == CharacterType.Common
            && GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_COMMON_REVIVAL_TIME_REDUCTION)))
        {
            return 0;
        }

        // Only one type-specific SKU can apply, the one matching the character's type; base
        // characters have no reduction SKU here.
        if (data.characterType == CharacterType.Rare
            && GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_RARE_REVIVAL_TIME_REDUCTION))
        {
            reducedTime = true;
        }
        else if (data.characterType == CharacterType.Epic
            && GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_EPIC_REVIVAL_TIME_REDUCTION))
        {
            reducedTime = true;
        }
        else if (data.characterType == CharacterType.Legendary
            && GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_LEGENDARY_REVIVAL_TIME_REDUCTION))
        {
            reducedTime = true;
        }
        else if (data.characterType == CharacterType.Master
            && GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_MASTER_REVIVAL_TIME_REDUCTION))
        {
            reducedTime = true;
        }

        int secondsToRevive = BackendGameData.Instance.GetIntKey(data.characterType, BackendGameData.Variables.REVIVAL_TIME, 1);

        if (reducedTime)
        {
            // Integer division rounds down, for example 301 seconds becomes 150.
            secondsToRevive /= 2;
        }

        return secondsToRevive;
	}

	/// <summary>
	/// True while at least one character of this type is still locked, which is the condition for
	/// that type to have anything new left to unlock.
	/// </summary>
	public bool IsCharacterTypeAvailable(CharacterType pType)
	{
		return this.GetCharacters(LockFilter.Locked, pType).Count > 0;
	}
	
	/// <summary>
	/// Appends without checking for duplicate ids, and the new entry counts toward every total and
	/// filter result from then on.
	/// </summary>
	public void AddCharacterProgressionItem(CharacterData pItem)
	{
		this.characters.Add(pItem);
	}

	/// <summary>
	/// Rebuilds the filtered list on each call, so the result follows GameData.currentGameData as
	/// it changes.
	/// </summary>
	public int NumberCharactersUnlocked()
	{
		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.All, ColorFilter.All);
		
		return unlockedCharacters.Count;
	}

	public bool AllCharactersUnlocked()
    {
		bool allUnlocked = false;

		// With the current constants this is 1 + 4 × 3 × 3 + 1 × 3 + 1 = 41.
		int totalCharacters = CharactersDataSet.BASE_NUMBER_OF_CHARACTERS_PER_COLOR +
								(CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR * 3 * 3)
								+ CharactersDataSet.LEGENDARY_NUMBER_OF_CHARACTERS_PER_COLOR * 3
								+ MASTER_NUMBER_OF_CHARACTERS_PER_COLOR;	//COMMON, RARE AND EPIC HAVE 4 CHARACTERS PER COLOR

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.All, ColorFilter.All);
		// Uses an exact equality check, so a list holding more unlocked characters than the
		// computed total also returns false.
		if (unlockedCharacters.Count == totalCharacters)
		{
			allUnlocked = true;
		}
		return allUnlocked;
    }

	public bool AllCommonCharactersUnlocked()
	{
		bool isUnlocked = false;

		// Four per colour across three colours gives 12 common characters expected.
		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR * 3;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Common, ColorFilter.All);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllCommonRedCharactersUnlocked()
	{
		bool isUnlocked = false;

		// Single-colour checks compare against the per-colour count of 4.
		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Common, ColorFilter.Red);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllCommonBlueCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Common, ColorFilter.Blue);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllCommonGreenCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Common, ColorFilter.Green);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllEpicCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR * 3;

		// Uses the ColorFilter overload with its default of ColorFilter.All, the same filter the
		// other whole-type checks pass explicitly.
		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Epic);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllEpicRedCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Epic, ColorFilter.Red);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllEpicBlueCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Epic, ColorFilter.Blue);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllEpicGreenCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Epic, ColorFilter.Green);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllRareCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR * 3;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Rare, ColorFilter.All);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllRareRedCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Rare, ColorFilter.Red);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllRareBlueCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Rare, ColorFilter.Blue);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllRareGreenCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.DEFAULT_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Rare, ColorFilter.Green);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllLegendaryCharactersUnlocked()
	{
		bool isUnlocked = false;

		// Legendary totals reuse the base per-colour constant: 1 × 3 colours = 3 expected.
		int maxCharacters = CharactersDataSet.BASE_NUMBER_OF_CHARACTERS_PER_COLOR * 3;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Legendary, ColorFilter.All);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllLegendaryRedCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.BASE_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Legendary, ColorFilter.Red);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllLegendaryBlueCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.BASE_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Legendary, ColorFilter.Blue);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllLegendaryGreenCharactersUnlocked()
	{
		bool isUnlocked = false;

		int maxCharacters = CharactersDataSet.BASE_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Legendary, ColorFilter.Green);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}

	public bool AllMasterCharactersUnlocked()
	{
		bool isUnlocked = false;

		// Expects exactly one unlocked master; the master check reuses
		// BASE_NUMBER_OF_CHARACTERS_PER_COLOR rather than MASTER_NUMBER_OF_CHARACTERS_PER_COLOR,
		// and both are 1.
		int maxCharacters = CharactersDataSet.BASE_NUMBER_OF_CHARACTERS_PER_COLOR;

		List<CharacterData> unlockedCharacters = GetCharacters(LockFilter.Unlocked, TypeFilter.Master, ColorFilter.All);
		if (unlockedCharacters.Count == maxCharacters)
		{
			isUnlocked = true;
		}
		return isUnlocked;
	}
}
