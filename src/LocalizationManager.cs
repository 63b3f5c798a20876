/*
 * Loads one language's JSON word table from Resources into a dictionary and serves lookups by key,
 * as a singleton kept across scene loads. Awake picks the start language from the system language.
 * The next and previous methods cycle through the eight languages, store the index in PlayerPrefs,
 * reload the table and rebuild the CultureInfo from the table's LOCALE entry. Each load broadcasts
 * LanguageChanged so listeners can re-read their text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    private const string CURRENT_LANGUAGE_KEY = "Current_Language";
    private const string LOCALIZATION_PATH = "Localization/";

    /// <summary>
    /// Member order must match LanguageName: an index is cast from one enum to the other, so
    /// position 1 is both Spanish and "es".
    /// </summary>
    public enum LanguageAbbreviation
    {
        en, es, fr, it, pt, ru, tr, de,
        Count
    };

    public enum LanguageName
    {
        English,
        Spanish,
        French,
        Italian,
        Portuguese,
        Russian,
        Turkish,
        German,
        Count
    };
    

    private Dictionary<string, string> _words;
    private int _currentLanguage;

    private CultureInfo _culturalInfo;

    public CultureInfo CulturalInfoFormat
    {
        get
        {
            if (_culturalInfo == null)
            {
                // Built lazily from the LOCALE translation if nothing has set it yet; Awake and
                // the language changers set it directly.
                _culturalInfo = new CultureInfo(GetTranslation("LOCALE"));
            }
            return _culturalInfo;
        }
    }


    private static LocalizationManager _instance;

    public static LocalizationManager Instance
    {
        get { return _instance; }

        set { _instance = value; }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second manager removes itself and returns before touching the word table, so the
            // first instance keeps its loaded language.
            Destroy(gameObject);
            return;
        }

        _currentLanguage = 0;
        _words = new Dictionary<string, string>();
        SetupLanguageUsingSystemLanguage();
        LoadJsonFile((LanguageName)_currentLanguage);
        _culturalInfo = new CultureInfo(GetTranslation("LOCALE"));
    }

    private void SetupLanguageUsingSystemLanguage()
    {
        // The indices follow the LanguageName order; any system language not listed here falls
        // back to 0, English.
        if(Application.systemLanguage == SystemLanguage.Spanish)
        {
            _currentLanguage = 1;
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            _currentLanguage = 2;
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            _currentLanguage = 3;
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            _currentLanguage = 4;
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            _currentLanguage = 5;
        }
        else if (Application.systemLanguage == SystemLanguage.Turkish)
        {
            _currentLanguage = 6;
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            _currentLanguage = 7;
        }
        else
        {
            _currentLanguage = 0;
        }
    }

    public string GetCurrentLanguageName()
    {
        return (((LanguageName)_currentLanguage).ToString());
    }

    private void GetSavedCurrentLanguage()
    {
        _currentLanguage = PlayerPrefs.GetInt(CURRENT_LANGUAGE_KEY, 0);
    }

    private void LoadJsonFile(LanguageName pLanguageName)
    {
        var t_languageAbbreviation = (LanguageAbbreviation)pLanguageName;
        LoadJsonFile(t_languageAbbreviation);
    }

    private void LoadJsonFile(LanguageAbbreviation pLanguageAbbreviation)
    {
        // The resource path is the folder plus the abbreviation, e.g. Spanish gives
        // "Localization/es".
        var t_json = Resources.Load<TextAsset>(LOCALIZATION_PATH + pLanguageAbbreviation.ToString()).text;

        _currentLanguage = (int)pLanguageAbbreviation;


        ReadLanguageData(t_json);

        Messenger.Broadcast(DodgeEventType.LanguageChanged);
    }

    public void ReadLanguageData(string pData)
    {
        var t_dictionary = JSON.Parse(pData);

        // The table is emptied first so keys from the previous language do not remain.
        _words.Clear();

        foreach (string t_key in t_dictionary.Keys)
        {
            _words.Add(t_key, (string)t_dictionary[t_key]);
        }
    }

    public string GetTranslation(string pKey)
    {
        string t_text = string.Empty;

        if (_words.ContainsKey(pKey))
        {
            t_text = _words[pKey];
        }
        else
        {
            // A missing key yields a visible marker string and a warning rather than an exception.
            t_text = "KEY_NOT_FOUND";
            Debug.LogWarning("Key not found: " + pKey);
        }

        return t_text;

    }

    public void ChangeNextLanguage()
    {
        _currentLanguage++;

        // Wraps past the last language: German is 7, so 8 equals Count and becomes 0, English.
        if (_currentLanguage == (int)LanguageAbbreviation.Count)
        {
            _currentLanguage = 0;
        }

        PlayerPrefs.SetInt(CURRENT_LANGUAGE_KEY, _currentLanguage);
        LoadJsonFile((LanguageName)_currentLanguage);
        _culturalInfo = new CultureInfo(GetTranslation("LOCALE"));
    }

    public void ChangePreviousLanguage()
    {
        _currentLanguage--;

        // Wraps below the first language: 0 becomes -1 and then 7, German.
        if (_currentLanguage == -1)
        {
            _currentLanguage = (int)LanguageAbbreviation.Count - 1;
        }

        PlayerPrefs.SetInt(CURRENT_LANGUAGE_KEY, _currentLanguage);
        LoadJsonFile((LanguageName)_currentLanguage);
        _culturalInfo = new CultureInfo(GetTranslation("LOCALE"));
        Messenger.Broadcast(DodgeEventType.LanguageChanged);
    }
}
