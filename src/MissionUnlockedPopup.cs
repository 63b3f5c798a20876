using System;
using System.Collections.Generic;
using Characters;
using Monetization;
using Rays;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class MissionUnlockedPopup.
/// </summary>
public class MissionUnlockedPopup : MonoBehaviour
{
    /// <summary>
    /// The prefs popup shown prefix
    /// </summary>
    private const string PREFS_POPUP_SHOWN_PREFIX = "ShownMissionUnlockedPopup";

    /// <summary>
    /// The container
    /// </summary>
    [SerializeField]
    private GameObject _container;

    /// <summary>
    /// The mission preview images
    /// </summary>
    [SerializeField]
    private List<Image> _missionPreviewImages;

    /// <summary>
    /// The close button
    /// </summary>
    [SerializeField]
    private Button _closeButton;

    /// <summary>
    /// The pay gem cost button
    /// </summary>
    [SerializeField]
    private Button _payGemCostButton;

    /// <summary>
    /// The pay coin cost button
    /// </summary>
    [SerializeField]
    private Button _payCoinCostButton;

    /// <summary>
    /// The ok button
    /// </summary>
    [SerializeField]
    private Button _okButton;

    /// <summary>
    /// The mission name title
    /// </summary>
    [SerializeField]
    private Text _missionNameTitle;

    /// <summary>
    /// The pay gem cost text
    /// </summary>
    [SerializeField]
    private Text _payGemCostText;

    /// <summary>
    /// The pay coin cost text
    /// </summary>
    [SerializeField]
    private Text _payCoinCostText;

    /// <summary>
    /// The instance
    /// </summary>
    private static MissionUnlockedPopup _instance;

    /// <summary>
    /// The latest game mode
    /// </summary>
    private GameMode _latestGameMode;

    /// <summary>
    /// The latest character data
    /// </summary>
    private CharacterData _latestCharacterData;

    /// <summary>
    /// The on go to mimission callback
    /// </summary>
    private Action _onGoToMimissionCallback;

    /// <summary>
    /// The show tutorial flow
    /// </summary>
    private bool _showTutorialFlow;

    /// <summary>
    /// The show by a character unlock
    /// </summary>
    private bool _showByACharacterUnlock;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static MissionUnlockedPopup Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // The popup survives scene loads, so the singleton stays valid across menus.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        HidePopup();

