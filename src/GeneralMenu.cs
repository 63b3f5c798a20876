/*
 * Runs the main menu's top bar and navigation. It shows the coin and gem balances and the best
 * score, opens the store from the currency buttons, and switches menu states for the navigation
 * buttons with a sound that tells whether the switch happened. Balances refresh on inventory
 * updates while the menu is enabled and on language changes. It also drives the new-character
 * sequence: ValidateNewCharacter looks for a ready workbench, a popup leads to OnPopUpRespond,
 * which unlocks and saves the character, and OnNewCharacterPanelClosed may chain a mission or
 * merge popup before reporting back to the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rays;
using Monetization;
using System.Globalization;
using Characters;
using Pixelplacement;

public class GeneralMenu : MonoBehaviour
{

    [SerializeField]
    private Text _coinsText;

    [SerializeField]
    private Text _gemsText;

    [SerializeField]
    GameObject _hudParent;

    [SerializeField]
    private Color _selectedColor;

    [SerializeField]
    private Color _unselectedColor;

    [SerializeField] private Image[] _buttons;

    [SerializeField]
    Text _bestDodgeValue;

    [SerializeField]
    WorkbenchNotification _magicCubeNotification;

    [SerializeField] GeneralMenuButton _workbenchButton;

    [SerializeField] Button _coinsButton;
    [SerializeField] Button _gemsButton;

    [SerializeField] Text _userName;

    /// <summary>
    /// Id of the character granted by the last opened workbench. It is kept for
    /// OnNewCharacterPanelClosed, which runs later, after the result panel closes.
    /// </summary>
    string _showRewardLastChar;

    static GeneralMenu _instance;
    /// <summary>
    /// The caller's callback and merge flag are stored here because the sequence finishes later, in
    /// OnNewCharacterPanelClosed. A second ValidateNewCharacter call before then overwrites both.
    /// </summary>
    Action<bool> _onNewCharacterSequenceCompleted;
    bool _checkMerge;

    /// <summary>
    /// Workbench chosen by ValidateNewCharacter; OnPopUpRespond reads it and then clears it.
    /// </summary>
    WorkBenchData _workbenchData;

    const string OPEN_CHEST_KEY = "CHEST_AVAILABLE_POPUP";

    public static GeneralMenu Instance
    {
        get { return _instance;  }
    }

    public GameObject HudParent
    {
        get
        {
            return _hudParent;
        }
    }

    public WorkbenchNotification MagicCubeNotification
    {
        get
        {
            return _magicCubeNotification;
        }
    }

    void Awake()
    {
        _instance = this;

        Messenger.AddListener(DodgeEventType.LanguageChanged, LanguageChanged);

        // With no loaded game data, the balances, best score, currency button wiring and workbench
        // button state are all skipped.
        if (GameData.currentGameData != null)
        {
            // The workshop unlocks once two or more characters are unlocked. This file only ever
            // writes 1 to this key, and that value is what the workshop button and
            // OnWorkshopButtonPressed check.
            if  (GameData.currentGameData.GetTotalUnlockedCharacters() >= 2) {
               PlayerPrefs.SetInt("WORKBENCH_RESTRICTION_KEY", 1);
            }

            RefreshCurrencies();

            UpdateBestDodgeValue();

            // Listeners are removed first, so each currency button ends up with a single handler
            // even if this code runs again on the same buttons.
            _gemsButton.onClick.RemoveAllListeners();
            _coinsButton.onClick.RemoveAllListeners();

            _gemsButton.onClick.AddListener(OnGemsCurrencyClick);
            _coinsButton.onClick.AddListener(OnCoinsCurrencyClick);

            if (_workbenchButton != null)
            {
                if (PlayerPrefs.GetInt("WORKBENCH_RESTRICTION_KEY", 0) == 0)
                {
                    _workbenchButton.SetDisable(true);
                }
                else {
                    _workbenchButton.SetDisable(false);
                }
            }
        }

    }


	void OnCoinsCurrencyClick()
	{
		StoreManager.Instance.ShowStoreScreen(OnStoreClosed, StorePopup.StoryType.Coins);
	}

	void OnGemsCurrencyClick()
	{
		StoreManager.Instance.ShowStoreScreen(OnStoreClosed, StorePopup.StoryType.Gems);
	}



    public void UpdateBestDodgeValue()
    {
        if (_bestDodgeValue != null)
        {
            _bestDodgeValue.text = GameData.currentGameData.MaxScore.ToString();
        }
    }

    public void OnOptionsButtonPressed()
    {
        // ChangeState reports whether the switch happened, and that result picks the normal or the
        // disabled button sound.
        bool couldChange = MenusController.Instance.ChangeState("OptionsMenuState");
        PlayAudioButton(couldChange);
    }

    public void OnLeaderboardsButtonPressed()
    {

        // The leaderboard and store buttons always play the normal sound, since they open screens
        // without a menu state change.
        PlayAudioButton(true);

        SocialManager.Instance.ShowLeaderboardSelectionScreen();
    }

    public void OnMainMenuButtonPressed()
    {
        UpdateBestDodgeValue();
        bool couldChange = MenusController.Instance.ChangeState("MainMenuState");
        PlayAudioButton(couldChange);
    }

    public void OnStoreButtonPressed()
    {
        PlayAudioButton(true);

        StoreManager.Instance.ShowStoreScreen(OnStoreClosed, StorePopup.StoryType.Server);
    }

    void OnStoreClosed()
    {
    }

    public void OnCharactersButtonPressed()
    {
        bool couldChange = MenusController.Instance.ChangeState("CharacterMenuState");
        PlayAudioButton(couldChange);
    }

    public void OnWorkshopButtonPressed()
    {

        // While the key is still 0, the press is ignored with no sound, which matches the disabled
        // workbench button set up in Awake.
        if (PlayerPrefs.GetInt("WORKBENCH_RESTRICTION_KEY", 0) == 1)
        {
            bool couldChange = MenusController.Instance.ChangeState("WorkShopMenuState");
            PlayAudioButton(couldChange);
        }

    }

    


    void PlayAudioButton(bool pCouldChange)
    {
        if (pCouldChange)
        {
            AudioManager.Instance.PlayAudio(AudioTracks.MainMenuButtonPressed, false, false, 1f, 1f);
        }
        else
        {
            AudioManager.Instance.PlayAudio(AudioTracks.MainMenuDisabledButtonPressed, false, false, 1f, 1f);
        }
    }

    public void InventoryUpdated(InventoryItemType pType)
    {
        RefreshCurrencies();

        UpdateBestDodgeValue();
    }

    private void RefreshCurrencies()
    {
        // Formats with the culture named by the LOCALE translation and the n0 pattern, giving
        // grouped whole numbers: 1234567 shows as 1,234,567 under en-US and as 1.234.567 under
        // de-DE. The CultureInfo constructor throws if the translation is not a known culture
        // name.
        _coinsText.text = string.Format(new CultureInfo(LocalizationManager.Instance.GetTranslation("LOCALE")), "{0:n0}", GameData.currentGameData.CoinsBalance);
        _gemsText.text = string.Format(new CultureInfo(LocalizationManager.Instance.GetTranslation("LOCALE")), "{0:n0}", GameData.currentGameData.GemsBalance);
    }

    void OnDisable()
    {
        if (InventoryController.Instance != null)
        {
            // Pairs with the subscription in OnEnable, so inventory updates are handled only while
            // the menu is enabled.
            InventoryController.Instance.OnPlayerInventoryUpdate -= InventoryUpdated;
        }
    }

    void OnEnable()
    {
        if (InventoryController.Instance != null)
        {
            InventoryController.Instance.OnPlayerInventoryUpdate += InventoryUpdated;
            // Refreshes at once to pick up balance changes made while the menu was disabled.
            InventoryUpdated(InventoryItemType.None);
        }
    }

    public void OnPanelSelected(string pName)
    {

    }

    public void ShowNavigationBar()
    {
    }

    public void HideNavigationBar()
    {
    }

    /// <summary>
    /// Returns true when a ready workbench was found; the callback then gets true only after the
    /// new-character panel closes. Returns false when no workbench is ready, after calling the
    /// callback with false.
    /// </summary>
    public bool ValidateNewCharacter(Action<bool> pOnSequenceCompleted, bool pCheckMerge)
    {
        bool noChestUnlocked = false;
        _checkMerge = pCheckMerge;
        _onNewCharacterSequenceCompleted = pOnSequenceCompleted;
        // Only the first ready workbench in list order is handled per call; any others wait for
        // later calls.
        for (int i = 0; i != GameData.currentGameData.Workbenches.Count; i++)
        {
            if (GameData.currentGameData.Workbenches[i].IsReady())
            {
                _workbenchData = GameData.currentGameData.Workbenches[i];
                NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation(OPEN_CHEST_KEY), NotificationImageType.Chest, true, OnPopUpRespond);

       
                return true;
            }
        }

        if (!noChestUnlocked)
        {
            if (_onNewCharacterSequenceCompleted != null)
            {
                pOnSequenceCompleted(false);
            }
        }

        return false;
    }

    public void OnPopUpRespond()
    {
        CharacterData characterData = CharactersDataSet.Instance.GetCharacter(_workbenchData.CurrentCharacter);
        _showRewardLastChar = characterData.id;
        // Read before UnlockCharacter below, since after that call the character would already
        // count as unlocked.
        bool newColor = !GameData.currentGameData.IsCharacterUnlocked(characterData.id);

        NewCharacterPanel.Instance.ShowResult("Character!", characterData, newColor, OnNewCharacterPanelClosed);

        GameData.currentGameData.UnlockCharacter(characterData.id, false, false);

        // Runs before the workbench is cleared, because it reads the workbench's CurrentCharacter.
        AnalyticsCharacterUnlocked(_workbenchData);
      
        _workbenchData.Clear();
        SaveLoadManager.Save(true);
    }

    void AnalyticsCharacterUnlocked(WorkBenchData pData) {
        var kparams = new Dictionary<string, System.Object>();
        var tempChar = CharactersDataSet.Instance.GetCharacter(pData.CurrentCharacter);
        // Read after UnlockCharacter in OnPopUpRespond, so the count is taken after the unlock. A
        // count of 2 or more is reported as a duplicate.
        var tempDuplicate = GameData.currentGameData.GetNumberOfCards(tempChar.id);

        kparams.Add("characterReceivedId", tempChar.id);
        kparams.Add("characterReceivedName", tempChar.displayName);
        kparams.Add("characterAmount", tempDuplicate);
        kparams.Add("isDuplicate", tempDuplicate >= 2);

        AnalyticsManager.Instance.CreateAndSubmitEvent("characterUnlocked", kparams);
    }


    public void OnNewCharacterPanelClosed(bool pValue)
    {

        // When a merge check was requested, the mission popup is shown if the character's numbers
        // call for it and onboarding is complete; otherwise the merge-encourage popup is shown. In
        // every case the caller's callback then receives true.
        if (_checkMerge)
        {
           var character = CharactersDataSet.Instance.GetCharacter(_showRewardLastChar);
            if(MissionUnlockedPopup.Instance.ShouldShowPopupDueToNumbers(character) && GameData.currentGameData.IsOnboardingSequenceComplete())
            {
                MissionUnlockedPopup.Instance.ShowPopup(character);
            }
            else
            {
                MergeEncouragePopup.Instance.ShowPopup(character);
            }
        }

        if (_onNewCharacterSequenceCompleted != null)
        {
            _onNewCharacterSequenceCompleted(true);
        }
    }

   

    private void LanguageChanged()
    {
        RefreshCurrencies();
    }

    void OnDestroy()
    {
        // Pairs with the listener added in Awake, so a destroyed menu is not called on later
        // language changes.
        Messenger.RemoveListener(DodgeEventType.LanguageChanged, LanguageChanged);
    }

}
