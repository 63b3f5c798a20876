/*
 * Runs the main menu as one state of the menu state machine. LoadState finds the MainMenuScreen
 * and connects each button to a handler, and most handlers either switch the parent machine to
 * another state or open a manager's popup. OnEnter runs on every arrival and does several things
 * in turn: it settles onboarding flags in PlayerPrefs, starts the tutorial conversation, shows or
 * hides the free-coins button, resumes an interrupted merge and loads the selected character
 * model. It then hands over to the base class and starts the logo animation. The public static
 * flags hintDodgeMode and forceDodgeMode are read here to point a hint at the Missions button once
 * entry has completed.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rays;
using Characters;
using Monetization;
using Assets.SimpleAndroidNotifications;
using UnityEngine.Events;

public class MainMenuState : MenuState
{
    /// <summary>
    /// Name this state is registered under in the machine; GetStateName returns it, and
    /// MissionsMenuState and MenusController use it to come back here.
    /// </summary>
    public const string STATE_NAME = "MainMenuState";
    /// <summary>
    /// PlayerPrefs key whose missing value reads as 1, so a fresh install counts as a first entry;
    /// every OnEnter stores 0 in it.
    /// </summary>
    private const string FIRST_TIME_ENTER_KEY = "FirstTimeEnterMainMenuFlag";
    /// <summary>
    /// PlayerPrefs key holding 1 once the opening conversation no longer has to be shown;
    /// ValidateInitialExperience sets it for players with more than one character.
    /// </summary>
    public const string FIRST_CONVERSATION_FINISHED = "FirstConversationFinished";
    /// <summary>
    /// PlayerPrefs key storing, as a decimal string, the DateTime.ToBinary value of the earliest
    /// time the free-coins ad may be offered again.
    /// </summary>
    private const string FREE_COINS_DATE_ALLOWED = "FreeCoinsDateAllowed";

    /// <summary>
    /// When true, the first OnExecute after entry has completed hints the Missions button and
    /// clears this flag, so the hint never covers the entry animation.
    /// </summary>
    public static bool hintDodgeMode = false;
    /// <summary>
    /// When true, OnEnterCompleted hints the Missions button instead of running the notification
    /// redirect check; pressing Missions clears it.
    /// </summary>
    public static bool forceDodgeMode = false;
    /// <summary>
    /// Lets DetermineShowFreeCoins ignore the stored date; the online clock and ad availability are
    /// still required.
    /// </summary>
    public static bool overrideDateFreeCoins = false;

    /// <summary>
    /// Refreshed on every entry from the saved selection and used for the displayed name.
    /// </summary>
    private CharacterData _selectedCharacterData;

    /// <summary>
    /// True while a hint started by this state may be on screen, so the Play and Missions handlers
    /// know to switch it off.
    /// </summary>
    private bool _hinting = false;

    private ConnectToFacebook _facebookLogIn = new ConnectToFacebook();

    #region ENTER_TRIGGERS
    /// <summary>
    /// Logo animator trigger names; only ENTER_TRIGGER is fired, from PlayLogoEnterAnimation.
    /// </summary>
    private const string RESET_TRIGGER = "Reset";
    private const string ENTER_TRIGGER = "Enter";
    private const string FORCE_ENTER_TRIGGER = "ForceEnter";
    #endregion


    public MainMenuState(MenusController pController) : base(pController)
    {
    }

    #region CONSTRUCTORS

    /// <summary>
    /// Runs from the base constructor and again from MenusController.RestartMachine, each time
    /// against whatever MainMenuScreen is in the scene at that moment. base.LoadState has to come
    /// after _screen is assigned because it uses the screen.
    /// </summary>
    public override void LoadState()
    {
        _screen = UnityEngine.Object.FindObjectOfType<MainMenuScreen>();
        ((MainMenuScreen)_screen).PlayButton.onClick.AddListener(OnPlayButtonPressed);
        ((MainMenuScreen)_screen).ChallengesButton.onClick.AddListener(OnChallengesButtonPressed);
        ((MainMenuScreen)_screen).MissionsButton.onClick.AddListener(OnMissionButtonPressed);
        ((MainMenuScreen)_screen).SettingsButton.onClick.AddListener(OnOptionsButtonPressed);
        ((MainMenuScreen)_screen).MergeButton.onClick.AddListener(OnMergeButtonPressed);
        ((MainMenuScreen)_screen).WorkbenchesButton.onClick.AddListener(OnWorkbenchButtonPressed);
        ((MainMenuScreen)_screen).StoreButton.onClick.AddListener(OnStoreButtonPressed);
        ((MainMenuScreen)_screen).AchievementsButton.onClick.AddListener(OnAchievementsButtonPressed);
        ((MainMenuScreen)_screen).LeaderboardsButton.onClick.AddListener(OnLeaderboardsButtonPresed);
        ((MainMenuScreen)_screen).FacebookButton.onClick.AddListener(OnFacebookButtonPressed);

        base.LoadState();
    }

    #endregion

    #region BUTTON_EVENTS
    protected void OnStoreButtonPressed()
    {
        // The lambda runs when the store popup closes and only clears the global back-button
        // callback.
        StoreManager.Instance.ShowStoreScreen(() => { OnStoreClosed(); }, StorePopup.StoryType.Server);
    }

    void OnStoreClosed()
    {
        BackButtonHandler.Instance.ClearCallback();
    }

    protected void OnMergeButtonPressed()
    {
        _parentMachine.ChangeState("CharacterMenuState");
    }

    protected void OnWorkbenchButtonPressed()
    {
        _parentMachine.ChangeState("WorkShopMenuState");
    }
    public void OnMissionButtonPressed()
    {
        // Either flag means a Missions hint may be up, so it is switched off and forceDodgeMode
        // dropped; _hinting itself is left unchanged here.
        if (forceDodgeMode || _hinting)
        {
            forceDodgeMode = false;
            HintComponent.DeactivateObjectHinting();
        }

        // MissionsMenuState sets this back to true when the starter mission is launched.
        MissionsNotificationIcon.showNotification = false;
        _parentMachine.ChangeState(MissionsMenuState.STATE_NAME);
    }

    protected void OnPlayButtonPressed()
    {
        // The Play hint comes from OnConversationOver at the end of the tutorial conversation.
        if (_hinting)
        {
            _hinting = false;
            HintComponent.DeactivateObjectHinting();
        }

        GameManager.currentGameMode = GameMode.Endless;

        // On the tutorial path, slot 0 gets the base character and the game scene loads straight
        // away, skipping hero selection.
        if (GameData.currentGameData.ShowTutorial)
        {
            // Lower-casing the enum name Base yields "base", the same id MissionsMenuState selects
            // for the starter mission.
            GameData.currentGameData.SquadSlots[0].AssignCharacter(Characters.CharactersMVP.CharacterFoundry.Character_Type.Base.ToString().ToLower());
            LoadingController.Instance.LoadScene("InGame", null, pShowChallenges: true);
            
        }
        else
        {
            MenusController.Instance.ChangeState("HeroSelectionState");
        }
    }

	protected void OnChallengesButtonPressed()
	{
        ChallengeManager.Instance.ShowChallengesScreen();
    }

    public void GotoWorkshop()
    {
        MenusController.Instance.ChangeState("WorkShopMenuState");
    }

    protected void OnCharactersButtonPressed()
    {
        MenusController.Instance.ChangeState("CharacterMenuState");
    }

    protected void OnAchievementsButtonPressed()
    {
        SocialManager.Instance.ShowAchievements(true);
    }

    protected void OnLeaderboardsButtonPresed()
    {
        SocialManager.Instance.ShowLeaderboardSelectionScreen();
    }

    protected void OnOptionsButtonPressed()
    {
        _parentMachine.ChangeState("OptionsMenuState");
    }

    #endregion BUTTON_EVENTS

    public override string GetStateName()
    {
        return STATE_NAME;
    }

    private void ShowJumpIntroAnimation()
    {
        ((MainMenuScreen)_screen).SelectedCharacterModel.ShowJumpIntro();
    }

    /// <summary>
    /// Also installed in OnEnter as NewCharacterPanel's unlock callback, so a newly unlocked
    /// character replaces the model on screen.
    /// </summary>
    private void SetSelectedCharacterModel()
    {
        ((MainMenuScreen)_screen).SelectedCharacterModel.LoadCharacter(GameData.currentGameData.SelectedCharacter,
                                                                                 CharacterLoader.CameraLayout.MainMenu,
                                                                                 Characters.FaceType.Default);
    }

    /// <summary>
    /// Passed to the tutorial conversation in OnEnter; when the conversation ends, the Play button
    /// is hinted.
    /// </summary>
    void OnConversationOver()
    {
        _hinting = true;
        HintComponent.ActivateObjectHinting(((MainMenuScreen)_screen).PlayButton.gameObject);
    }

    /// <summary>
    /// Having more than one unlocked character counts as proof the player is past the start. For
    /// example, with 2 characters the first-entry key becomes 0, the conversation is marked
    /// finished, the tutorial is switched off and onboarding is marked complete, and all of it is
    /// saved at once.
    /// </summary>
    void ValidateInitialExperience()
    {
        if (GameData.currentGameData.GetTotalUnlockedCharacters() > 1)
        {
            PlayerPrefs.SetInt(FIRST_TIME_ENTER_KEY, 0);
            PlayerPrefs.SetInt(FIRST_CONVERSATION_FINISHED, 1);
            GameData.currentGameData.ShowTutorial = false;
            GameData.currentGameData.CompleteOnboardingSequence();
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Called repeatedly while the state is current; _enterCompleted is set only by the base
    /// OnEnterCompleted, so a hint request raised during the entry transition waits until it ends.
    /// </summary>
    public override void OnExecute()
    {
        if ( hintDodgeMode && _enterCompleted)
        {
            hintDodgeMode = false;
            _hinting = true;

            HintComponent.ActivateObjectHinting(((MainMenuScreen)_screen).MissionsButton.gameObject);
        }

        base.OnExecute();
    }

    public override void OnEnter()
    {
        if(!GameData.currentGameData.Workbenches[0].IsBusy)
        {
        }

        // Has to run before the PlayerPrefs and onboarding checks below, so that a returning
        // player's flags are already set to skip the tutorial.
        ValidateInitialExperience();

        DetermineShowFreeCoins();

        // Both branches store 0, so whatever is read here, the key reads 0 after any entry.
        bool shouldShowFirstInitConversation = PlayerPrefs.GetInt(FIRST_TIME_ENTER_KEY, 1) == 1;

        if (shouldShowFirstInitConversation && GameData.currentGameData.ShowTutorial)
        {
            PlayerPrefs.SetInt(FIRST_TIME_ENTER_KEY, 0);
        }
        else
        {
            PlayerPrefs.SetInt(FIRST_TIME_ENTER_KEY, 0); // account for only deleting this key from the phone and not the plugin.
        }

        bool firstConversationFinished = PlayerPrefs.GetInt(FIRST_CONVERSATION_FINISHED, 0) == 1;

        // The conversation appears only when neither the PlayerPrefs flag nor the saved onboarding
        // state marks it done; the three texts pair index by index with the three fidgets.
        if (!firstConversationFinished && !GameData.currentGameData.IsOnboardingSequenceComplete())
        {
            string[] tutorialTexts = new string[] { "INITIAL_TUTORIAL_1", "INITIAL_TUTORIAL_2", "INITIAL_TUTORIAL_3" };
            Characters.VisualCharacter.CharacterFidgets[] tutorialFidgets = new Characters.VisualCharacter.CharacterFidgets[] { Characters.VisualCharacter.CharacterFidgets.FidgetWave, Characters.VisualCharacter.CharacterFidgets.FidgetJump, Characters.VisualCharacter.CharacterFidgets.FidgetWave };
            TalkingPelratraPromptsScreen.Instance.ShowConversation(tutorialTexts, true, tutorialFidgets, OnConversationOver);
            
        }

        // Reports the starting coin and gem balances once as reward transactions, then clears the
        // flag so later entries skip it.
        if (GameData.currentGameData.HasToSendInitialBalanceAnalytics)
        {
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Initial Coins New Player", AnalyticsManager.ExpenseType.GRIND, "Coin", string.Empty, GameData.currentGameData.CoinsBalance, "MainMenuScreen");
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Initial Gems New Player", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, GameData.currentGameData.GemsBalance, "MainMenuScreen");
            GameData.currentGameData.HasToSendInitialBalanceAnalytics = false;
        }

        ((MainMenuScreen)_screen).ComboBoxWidget.Reset();
        GeneralMenu.Instance.ShowNavigationBar();
        GeneralMenu.Instance.HudParent.SetActive(true);
        GeneralMenu.Instance.OnPanelSelected("Play");

        
        GeneralMenu.Instance.UpdateBestDodgeValue();

        _selectedCharacterData = GameData.currentGameData.SelectedCharacter;
        ((MainMenuScreen)_screen).CharacterName.text = _selectedCharacterData.displayName;
        GameMode selectedMissionType = CharacterData.GetMissionType(_selectedCharacterData.characterType);
        // Plain assignment replaces whatever delegate was installed before.
        NewCharacterPanel.Instance.OnNewCharacterUnlocked = SetSelectedCharacterModel;
        SetSelectedCharacterModel();
        ShowJumpIntroAnimation();
        GameData.currentGameData.CheckAndBroadcastPendingReceivedPelratra();

        // A stored 1 means a merge began but never finished. Its stored result is passed to
        // defrosting, saved, and a warning popup is shown whose OK leads to the workshop. Because
        // of the else-if, pending rewards wait for a later entry when both cases apply.
        int mergeStatus = PlayerPrefs.GetInt("Pending_Merge", 0);
        
        if(mergeStatus == 1)
        {
            PlayerPrefs.SetInt("Pending_Merge", 0);
            string result = PlayerPrefs.GetString("Pending_Result");
            Monetization.InventoryController.Instance.StartDefrostingCharacter(result);
            SaveLoadManager.Save(true);

            string merge_interrupted = LocalizationManager.Instance.GetTranslation("MERGE_INTERRUPTED");
            NotificationPopup.Instance.ShowOkPopUp(merge_interrupted, NotificationImageType.Warning, true, OnMergeOkPressed);
        }
        else if(MainMenuScreen.MustShowRewards)
        {
            ChallengeManager.Instance.ShowIfAwaiting();
            MainMenuScreen.MustShowRewards = false;
        }

        // The Merge button is disabled only while fewer than 4 characters are unlocked and the
        // character menu was never entered. For example, 3 characters and no visit means disabled;
        // 3 characters after one visit means enabled.
        if( GameData.currentGameData.GetTotalUnlockedCharacters() < 4 && !CharacterMenuState.DidPlayerAlreadyEnterOnce())
        {
            ((MainMenuScreen)_screen).MergeButton.interactable = false;
        }
        else
        {
            ((MainMenuScreen)_screen).MergeButton.interactable = true;
        }

        PurchasesManager.Instance.InitializePurchasing();
        GameData.currentGameData.RecalculateCurrentMissionToFill();
        // The base call comes after all the flags and widgets above are set, because it starts the
        // screen's enter transition.
        base.OnEnter();
        // The coroutine runs on the screen's MonoBehaviour; the logo trigger fires 0.3 seconds
        // after entry begins.
        _screen.StartCoroutine(PlayLogoEnterAnimation());
    }

    private void DetermineShowFreeCoins()
    {
        // A missing key yields "0", and DateTime.FromBinary(0) is DateTime.MinValue, so on a first
        // check the date test always passes.
        long freeCoinsDate = Convert.ToInt64(PlayerPrefs.GetString(FREE_COINS_DATE_ALLOWED, "0"));
        DateTime freeCoinsNextDate = DateTime.FromBinary(freeCoinsDate);
        bool isClockAvailable = GameClock.Instance.IsOnlineClockAvailable();

        // Shown only when the online clock and ads are both available and either the game time has
        // passed the stored date or the override is set.
        if ((isClockAvailable && AdManager.Instance.GetAdsAvailable()) &&
           (GameClock.Instance.GetGameTime() > freeCoinsNextDate || overrideDateFreeCoins))
        {
            ((MainMenuScreen)_screen).FreeCoinsButton.onClick.RemoveListener(OnFreeCoinsButtonPressed);
            ((MainMenuScreen)_screen).FreeCoinsButton.onClick.AddListener(OnFreeCoinsButtonPressed);
            ((MainMenuScreen)_screen).FreeCoinsButton.gameObject.SetActive(true);
        }
        else
        {
            ((MainMenuScreen)_screen).FreeCoinsButton.onClick.RemoveAllListeners();
            ((MainMenuScreen)_screen).FreeCoinsButton.gameObject.SetActive(false);
        }
    }

    public IEnumerator PlayLogoEnterAnimation()
    {
        yield return new WaitForSeconds(0.3f);
        ((MainMenuScreen)_screen).LogoAnimationController.SetTrigger(ENTER_TRIGGER);
    }

    /// <summary>
    /// forceDodgeMode takes priority over the notification redirect; DoRedirectCheck itself acts
    /// only on the first call ever. The base call sets _enterCompleted.
    /// </summary>
    public override void OnEnterCompleted()
    {
        if (forceDodgeMode)
        {
            HintComponent.ActivateObjectHinting(((MainMenuScreen)_screen).MissionsButton.gameObject);
        }
        else
        {
            MenusController.Instance.DoRedirectCheck();
        }

        base.OnEnterCompleted();
    }

    void OnMergeOkPressed()
    {
        // The flag is set before the workshop is opened, so the workshop sees it when it enters.
        WorkShopMenuState.EnterToLatest = true;
        GeneralMenu.Instance.OnWorkshopButtonPressed();
    }

    public void OnPurchaseCompleted()
    {
        ((MainMenuScreen)_screen).SelectedCharacterModel.gameObject.SetActive(true);
        // MenuState.LoadScene is given no callback here, so InGame is loaded even if already open.
        LoadScene("InGame");
    }

    public void OnPurchaseCancelled()
    {
        ((MainMenuScreen)_screen).SelectedCharacterModel.gameObject.SetActive(false);
    }

    protected void CraftKey()
    {
        MenusController.Instance.ChangeState("WorkShopMenuState");
    }

    void OnFreeCoinsButtonPressed()
    {
        AdWrapper.Instance.ShowAd(AdLengthType.Short, OnAdWatched, AdWrapper.AdPurpose.ReviveCharacter, OnCanceledAdWatched);
        // The next allowed time, local now plus one day, is written when the ad starts, so a
        // cancelled ad still uses up the day.
        PlayerPrefs.SetString(FREE_COINS_DATE_ALLOWED, DateTime.Now.AddDays(1).ToBinary().ToString());
        PlayerPrefs.Save();
    }

    void OnAdWatched()
    {
        Debug.Log("Ad Watched");

        string popup_text = LocalizationManager.Instance.GetTranslation("FREE_COINS_POPUP_TEXT");

        // The reward amount comes from backend data, with 1 passed as the fallback.
        int freeCoinsAwarded = BackendGameData.Instance.GetIntKey(BackendGameData.Variables.FREE_COINS_AD_REWARD_AMOUNT, 1);
        
        // The amount fills the {0} placeholder in the translated text.
        popup_text = string.Format(popup_text, freeCoinsAwarded);

        NotificationPopup.Instance.ShowOkPopUp(popup_text, NotificationImageType.Coins);

        Monetization.InventoryController.Instance.UpdateInventory(freeCoinsAwarded, Monetization.InventoryItemType.Coins, "Free Ad Coins", "Free Ad Coins", false);
        SaveLoadManager.Save(true);

        AnalyticsManager.Instance.AnalyticsVideoAdWatched(VideoAdReason.ReceiveCoins);

        // Re-evaluated after the reward; with the stored date now a day ahead, the button hides
        // unless overrideDateFreeCoins is set.
        DetermineShowFreeCoins();
    }

    void OnCanceledAdWatched()
    {
        Debug.Log("Canceled Ad");
    }

    protected void OnFacebookButtonPressed()
    {
        Debug.Log("On link button pressed");
        // Tries to connect only when not yet connected and the PlayFab client is logged in;
        // otherwise the page opens directly.
        if (!_facebookLogIn.IsConnected() && PlayFab.PlayFabClientAPI.IsClientLoggedIn())
        {
            LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("LOGGING_IN_LOADING"), false);
            _facebookLogIn.Connect(OnFacebookConnectionResult, true);
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleStudioPage/");
        }


    }

    /// <summary>
    /// Connection callback; a failure hides the loading screen and shows the error text, and a
    /// success opens the page.
    /// </summary>
    public void OnFacebookConnectionResult(bool pResult, string pErrorDescription)
    {
        if (!pResult)
        {
            LoadingController.Instance.HideLoadingScreen();
            NotificationPopup.Instance.ShowOkPopUp(pErrorDescription, NotificationImageType.Error);
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/ExampleStudioPage/");
        }
    }
}