        // The gem button gets no listener here.
        _closeButton.onClick.AddListener(OnCloseButtonPressed);
        _payCoinCostButton.onClick.AddListener(OnPayCoinsButtonPressed);
        _okButton.onClick.AddListener(OnOkButtonPressed);
    }

    /// <summary>
    /// Called when [ok button pressed].
    /// </summary>
    public void OnOkButtonPressed()
    {
        OnPopupRedirect(false);
    }

    /// <summary>
    /// Called when [pay coins button pressed].
    /// </summary>
    private void OnPayCoinsButtonPressed()
    {
        OnPopupRedirect(true);
    }

    /// <summary>
    /// Called when [popup redirect].
    /// </summary>
    /// <param name="pCanAffordIt">if set to <c>true</c> [p can afford it].</param>
    private void OnPopupRedirect(bool pCanAffordIt)
    {
        // The caller's callback runs before the popup hides and the menu changes.
        if (_onGoToMimissionCallback != null)
        {
            _onGoToMimissionCallback();
        }

        HidePopup();
        MissionsMenuState.gameModeToClick = _latestGameMode;

        // ChangeToMenus is used when a GameManager exists and ChangeState when it does not. Both
        // branches share the same tutorial check.
        if (GameManager.Instance != null)
        {
            // The tutorial route runs only for a mode whose popup has not been marked as shown,
            // and only after onboarding is complete. Only this route marks the mode as shown, so
            // other routes let the tutorial offer come back.
            if (_showTutorialFlow && GameData.currentGameData.IsOnboardingSequenceComplete())
            {
                MissionsMenuState.firstTimeUnlockingAMission = pCanAffordIt;
                MainMenuState.hintDodgeMode = true;
                MenusController.Instance.ChangeToMenus("MainMenuState");
                MarkAsShownPopup(_latestGameMode);
            }
            else
            {
                MenusController.Instance.ChangeToMenus("MissionsMenuState");
                // autoClickMission is set after ChangeToMenus, while in the no-GameManager branch
                // it is set before ChangeState.
                MissionsMenuState.autoClickMission = pCanAffordIt;
            }
        }
        else if (_showTutorialFlow && GameData.currentGameData.IsOnboardingSequenceComplete())
        {
            MissionsMenuState.firstTimeUnlockingAMission = pCanAffordIt;
            MainMenuState.hintDodgeMode = true;
            MenusController.Instance.ChangeState("MainMenuState");
            MarkAsShownPopup(_latestGameMode);
        }
        else
        {
            MissionsMenuState.firstTimeUnlockingAMission = false;
            MissionsMenuState.autoClickMission = pCanAffordIt;
            MenusController.Instance.ChangeState("MissionsMenuState");
        }
    }

    /// <summary>
    /// Called when [close button pressed].
    /// </summary>
    private void OnCloseButtonPressed()
    {
        HidePopup();
    }

    /// <summary>
    /// Shows the popup.
    /// </summary>
    /// <param name="pGameMode">The p game mode.</param>
    /// <param name="pCanAffordIt">if set to <c>true</c> [p can afford it].</param>
    /// <param name="pOnGotoMission">The p on goto mission.</param>
    public void ShowPopup(GameMode pGameMode, bool pCanAffordIt, Action pOnGotoMission = null)
    {
        _onGoToMimissionCallback = pOnGotoMission;

        _showByACharacterUnlock = false;
        _latestGameMode = pGameMode;

        // Decided once per show, from the PlayerPrefs flag for this mode.
        _showTutorialFlow = (!HasBeenShownPopup(pGameMode));

        UpdatePopup(pGameMode, pCanAffordIt);
        _container.SetActive(true);
        AudioManager.Instance.PlayAudio(AudioTracks.GotNewMagicCube);
    }

    /// <summary>
    /// Hides the popup.
    /// </summary>
    private void HidePopup()
    {
        _container.SetActive(false);
    }

    /// <summary>
    /// Shows the popup.
    /// </summary>
    /// <param name="pData">The p data.</param>
    public void ShowPopup(CharacterData pData)
    {
        _latestCharacterData = pData;
        bool pCanAffordIt = InventoryController.Instance.CanAfford(CharacterData.GetMissionCost(GetGameMode(pData.characterType)), InventoryItemType.Coins);
        ShowPopup(GetGameMode(pData.characterType), pCanAffordIt);
        // Set after ShowPopup, which resets this flag to false.
        _showByACharacterUnlock = true;
    }

    /// <summary>
    /// Updates the popup.
    /// </summary>
    /// <param name="pGameMode">The p game mode.</param>
    /// <param name="pCanAffordIt">if set to <c>true</c> [p can afford it].</param>
    private void UpdatePopup(GameMode pGameMode, bool pCanAffordIt)
    {
        for (int i = 0; i < _missionPreviewImages.Count; i++)
        {
            _missionPreviewImages[i].gameObject.SetActive(false);
        }

        // Preview images are indexed by GameMode value minus 1, so the list must follow the enum
        // order starting at value 1. MissionStarter has no title case here.
        _missionPreviewImages[(int)pGameMode - 1].gameObject.SetActive(true);
        switch (pGameMode)
        {
            case GameMode.MissionEasy:
                _missionNameTitle.text = LocalizationManager.Instance.GetTranslation("COMMON_RESCUE");
                break;
            case GameMode.MissionMedium:
                _missionNameTitle.text = LocalizationManager.Instance.GetTranslation("RARE_RESCUE");
                break;
            case GameMode.MissionHard:
                _missionNameTitle.text = LocalizationManager.Instance.GetTranslation("EPIC_RESCUE");
                break;
        }

        // Exactly one of the pay-coins and OK buttons is shown, depending on whether the player
        // can afford the mission.
        if (pCanAffordIt)
        {
            _payCoinCostButton.gameObject.SetActive(true);
            _okButton.gameObject.SetActive(false);
        }
        else
        {
            _okButton.gameObject.SetActive(true);
            _payCoinCostButton.gameObject.SetActive(false);
        }

        _payCoinCostText.text = CharacterData.GetMissionCost(pGameMode).ToString();
        // The gem price is worked out from the coin cost, so both prices describe the same
        // mission.
        _payGemCostText.text = InventoryController.ValueConversionToGems(CharacterData.GetMissionCost(pGameMode)).ToString();
    }

    /// <summary>
    /// Determines whether [has been shown popup] [the specified p game mode].
    /// </summary>
    /// <param name="pGameMode">The p game mode.</param>
    /// <returns><c>true</c> if [has been shown popup] [the specified p game mode]; otherwise, <c>false</c>.</returns>
    private bool HasBeenShownPopup(GameMode pGameMode)
    {
        bool result = true;
        string prefsString = PREFS_POPUP_SHOWN_PREFIX + pGameMode.ToString();
        // A missing key reads as 0, meaning the popup has not been shown yet.
        if (PlayerPrefs.GetInt(prefsString, 0) == 0)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Marks as shown popup.
    /// </summary>
    /// <param name="pGameMode">The p game mode.</param>
    private void MarkAsShownPopup(GameMode pGameMode)
    {
        string prefsString = PREFS_POPUP_SHOWN_PREFIX + pGameMode.ToString();
        PlayerPrefs.SetInt(prefsString, 1);
        // The prefs are saved straight away so the shown flag survives the app closing.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Determines whether [is game mode locked] [the specified p data].
    /// </summary>
    /// <param name="pData">The p data.</param>
    /// <returns><c>true</c> if [is game mode locked] [the specified p data]; otherwise, <c>false</c>.</returns>
    private bool IsGameModeLocked(GameMode pData)
    {
        switch (pData)
        {
            case GameMode.MissionStarter:
                return false;
            case GameMode.MissionEasy:
                // Hard mode stays locked only while no Epic, Legendary or Master hero is unlocked.
                return CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, CharacterType.Common).Count == 0;
            case GameMode.MissionMedium:
                return CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, CharacterType.Rare).Count == 0;
            case GameMode.MissionHard:
                return CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, CharacterType.Epic).Count == 0 &&
                       CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, CharacterType.Legendary).Count == 0 &&
                       CharactersDataSet.Instance.GetCharacters(LockFilter.Unlocked, CharacterType.Master).Count == 0;
        }

        return false;
    }

    /// <summary>
    /// Gets the type of the game mode.
    /// </summary>
    /// <param name="pType">Type of the p.</param>
    /// <returns>GameMode.</returns>
    private GameMode GetGameMode(CharacterType pType)
    {
        // Base and any unlisted type map to MissionStarter.
        GameMode result = GameMode.MissionStarter;
        switch (pType)
        {
            case CharacterType.Common:
                return GameMode.MissionEasy;
            case CharacterType.Rare:
                return GameMode.MissionMedium;
            case CharacterType.Epic:
            case CharacterType.Legendary:
            case CharacterType.Master:
                return GameMode.MissionHard;
        }

        return result;
    }

    /// <summary>
    /// Determines whether [should show popup due to numbers] [the specified p character data].
    /// </summary>
    /// <param name="pCharacterData">The p character data.</param>
    /// <returns><c>true</c> if [should show popup due to numbers] [the specified p character data]; otherwise, <c>false</c>.</returns>
    public bool ShouldShowPopupDueToNumbers(CharacterData pCharacterData)
    {
        bool result = false;
        if (pCharacterData.characterType == CharacterType.Common)
        {
            // True only when this unlock is the first hero of its tier. Epic, Legendary and Master
            // count as one tier, so their total must equal 1.
            if (GameData.currentGameData.GetTotalUnlockedCharacters(CharacterType.Common) == 1)
            {
                return true;
            }
        }
        else if (pCharacterData.characterType == CharacterType.Rare)
        {
            if (GameData.currentGameData.GetTotalUnlockedCharacters(CharacterType.Rare) == 1)
            {
                return true;
            }
        }
        else if (pCharacterData.characterType == CharacterType.Epic ||
                 pCharacterData.characterType == CharacterType.Legendary ||
                 pCharacterData.characterType == CharacterType.Master)
        {
            int totalUsers = GameData.currentGameData.GetTotalUnlockedCharacters(CharacterType.Epic);
            totalUsers += GameData.currentGameData.GetTotalUnlockedCharacters(CharacterType.Legendary);
            totalUsers += GameData.currentGameData.GetTotalUnlockedCharacters(CharacterType.Master);

            if (totalUsers == 1)
            {
                return true;
            }
        }

        return result;
    }
}
