/*
 * Runs the options screen as a menu state. LoadState finds the OptionsScreen in the scene and
 * wires its buttons, sliders and back-end handlers. OnEnter copies the current settings and debug
 * flags into the toggles and sliders and refreshes the account-link button. OnExit writes the
 * toggle states back to the static flags and the game data. The handlers in between change
 * language and volume, link an account behind a loading screen, show player ids, open support mail
 * or the privacy page, and run debug actions on currency, characters and challenges.
 */
using Rays;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
public class OptionsMenuState : MenuState
{
    public const string STATE_NAME = "OptionsMenuState";

    private ConnectToFacebook _facebookLogIn = new ConnectToFacebook();

    protected bool _linkingAccount = false;
    protected bool _longingIntoAccount = false;
    /// <summary>
    /// Recasts the base class's screen field, so every use here assumes the state was given an
    /// OptionsScreen; any other screen type makes the cast throw.
    /// </summary>
    private new OptionsScreen _screen { get { return (OptionsScreen)base._screen; } set { base._screen = value; } }

    public OptionsMenuState(MenusController pController) : base(pController)
    {
    }

    /// <summary>
    /// Shows the user id and the advertising id through a localized format string, or a localized
    /// "unassigned" message when no user id is set.
    /// </summary>
    void OnPlayerInfoButtonPressed()
    {
        if(GameData.currentGameData.PlayfabUserId != null)
        {
            NotificationPopup.Instance.ShowOkPopUp(string.Format(LocalizationManager.Instance.GetTranslation("ID_OPTIONS"),GameData.currentGameData.PlayfabUserId, GameData.currentGameData.AdvertisingIdentifier),Monetization.NotificationImageType.None);
        }
        else
        {
            NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("ID_OPTIONS_UNASSIGNED"), Monetization.NotificationImageType.None);
        }
    }

    public override void OnEnter()
    {
        GeneralMenu.Instance.ShowNavigationBar();
        GeneralMenu.Instance.HudParent.SetActive(true);
        GeneralMenu.Instance.OnPanelSelected("Settings");

        // Player info can be pressed only when the user id is not empty.
        if (GameData.currentGameData.PlayfabUserId != string.Empty)
        {
            _screen.PlayerInfoButton.enabled = true;
        }
        else
        {
            _screen.PlayerInfoButton.enabled = false;
        }

       

        // The toggles mirror the live static flags and game data on each entry, so changes made
        // elsewhere show up here.
        _screen.DefuseToggle.isOn = GameManager.defusableBombs;
        _screen.DragEnabled.isOn = InputHandler.dragEnabled;
        _screen.GrassBossLevelEnabled.isOn = BossController.testingGrassBossLevel;
        _screen.DesertBossLevelEnabled.isOn = BossController.testingDesertBossLevel;
        _screen.SnonwBossLevelEnabled.isOn = BossController.testingSnowBossLevel;
        _screen.LavaBossLevelEnabled.isOn = BossController.testingLavaBossLevel;
        _screen.TutorialToggle.isOn = GameData.currentGameData.ShowTutorial;
        _screen.LanguageDebugging.isOn = LocalizationDebugger.debugingLanguage;        
        _screen.OverrideDateFreeCoins.isOn = MainMenuState.overrideDateFreeCoins;
        _screen.ShowFPSToggle.isOn = DebugManagerUI.showPerformancePanel;
               
        // These buttons lose every listener on entry and are not wired again in this class, so
        // they do nothing from here.
        _screen.UnlockAll.onClick.RemoveAllListeners();
        _screen.CompleteChallengesButton.onClick.RemoveAllListeners();
        _screen.ClearDataButton.onClick.RemoveAllListeners();

        _screen.AboutButton.onClick.AddListener(OnAboutButtonPressed);
        _screen.CloseAboutButton.onClick.AddListener(OnAboutClosePanelButtonPressed);
        _screen.SoundEffectsSlider.value = AudioManager.Instance.GetSFXVolume();
        _screen.MusicSlider.value = AudioManager.Instance.GetMusicVolume();
        // The language label is the translation of the current language name in upper case, the
        // same lookup the language arrows use.
        _screen.CurrentLanguageText.text = LocalizationManager.Instance.GetTranslation(LocalizationManager.Instance.GetCurrentLanguageName().ToUpper());

        RefreshScreen();
        base.OnEnter();
    }

    protected void OnAboutButtonPressed(){
        _screen.AboutPanel.SetActive(true);
    }

    protected void OnAboutClosePanelButtonPressed(){
        _screen.AboutPanel.SetActive(false);
    }

    /// <summary>
    /// The debug button is hidden on each refresh. Linking is offered unless the account is marked
    /// linked and has a non-empty token.
    /// </summary>
    protected void RefreshScreen()
    {
        _screen.DebugButton.gameObject.SetActive(false);
        if (GameData.currentGameData.LinkedToFacebook && GameData.currentGameData.FacebookAuthenticationToken != null && GameData.currentGameData.FacebookAuthenticationToken != string.Empty)
        {
            _screen.LinkAccountButton.interactable = false;
        }
        else
        {
            _screen.LinkAccountButton.interactable = true;
        }
    }

    protected void RestorePurchases()
    {
    }

    protected void OnRestorePurchasesComplete(List<string> pPurchases)
    {
        for(int i = 0; i != pPurchases.Count; ++i)
        {
            GameData.currentGameData.AddNewPurchase(pPurchases[i]);
        }

        // The save runs only when something was restored; the loading screen is hidden and the
        // success popup shown either way.
        if(pPurchases.Count > 0)
            SaveLoadManager.Save(false);
        
        LoadingController.Instance.HideLoadingScreen();

        NotificationPopup.Instance.ShowOkPopUp("Restoring Succeeded",Monetization.NotificationImageType.Success);
    }

    protected void OnPurchasesRestoredFailed()
    {
        LoadingController.Instance.HideLoadingScreen();

        NotificationPopup.Instance.ShowOkPopUp("Restoring Purchases Failed", Monetization.NotificationImageType.Error);
    }

    private void ReloadGame()
    {
        RefreshScreen();
    }

    /// <summary>
    /// Handles the result of the link started by OnLinkAccountButtonPressed; on failure it closes
    /// the loading screen and shows the error text it was given.
    /// </summary>
    public void OnFacebookConnectionResult(bool pResult, string pErrorDescription)
    {
        if (pResult)
        {
            RefreshScreen();
        }
        else
        {
            LoadingController.Instance.HideLoadingScreen();
            NotificationPopup.Instance.ShowOkPopUp(pErrorDescription, Monetization.NotificationImageType.Error);
        }
    }

    public override void OnExit()
    {
        // Settings are applied on exit and not as each toggle changes, so they take effect once
        // the player leaves the screen.
        DebugManagerUI.showPerformancePanel = _screen.ShowFPSToggle.isOn;

        BossController.testingGrassBossLevel = _screen.GrassBossLevelEnabled.isOn;
        BossController.testingDesertBossLevel = _screen.DesertBossLevelEnabled.isOn;
        BossController.testingSnowBossLevel = _screen.SnonwBossLevelEnabled.isOn;
        BossController.testingLavaBossLevel = _screen.LavaBossLevelEnabled.isOn;
        GameData.currentGameData.ShowTutorial = _screen.TutorialToggle.isOn;
        LocalizationDebugger.debugingLanguage = _screen.LanguageDebugging.isOn;
        LocalizationDebugger.UpdateVisuals();
        // The tutorial toggle chooses between turning the onboarding sequence on again and marking
        // it complete.
        if(GameData.currentGameData.ShowTutorial)
        {
            GameData.currentGameData.EnableOnBoardingSequence();
        }
        else
        {
            GameData.currentGameData.CompleteOnboardingSequence();
        }

        base.OnExit();
    }

    /// <summary>
    /// The label is rebuilt after each change so it shows the newly chosen language's name,
    /// translated.
    /// </summary>
    protected void OnPrevLanguageButtonPressed()
    {
        LocalizationManager.Instance.ChangePreviousLanguage();
        _screen.CurrentLanguageText.text = LocalizationManager.Instance.GetTranslation(LocalizationManager.Instance.GetCurrentLanguageName().ToUpper());
    }

    protected void OnNextLanguageButtonPressed()
    {
        LocalizationManager.Instance.ChangeNextLanguage();
        _screen.CurrentLanguageText.text = LocalizationManager.Instance.GetTranslation(LocalizationManager.Instance.GetCurrentLanguageName().ToUpper());
    }

    protected void OnLinkAccountButtonPressed()
    {
        Debug.Log("On link button pressed");
        LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("LOGGING_IN_LOADING"),false);
        // Shows a loading screen that the failure path of OnFacebookConnectionResult closes; the
        // "true" argument is passed through to Connect unchanged.
        _facebookLogIn.Connect(OnFacebookConnectionResult, true);
    }

    protected void OnUnlockAllButtonPressed()
    {
        CharactersDataSet.UnlockAllCharacters();
    }

    private void OnCompleteChallengesButtonPressed()
    {
        ChallengeManager.Instance.DoCompleteChallenges();
    }
    /// <summary>
    /// Registered as a pointer-up trigger, so the volume is set and a sample sound plays once when
    /// the slider is released, not at each drag step; the event data is not used.
    /// </summary>
    protected void OnSoundEffectVolumeValueChanged(BaseEventData eventData)
    {
        AudioManager.Instance.SetSFXVolume(_screen.SoundEffectsSlider.value);        
        AudioManager.Instance.PlayAudio(AudioTracks.CharacterMoved);
    }

    /// <summary>
    /// Runs on every value change, reading the slider itself, which holds the same value as the
    /// argument.
    /// </summary>
    protected void OnMusicVolumeValueChanged(float sliderValue)
    {        
        AudioManager.Instance.SetMusicVolume(_screen.MusicSlider.value);
    }

    /// <summary>
    /// Zeroes both balances and refreshes the inventory, but saves nothing.
    /// </summary>
    protected void OnClearCurrencyButtonPresed()
    {
        GameData.currentGameData.CoinsBalance = 0;
        GameData.currentGameData.GemsBalance = 0;
        Monetization.InventoryController.Instance.RefreshInventory();
    }

    protected void OnClearButtonDataPresed()
    {
        GameData.ResetData();
        Monetization.InventoryController.Instance.RefreshInventory();
    }
    /// <summary>
    /// Adds 5000 coins and 5000 gems with a debug source, refreshes the inventory and saves at
    /// once.
    /// </summary>
    protected void OnAddCoinsButtonPressed()
    {
        Monetization.InventoryController.Instance.UpdateInventory(5000, Monetization.InventoryItemType.Coins, "Debug options menu", "Debug", false);
        Monetization.InventoryController.Instance.UpdateInventory(5000, Monetization.InventoryItemType.Gems, "Debug options menu", "Debug", false);
        Monetization.InventoryController.Instance.RefreshInventory();
        SaveLoadManager.Save();
        
    }

    /// <summary>
    /// Opens the policy page in the system's handler for web links.
    /// </summary>
    protected void OnPrivacyPolicyButtonPressed()
    {
        Application.OpenURL("http://www.publisher.example/legal/privacy/");
    }

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    public override void LoadState()
    {
        // Finds the first OptionsScreen in the loaded scene; every other handler goes through this
        // reference.
        _screen = GameObject.FindObjectOfType<OptionsScreen>();
        CloseDebugPanel();
        _screen.RestorePurchaseButton.gameObject.SetActive(false);
        _screen.RestoreParent.SetActive(false);
        _screen.PlayerInfoButton.onClick.AddListener(OnPlayerInfoButtonPressed);
        _screen.PrivacyPolicyButton.onClick.AddListener(OnPrivacyPolicyButtonPressed);
       
        _screen.LinkAccountButton.onClick.AddListener(OnLinkAccountButtonPressed);       
        _screen.PrevLanguageButton.onClick.AddListener(OnPrevLanguageButtonPressed);
        _screen.NextLanguageButton.onClick.AddListener(OnNextLanguageButtonPressed);
        _screen.SupportButton.onClick.RemoveAllListeners();
        _screen.SupportButton.onClick.AddListener(OnSupportButtonPressed);
        _screen.AddCoinsButton.onClick.RemoveAllListeners();
        _screen.DebugButton.onClick.RemoveAllListeners();

        // Removing before adding leaves one registration from this method even if LoadState runs
        // again.
        _screen.AboutButton.onClick.RemoveListener(OnAboutButtonPressed);
        _screen.CloseAboutButton.onClick.RemoveListener(OnAboutClosePanelButtonPressed);
        _screen.AboutButton.onClick.AddListener(OnAboutButtonPressed);
        _screen.CloseAboutButton.onClick.AddListener(OnAboutClosePanelButtonPressed);



        _screen.ClosePanelButton.onClick.RemoveAllListeners();
        _screen.ClosePanelButton.onClick.AddListener(CloseDebugPanel);

        // Builds an EventTrigger entry for pointer-up and adds it to the slider's trigger
        // component, which is how the sound-effects volume is applied on release.
        EventTrigger.Entry soundEffectsEntry = new EventTrigger.Entry();
        soundEffectsEntry.eventID = EventTriggerType.PointerUp;
        soundEffectsEntry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> soundEffectsCallback = new UnityEngine.Events.UnityAction<BaseEventData>(OnSoundEffectVolumeValueChanged);
        soundEffectsEntry.callback.AddListener(soundEffectsCallback);

        _screen.OnPointerUpSoundEffectsSliderEvent.triggers.Add(soundEffectsEntry);

        _screen.MusicSlider.onValueChanged.AddListener(OnMusicVolumeValueChanged);

        base.LoadState();
    }

    protected void OnSupportButtonPressed()
    {
        var email = "support@helpdesk.example";
        var subject = MyEscapeURL("Dodge Question");
        var body = MyEscapeURL("");
        // Builds a mailto URI with an escaped subject and an empty body for the device's mail
        // client.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// EscapeURL writes spaces as "+", which mail clients leave as is; swapping in "%20" turns
    /// "Dodge Question" into "Dodge%20Question" instead of "Dodge+Question".
    /// </summary>
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Opens the debug panel; LoadState and the panel's close button both close it.
    /// </summary>
    protected void OnDebugButtonPressed()
    {
        _screen.DebugPanel.SetActive(true);
    }

    protected void CloseDebugPanel()
    {
        _screen.DebugPanel.SetActive(false);
    }
}
