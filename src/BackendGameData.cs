using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;
using Characters;
using Rays;

/// <summary>
/// Tuning values that the backend sends as title data, read by
/// PelratraBackEndManager.OnTitleDataRecievedSuccess. Key format of the title data:
/// "GeneralData" is a JSON object whose keys are the names of Variables, e.g.
/// {"FREE_COINS_AD_REWARD_AMOUNT": 50, "STORE_ORDER": "A,B"}; "BaseCharacterData",
/// "CommonCharactersData", "RareCharactersData", "EpicCharactersData", "LegendaryCharactersData"
/// and "MasterCharactersData" are JSON objects of the same form holding the values of that
/// character type (read with a CharacterType); "EndlessModeGameData", "MissionStarterGameData",
/// "MissionEasyGameData", "MissionMidGameData" and "MissionHardGameData" hold that mode's gameplay
/// XML as a string. Values are JSON numbers or strings; numbers use the invariant culture (a dot).
/// A key that is absent, or not a number where one is asked, gives the caller's default.
/// The last data read is kept in PlayerPrefs and read back by Initialize, so it also holds offline.
/// </summary>
public class BackendGameData
{
    public enum Variables
    {
        CURRENT_GAME_VERSION,
        CURRENT_GAME_VERSION_OVERRIDE_ANDROID,
        STORE_ORDER,
        DISABLE_PLAYFAB_LEADERBOARDS,
        FREE_COINS_AD_REWARD_AMOUNT,
        CHALLENGES_GEMS_REWARD_FREQUENCY,
        COINS_TO_GEMS_CONVERSION_RATE,
        GEMS_TIME_CONVERSION,
        DISTANCE_TO_CHANGE_ENVIRONMENT,
        NEW_RECORD_BONUS_COINS,
        COLLECTING_ALL_BONUS,
        COMMULATIVE_COLLECTING_REWARD,
        TYPE_COLLECTING_REWARD,
        UNBOXING_TIME,
        REVIVAL_TIME,
        BASE_REVIVAL_COST,
        REVIVAL_COST_MULTIPLIER,
        SUPPORTED_SHIELDS_SLOTS_ENDLESS,
        SUPPORTED_SHIELDS_SLOTS_MISSIONS_START,
        SUPPORTED_SHIELDS_SLOTS_MISSIONS_ROUNDS,
        START_BOOST_DISTANCE,
        SPEED_BOOST_DISTANCE,
        NORMAL_POWERUP_DURATION,
        MEGA_POWERUP_DURATION,
        NORMAL_POWERUP_DROP_RATE_TIME,
        MEGA_POWERUP_DROP_RATE_TIME,
        CUBEZILLA_POWERUP_PROBABILITY,
        BOOST_POWERUP_PROBABILITY,
        COINS_POWERUP_PROBABILITY,
        FREEZE_POWERUP_PROBABILITY,
        WALLS_POWERUP_PROBABILITY,
        SHIELD_POWERUP_PROBABILITY
    }

    private const string GENERAL_DATA_CACHE_KEY = "BACKEND_GENERAL_DATA";
    private const string CHARACTER_DATA_CACHE_KEY = "BACKEND_CHARACTER_DATA_";

    private static BackendGameData _instance;

    private readonly Dictionary<string, string> _generalData = new Dictionary<string, string>();
    private readonly Dictionary<CharacterType, Dictionary<string, string>> _characterData = new Dictionary<CharacterType, Dictionary<string, string>>();
    private readonly Dictionary<GameMode, string> _gamePlayData = new Dictionary<GameMode, string>();

    /// <summary>
    /// Null until Initialize has run.
    /// </summary>
    public static BackendGameData Instance
    {
        get { return _instance; }
    }

    public static void Initialize()
    {
        _instance = new BackendGameData();
        _instance.ReadData(PlayerPrefs.GetString(GENERAL_DATA_CACHE_KEY, string.Empty));

        foreach (CharacterType type in Enum.GetValues(typeof(CharacterType)))
        {
            _instance.ReadData(type, PlayerPrefs.GetString(CHARACTER_DATA_CACHE_KEY + type, string.Empty));
        }
    }

    public bool ReadData(string pData)
    {
        if (!ParseInto(pData, _generalData))
        {
            return false;
        }

        PlayerPrefs.SetString(GENERAL_DATA_CACHE_KEY, pData);
        return true;
    }

    public bool ReadData(CharacterType pType, string pData)
    {
        Dictionary<string, string> values;
        if (!_characterData.TryGetValue(pType, out values))
        {
            values = new Dictionary<string, string>();
            _characterData.Add(pType, values);
        }

        if (!ParseInto(pData, values))
        {
            return false;
        }

        PlayerPrefs.SetString(CHARACTER_DATA_CACHE_KEY + pType, pData);
        return true;
    }

    /// <summary>
    /// Also stored under the mode's name in PlayerPrefs, the cache that GameModeData falls back to.
    /// </summary>
    public void LoadGamePlayData(GameMode pMode, string pData)
    {
        _gamePlayData[pMode] = pData;
        PlayerPrefs.SetString(pMode.ToString(), pData);
    }

    /// <summary>
    /// Empty when the backend sent nothing for the mode.
    /// </summary>
    public string ReadGamePlayData(GameMode pMode)
    {
        string data;
        return _gamePlayData.TryGetValue(pMode, out data) && data != null ? data : string.Empty;
    }

    public int GetIntKey(Variables pKey, int pDefault = 0)
    {
        return ToInt(Find(_generalData, pKey), pDefault);
    }

    public int GetIntKey(CharacterType pType, Variables pKey, int pDefault = 0)
    {
        return ToInt(Find(GetCharacterValues(pType), pKey), pDefault);
    }

    public float GetFloatKey(Variables pKey, float pDefault = 0f)
    {
        return ToFloat(Find(_generalData, pKey), pDefault);
    }

    public float GetFloatKey(CharacterType pType, Variables pKey, float pDefault = 0f)
    {
        return ToFloat(Find(GetCharacterValues(pType), pKey), pDefault);
    }

    public string GetStringKey(Variables pKey, string pDefault)
    {
        string value = Find(_generalData, pKey);
        return value != null ? value : pDefault;
    }

    // A failed parse leaves the earlier values in place.
    private static bool ParseInto(string pData, Dictionary<string, string> pValues)
    {
        if (string.IsNullOrEmpty(pData))
        {
            return false;
        }

        try
        {
            JSONNode parsedData = JSON.Parse(pData);
            if (parsedData == null)
            {
                return false;
            }

            pValues.Clear();
            foreach (string key in parsedData.Keys)
            {
                pValues[key] = parsedData[key].Value;
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Error reading backend game data. " + e.Message);
        }

        return false;
    }

    private Dictionary<string, string> GetCharacterValues(CharacterType pType)
    {
        Dictionary<string, string> values;
        return _characterData.TryGetValue(pType, out values) ? values : null;
    }

    private static string Find(Dictionary<string, string> pValues, Variables pKey)
    {
        string value;
        return pValues != null && pValues.TryGetValue(pKey.ToString(), out value) ? value : null;
    }

    private static int ToInt(string pValue, int pDefault)
    {
        int intValue;
        if (int.TryParse(pValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
        {
            return intValue;
        }

        float floatValue;
        if (float.TryParse(pValue, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
        {
            return (int)floatValue;
        }

        return pDefault;
    }

    private static float ToFloat(string pValue, float pDefault)
    {
        float floatValue;
        return float.TryParse(pValue, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue) ? floatValue : pDefault;
    }
}
