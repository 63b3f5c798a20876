/*
 * Drives the UI for one workbench slot whose WorkBenchData crafts a character over time inside a
 * magic cube. Initialize binds the slot to its data and callbacks, and InitializeVisuals picks an
 * empty container, a running timer, or an offline warning when the online clock is missing.
 * UpdateWorkBench refreshes the timer and rebuilds the layout when clock availability flips. A
 * ready craft or a paid acceleration leads to ShowOpenButton, which shows the reward, unlocks the
 * character, clears and saves the data, then hands control to popups or the owner's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rays;
using Monetization;

public class WorkBench : MonoBehaviour
{
    [SerializeField]
    private Image _progressBar;

    [SerializeField]
    private Image _colorImage;

    [SerializeField]
    private GameObject _thunderboltImage;

    [SerializeField]
    private ItemButtomWithTime _accelerateButton;

    [SerializeField]
    private Button _speedUpAdButton;

    [SerializeField]
    private TextTimer _timer;

    [SerializeField]
    private Text _characterClassText;

    [SerializeField]
    private Sprite[] _characterImagePossibilities;

    [SerializeField]
    private MagicCube _magicCube;

    [SerializeField]
    private GameObject _activeObject;

    [SerializeField]
    private GameObject _inactiveObject;
    [SerializeField]
    private GameObject _openObject;
    [SerializeField]
    private GameObject _timerObject;
    [SerializeField]
    private Button _dashButton;
    [SerializeField]
    private Button _mergeButton;
    private System.Action _updateWorkbenches;
    private int _workbenchId = -1;
    private WorkBenchData _data;
    private bool _isShowingReward;
    private string _showRewardLastChar;
    [SerializeField]
    private GameObject[] _rarityBadges;
    private bool _displayingOfflineWarning;
    [SerializeField]
    private ConnectToBackendButton _connectToBackEndButton;
    [SerializeField]
    private Color _accelerateColor;

    private System.Action _onChestOpened;

    /// <summary>
    /// Sets the _data that the display, speed-up and reward methods read; listeners are removed
    /// before adding so repeated calls on a reused slot do not stack handlers.
    /// </summary>
    public void Initialize(int pWorkBenchId, System.Action pUpdateWorkBenches, System.Action pOnChestOpened)
    {
        _workbenchId = pWorkBenchId;
       
        // Reset so ShouldOpenChest can fire again for this slot.
        _isShowingReward = false;
        _data = InventoryController.Instance.GetWorkBench(pWorkBenchId);
        _accelerateButton.SetProgressSource(_data);
        _updateWorkbenches = pUpdateWorkBenches;
        _onChestOpened = pOnChestOpened;
        InitializeVisuals();
       
        _accelerateButton.OnPurchaseCompleted = OnAccelerateButtonPressed;
    
        RefreshSpeedUpButtonStatus();

        _mergeButton.onClick.RemoveAllListeners();
        _mergeButton.onClick.AddListener(OnGoToMergeButtonPressed);
        _dashButton.onClick.RemoveAllListeners();
        _dashButton.onClick.AddListener(OnGoToDashButtonPressed);
        SetSpedUpVisuals(_data.SpedUp);

        SetRarityBadge(_data.CurrentCharacter);
    }

    private void InitializeVisuals()
    {
        _displayingOfflineWarning = false;

        // A busy workbench needs the online clock to compute its time left, so without it only the
        // reconnect button is shown, and its callback reruns this method.
        if (_data.IsBusy)
        {
            if (GameClock.Instance.IsOnlineClockAvailable())
            {
                _accelerateButton.UpdateCosts();
                _timerObject.SetActive(true);
                _connectToBackEndButton.gameObject.SetActive(false);
                _openObject.SetActive(false);
                _activeObject.gameObject.SetActive(true);
                _inactiveObject.gameObject.SetActive(false);

                Characters.CharacterData cd = CharactersDataSet.Instance.GetCharacter(_data.CurrentCharacter);
                _characterClassText.text = cd.characterType.ToString() + " character";

                _magicCube.gameObject.SetActive(true);
                _magicCube.UpdateCube(cd);
          
                // When the reward is already due nothing opens here; opening happens when
                // UpdateWorkBench next calls UpdateProgressBar.
                if (!ShouldOpenChest())
                {
                    UpdateProgressBar();
                }
            }
            else
            {
                _displayingOfflineWarning = true;
                _timerObject.SetActive(false);
                _connectToBackEndButton.gameObject.SetActive(true);
                _connectToBackEndButton.OnBackEndConnected = OnBackEndConnected;
            }
         }
        else
        {
            ShowEmptyContainer();
            // With an idle workbench this call does nothing, since UpdateProgressBar only acts
            // while busy.
            UpdateProgressBar();
        }
    }

    private void OnBackEndConnected(bool pResult)
    {
        InitializeVisuals();
    }

    private void SetRarityBadge(string pCharacterId)
    {
        // Every badge is hidden first so a badge from a previous character does not stay on.
        for(int i = 0; i< _rarityBadges.Length; i++)
        {
            if(_rarityBadges[i] != null)
            {
                _rarityBadges[i].SetActive(false);
            }
        }

        Characters.CharacterData cd = CharactersDataSet.Instance.GetCharacter(pCharacterId);
        if (cd != null)
        {
            Characters.CharacterType ct = cd.characterType;
            if (ct != Characters.CharacterType.Common)
            {
                // The badge array is indexed by the CharacterType value, so its order must follow
                // that enum; Common shows none.
                _rarityBadges[(int)cd.characterType].SetActive(true);
            }
        }
    }

    private void RefreshSpeedUpButtonStatus()
    {
        // Cleared first so repeated refreshes never attach ViewAdToSpeedUp twice.
        _speedUpAdButton.onClick.RemoveAllListeners(); 

        if (!AdWrapper.Instance.IsAdAvailable(AdWrapper.AdPurpose.ChestSpeedUp))
        {
            _speedUpAdButton.interactable = false;
        }
        else
        {
            // With an ad available the button is usable only until the workbench has been sped up
            // once.
            _speedUpAdButton.interactable = !_data.SpedUp;      
            _speedUpAdButton.onClick.AddListener(ViewAdToSpeedUp);
        }
    }

    public void IntroDialoguesCompleted()
    {
        if (GameData.triggerInitialOnBoardingSequence)
        {
            HintComponent.ActivateObjectHinting(_accelerateButton.gameObject);
        }
    }
    private void OnGoToMergeButtonPressed()
    {
        MenusController.Instance.ChangeState("CharacterMenuState");
    }

    private void OnGoToDashButtonPressed()
    {
     
        if(GameData.triggerInitialOnBoardingSequence)
        {
            HintComponent.DeactivateObjectHinting(_dashButton.gameObject);
        }
        MenusController.Instance.ChangeState("MissionsMenuState");
    }

 
    private void SetSpedUpVisuals(bool pSpedUp)
    {
        // White is the normal timer colour; a sped-up workbench gets the accelerate colour and the
        // thunderbolt.
        Color t_color = Color.white;

        _thunderboltImage.SetActive(false);

        if (pSpedUp)
        {
            t_color = _accelerateColor;
            _thunderboltImage.SetActive(true);
        }

        _timer.TimerText.color = t_color;
    }

    /// <summary>
    /// Runs as the accelerate button's purchase callback, so the gem cost is reported before the
    /// reward opens at once through ShowOpenButton.
    /// </summary>
    public void OnAccelerateButtonPressed()
    {
        AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Gem Acceleration Chest"
                                                                   , AnalyticsManager.ExpenseType.PREMIUM,
                                                                   "Gems",
                                                                   _accelerateButton.GetCost(),
                                                                   AnalyticsManager.ExpenseType.OTHER,
                                                                   "InstaFinish",
                                                                   "Acceleration",
                                                                   1,
                                                                   ("WorkshopScreen"));
        AnalyticsAccelerateWorkbench(WorkbenchAccelerationType.InstaEnd);
        AudioManager.Instance.PlayAudio(AudioTracks.WorkbenchSpeedUpButton);
        ShowOpenButton();
        HintComponent.DeactivateObjectHinting(_accelerateButton.gameObject);
    }

    private void AnalyticsAccelerateWorkbench(WorkbenchAccelerationType pAccelerationType)
    {
        Dictionary<string, object> _dict = new Dictionary<string, object>();
        // Reads _data, so it must run before SpeedUp or Clear change it; both callers invoke it
        // first.
        Characters.CharacterData t_cubecharacter = CharactersDataSet.Instance.GetCharacter(_data.CurrentCharacter);
        _dict.Add("secondsLeft", (float)_data.TimeLeft.TotalSeconds);
        _dict.Add("cubeRarity", t_cubecharacter.characterType.ToString());
        _dict.Add("workbenchIndex", _workbenchId);
        _dict.Add("accelerationType", pAccelerationType.ToString());

        AnalyticsManager.Instance.CreateAndSubmitEvent("accelerateWorkbench", _dict);
    }

    private void ViewAdToSpeedUp()
    {
        // SpeedUpWorkbench is the callback handed to the ad wrapper.
        AdWrapper.Instance.ShowAd(AdLengthType.Short, SpeedUpWorkbench, AdWrapper.AdPurpose.ChestSpeedUp);
    }

    private void SpeedUpWorkbench()
    {
        AnalyticsManager.Instance.AnalyticsVideoAdWatched(VideoAdReason.AccelerateWorkbench);
        AnalyticsAccelerateWorkbench(WorkbenchAccelerationType.SpeedUp);
        // With the multiplier of 2 this halves the remaining time and reschedules the
        // notification; the state is saved right after.
        _data.SpeedUp();
        _speedUpAdButton.interactable = false;
        SetSpedUpVisuals(_data.SpedUp);
        SaveLoadManager.Save(false);
        RefreshSpeedUpButtonStatus();
    }

    public void ShowOpenButton()
    {
       
        // Marks the reward as due and saves, so the saved state records it and IsReady treats it
        // as ready even before the end time.
        _data.DisplayReward = true;

        SaveLoadManager.Save(false);
        NewCharacterPanel.Instance.PreloadCharacter(CharactersDataSet.Instance.GetCharacter(_data.CurrentCharacter));
        _openObject.SetActive(true);
        _timerObject.SetActive(false);
        // This call hides the open object again, so the reward opens without waiting for a press.
        OnOpenButtonPressed();
        HintComponent.DeactivateObjectHinting(_accelerateButton.gameObject);
    }

    public void OnOpenButtonPressed()
    {
        _openObject.SetActive(false);
        DestroyCube();
    }

    private void DestroyCube()
    {
        ShowReward(_data);
    }

    private void UpdateProgressBar()
    {   
        
        if (_data.IsBusy)
        {
            _timer.SetTime(_data.TimeLeft, _data.SpedUp, _data.SpeedMultiplier);
            _accelerateButton.UpdateCosts();

            // ShowOpenButton already runs the whole reward path and clears the data; setting the
            // flag afterwards leaves it true until Initialize resets it.
            if (ShouldOpenChest())
            {
                ShowOpenButton();
                _isShowingReward = true;
            }
        }
    }

    private bool ShouldOpenChest()
    {
        // Ready means the timer passed or the reward was flagged as due; the flag stops the same
        // reward opening twice. Example: IsReady true and _isShowingReward false opens; a second
        // call while showing returns false.
        return (_data.IsReady() || _data.DisplayReward) && !_isShowingReward;
    }

    private void ShowEmptyContainer()
    {
        _activeObject.gameObject.SetActive(false);
        _inactiveObject.gameObject.SetActive(true);
      
    }
    
    private void OnItemRewarded()
    {
        _isShowingReward = false;
        // Clear empties the character and busy state so the slot can craft again; the save
        // persists that.
        _data.Clear();
        SaveLoadManager.Save();       
    }

    public void ShowReward(WorkBenchData pData)
    {
        _isShowingReward = true;
        _showRewardLastChar = pData.CurrentCharacter;
        // Checked before UnlockCharacter is called below, so the panel learns whether the
        // character was new before this reward.
        bool t_characterIsNew = !GameData.currentGameData.IsCharacterUnlocked(pData.CurrentCharacter);

        NewCharacterPanel.Instance.ShowResult("Character!", CharactersDataSet.Instance.GetCharacter(pData.CurrentCharacter), t_characterIsNew, OnNewPanelClosed);
        GameData.currentGameData.UnlockCharacter(pData.CurrentCharacter, false);
        AnalyticsCharacterUnlocked(pData);
        _magicCube.gameObject.SetActive(false);
      
        // OnNewPanelClosed runs later as a callback; the data is cleared now, which is why
        // _showRewardLastChar keeps the character id for it.
        OnItemRewarded();
    }

    private void AnalyticsCharacterUnlocked(WorkBenchData pData)
    {
        Dictionary<string, object> _dict = new Dictionary<string, object>();
        Characters.CharacterData t_cubecharacter = CharactersDataSet.Instance.GetCharacter(pData.CurrentCharacter);
        int t_amountOfCubeCharacters = GameData.currentGameData.GetNumberOfCards(t_cubecharacter.id);     
        _dict.Add("characterReceivedId", t_cubecharacter.id);
        _dict.Add("characterReceivedName", t_cubecharacter.displayName);
        _dict.Add("characterAmount", t_amountOfCubeCharacters);
        // Example: a count of 1 reports false, 2 or more reports true.
        _dict.Add("isDuplicate", t_amountOfCubeCharacters >= 2);
        AnalyticsManager.Instance.CreateAndSubmitEvent("characterUnlocked", _dict);
    }

    public void OnNewPanelClosed(bool pIsNew)
    {
        ShowEmptyContainer();
        _updateWorkbenches();
        bool t_dialoguesTriggered = false;

        if (GameData.triggerInitialOnBoardingSequence)
        {
            string[] t_conversation = { "ONBOARADING_GRASS_ARENA_MESSAGE_1", "ONBOARADING_GRASS_ARENA_MESSAGE_2" };

            Characters.VisualCharacter.CharacterFidgets[] t_prompterFidgets = { Characters.VisualCharacter.CharacterFidgets.None, Characters.VisualCharacter.CharacterFidgets.FidgetWave };

            // The onboarding conversation runs only while the onboarding flag is set and the
            // sequence is not complete; its end sends the player to the main menu.
            if (GameData.currentGameData.IsOnboardingSequenceComplete() == false)
            {
                TalkingPelratraPromptsScreen.Instance.ShowConversation(t_conversation, true, t_prompterFidgets, OnGrassArenaDialoguesOver);
                t_dialoguesTriggered = true;
            }
        }

        Characters.CharacterData t_characterJustOpened = CharactersDataSet.Instance.GetCharacter(_showRewardLastChar);

        // The mission popup comes first; otherwise the merge popup is tried, and _onChestOpened
        // runs only when ShowPopup returns false, no dialogue started and a callback was given.
        if (MissionUnlockedPopup.Instance.ShouldShowPopupDueToNumbers(t_characterJustOpened) 
            && GameData.currentGameData.IsOnboardingSequenceComplete())
        {
            MissionUnlockedPopup.Instance.ShowPopup(t_characterJustOpened);
        }
        else if (!MergeEncouragePopup.Instance.ShowPopup(t_characterJustOpened) && !t_dialoguesTriggered && _onChestOpened != null)
        {
            _onChestOpened();
        }

        // The coin popup check runs on every path.
        CoinRewardPopup.Instance.EvaluatePopupDisplay();
    }
    
    private void OnGrassArenaDialoguesOver()
    {
        MenusController.Instance.ChangeState("MainMenuState");
        MainMenuState.forceDodgeMode = true;
        
    }
    
    public bool CanCraft()
    {
        return _data.IsFull == false;
    }

    public bool CraftItem(string pCharacterId)
    {
        // One character per workbench: a busy bench refuses and returns false.
        if (_data.IsFull == false)
        {
            _accelerateButton.gameObject.SetActive(true);
            _data.StartWorking(pCharacterId);
            return true;
        }
        print("Is Full");
        return false;
    }

    public void UpdateWorkBench()
    {
        if (_data != null)
        {
            UpdateProgressBar();
        }

        // The layout is rebuilt only when clock availability differs from what is shown: the timer
        // layout losing the clock, or the offline warning regaining it.
        if (_displayingOfflineWarning == false)
        {
            if (_data != null && _data.IsBusy && !GameClock.Instance.IsOnlineClockAvailable())
            {
                InitializeVisuals();
            }
        }
        else
        {
            if (_data != null && _data.IsBusy && GameClock.Instance.IsOnlineClockAvailable())
            {
                InitializeVisuals();
            }
        }
       
    }
}
