/*
 * A main-menu screen that exposes its serialized UI references through read-only properties so
 * other code can wire and drive them. Entering the screen refreshes the missions notification
 * icon, restores the stored audio settings and then starts the menu music. While the screen is
 * active, every frame recomputes a workbench countdown label from the current game data and
 * updates the workbench notification. Awake sets the static MustShowRewards flag, whose value is
 * shared by every instance.
 */
using System;
using UnityEngine;
using Monetization;
using UnityEngine.UI;
using Rays;

public class MainMenuScreen : CubitosScreen {
    public MainMenuScreen() {
    }

    public Animator LogoAnimationController {
        get {
            return _logoAnimationController;
        }
    }

    public Button FreeCoinsButton {
        get {
            return _freeCoinsButton;
        }
    }

    public Button FacebookButton {
        get {
            return _facebookButton;
        }
    }

    private void Awake() {
        // Sets the shared static flag, so once any instance has woken every reader sees true until
        // other code clears it.
        MustShowRewards = true;
    }

    public WorkbenchNotification WorkbenchNotification { get { return _workbenchNotification; } }
    public Button PlayButton { get { return this._playButton; } }
    public Button LeaderboardsButton { get { return this._leaderboardsButton; } }
    public Button StoreButton { get { return this._storeButton; } }
    public Button MergeButton { get { return this._mergeButton; } }
    public Button WorkbenchesButton { get { return this._workbenchesButton; } }
    public Button MissionsButton { get { return this._missionsButton; } }
    public Button AchievementsButton { get { return this._achievementsButton; } }
    public ComboBoxWidget ComboBoxWidget { get { return this._comboBoxWidget; } }
    public Button SettingsButton { get { return this._settingsButton; } }
    public Button ChallengesButton { get { return this._challengesButton; } }
    public MissionLoader MissionFiller { get { return this._missionFiller; } }
    public Text CharacterName { get { return this._characterName; } }
	/// <summary>
	/// Static, so a single value is shared across all instances; it stays false until an Awake
	/// runs.
	/// </summary>
	public static bool MustShowRewards = false;

    [SerializeField] private Button _playButton;
    [SerializeField] private Button _challengesButton;
    [SerializeField] private CharacterLoader _selectedCharacterModel;
    [SerializeField] private Button _missionsButton;
    [SerializeField] private Button _settingsButton;
    [SerializeField] private Button _achievementsButton;
    [SerializeField] private Button _leaderboardsButton;
    [SerializeField] private MissionLoader _missionFiller;
    [SerializeField] private Text _characterName;
    [SerializeField] private ComboBoxWidget _comboBoxWidget;
    [SerializeField] private WorkbenchNotification _workbenchNotification;
    [SerializeField] private MissionsNotificationIcon _missionsNotificationIcon;
    [SerializeField] private Button _workbenchesButton;
    [SerializeField] private Button _mergeButton;
    [SerializeField] private Button _storeButton;
    [SerializeField] private GameObject _workshopTimerBox;
    [SerializeField] private Text _workshopTimerText;
    [SerializeField] private Button _facebookButton;
    [SerializeField] private Button _freeCoinsButton;

    [SerializeField]
    private Animator _logoAnimationController;
    public GameObject WorkshopTimerBox { get { return _workshopTimerBox; } }
    public Text WorkshopTimerText { get { return _workshopTimerText; } }
    public CharacterLoader SelectedCharacterModel { get { return this._selectedCharacterModel; } }

    public override void EnterScreen(bool pAnimted = true) {
        // pAnimted is ignored: the base call always receives true, so entry is always animated.
        base.EnterScreen(true);
        _missionsNotificationIcon.UpdateNotification();
        // Runs before StartMainMenuMusic, so the music starts only after the stored settings have
        // been applied.
        RestoreAndSetAudioSettings();
        AudioManager.Instance.StartMainMenuMusic();
    }

    private void RestoreAndSetAudioSettings() {
        AudioManager.Instance.RestoreAndSetSettings();
    }

    /// <summary>
    /// Scans every workbench, keeps the smallest TimeLeft among those that are busy and not yet
    /// ready, and shows it in the timer box. If no bench qualifies, the box is hidden and the text
    /// is reset to 00:00. It always finishes by updating the workbench notification.
    /// </summary>
    public void RefreshWorkshopTimer() {
        GameObject objectBox = WorkshopTimerBox;
        Text timerText = WorkshopTimerText;

        bool showTimer = false;
        // Starts at MaxValue so the first qualifying TimeLeft always replaces it; despite its
        // name, the variable ends up holding the minimum.
        TimeSpan maxTime = TimeSpan.MaxValue;
        for(int i = 0; i!= GameData.currentGameData.Workbenches.Count; ++i) {
            if(GameData.currentGameData.Workbenches[i].IsBusy && !GameData.currentGameData.Workbenches[i].IsReady()) {
                showTimer = true;
                    // Compare returns 1 when maxTime is the larger value, so this keeps the
                    // shorter remaining time; for example, 5 minutes and 2 hours leaves 5 minutes.
                    if(TimeSpan.Compare(maxTime, GameData.currentGameData.Workbenches[i].TimeLeft) == 1) {
                        maxTime = GameData.currentGameData.Workbenches[i].TimeLeft;
                  }
            }
        }

        if(showTimer) {
            objectBox.SetActive(true);
            // An hour or more shows hours:minutes, otherwise minutes:seconds; 1h05m30s gives
            // "01:05" and 4m07s gives "04:07". Hours is only the hours component, so 1 day 2 hours
            // shows "02:00".
            if(maxTime.TotalHours >= 1) {
                timerText.text = string.Format("{0:00}:{1:00}", maxTime.Hours, maxTime.Minutes);
            } else {
                timerText.text = string.Format("{0:00}:{1:00}", maxTime.Minutes, maxTime.Seconds);
            }
        } else {
            objectBox.SetActive(false);
            timerText.text = string.Format("{0:00}:{1:00}", 0, 0);
        }

        this.WorkbenchNotification.UpdateNotification();
    }

    public override void Update() {
        // The timer refreshes only while the screen is flagged active, but the base Update runs
        // every frame regardless.
        if(this._active) {
            this.RefreshWorkshopTimer();
        }
        base.Update();
    }
}
