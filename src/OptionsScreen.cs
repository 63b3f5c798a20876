/*
 * An options and debug screen that holds serialized references to sliders, toggles, buttons,
 * panels and an event trigger, most of them exposed through read-only getters. They cover audio
 * volume, language selection, account and purchase actions, about and debug panels, and debug
 * toggles for gameplay features, face parts and boss levels. Two handlers copy toggle states into
 * static settings held elsewhere: one for the localization debugger and one for the free-coins
 * date override.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsScreen : CubitosScreen {
    public OptionsScreen() {
    }
    public GameObject AboutPanel {
        get {
            return _aboutPanel;
        }
    }

    public Button CloseAboutButton {
        get {
            return _closeAboutButton;
        }
    }

    /// <summary>
    /// One of four boss-level toggles; this class only returns them and never reads their state
    /// itself.
    /// </summary>
    public Toggle GrassBossLevelEnabled {
        get {
            return _grassBossLevelEnabled;
        }
    }

    public Toggle DesertBossLevelEnabled {
        get {
            return _desertBossLevelEnabled;
        }
    }

    public Toggle SnonwBossLevelEnabled {
        get {
            return _snonwBossLevelEnabled;
        }
    }

    public Toggle LavaBossLevelEnabled {
        get {
            return _lavaBossLevelEnabled;
        }
    }

    public Toggle TutorialToggle {
        get {
            return _tutorialToggle;
        }
    }

    public Toggle LanguageDebugging {
        get {
            return _languageDebugging;
        }
    }

    public Toggle OverrideDateFreeCoins {
        get
        {
            return _overrideDateFreeCoins;
        }
    }

    public Toggle ShowFPSToggle {
        get {
            return _showFPSToggle;
        }
    }

    public Button PlayerInfoButton {
        get {
            return _playerInfoButton;
        }
    }

    public Button AboutButton {
        get {
            return _aboutButton;
        }
    }

    public Button ClosePanelButton {
        get {
            return _closePanelButton;
        }
    }

    public GameObject RestoreParent {
        get {
            return _restoreParent;
        }
    }

    public Button ClearCurrency { get { return _clearCurrency; } }

    public Button DebugButton {
        get {
            return _debugButton;
        }
    }

    public Button RestorePurchaseButton {
        get {
            return _restorePurchaseButton;
        }
    }

    public Button SupportButton {
        get {
            return _supportButton;
        }
    }

    public GameObject DebugPanel {
        get {
            return _debugPanel;
        }
    }

    public Slider MusicSlider { get { return this._musicSlider; } }
    public Button UnlockAll { get { return this._unlockAll; } }
    public Button CompleteChallengesButton { get { return this._completeChallengesButton; } }
    public Button PrivacyPolicyButton { get { return this._privacyPolicy; } }
    public Button LinkAccountButton { get { return this._linkAccountButton; } }
    public Toggle EnemiesEnabled { get {return this._enemiesEnabled; } }
    public Toggle DragEnabled { get { return this._dragEnabled; } }
    public Toggle ForwardScrolling { get { return this._forwardScrolling; } }
    public Toggle EyesEnabled { get { return this._eyesEnabled; } }
    public Toggle EyesBrowsEnabled { get { return this._eyesBrowsEnabled; } }
    public Toggle DefuseToggle { get { return this._defuseToggle; } }
    public Button AddCoinsButton { get { return this._addCoinsButton; } }
    public Button ClearDataButton { get { return this._clearDataButton; } }
    public Toggle MouthEnabled { get { return this._mouthEnabled; } }
    public Slider SoundEffectsSlider { get { return this._soundEffectsSlider; } }
    /// <summary>
    /// Exposed as an EventTrigger rather than through the slider, so callers can register pointer
    /// events on the sound effects control.
    /// </summary>
    public EventTrigger OnPointerUpSoundEffectsSliderEvent { get { return this._onPointerUpSoundEffectsSliderEvent; } }
    public Text CurrentLanguageText { get { return this._currentLanguageText; } }
    public Button PrevLanguageButton { get { return this._prevLanguageButton; } }
    public Button NextLanguageButton { get { return this._nextLanguageButton; } }
    /// <summary>
    /// The only fields this class reads itself are _languageDebugging and _overrideDateFreeCoins,
    /// in the handlers below; the rest are only returned by getters or held by the inspector.
    /// </summary>
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private Toggle _staticMissionToggle;
    [SerializeField] private Toggle _defuseToggle;
    [SerializeField] private Toggle _eyesEnabled;
    [SerializeField] private Toggle _eyesBrowsEnabled;
    [SerializeField] private Toggle _mouthEnabled;
    [SerializeField] private Slider _soundEffectsSlider;
    [SerializeField] private Button _addCoinsButton;
    [SerializeField] private Button _clearCurrency;
    [SerializeField] private Button _clearDataButton;
    [SerializeField] private Button _unlockAll;
    [SerializeField] private Button _completeChallengesButton;
    [SerializeField] private Button _privacyPolicy;
    [SerializeField] private EventTrigger _onPointerUpSoundEffectsSliderEvent;
    [SerializeField] private Toggle _dragEnabled;
    [SerializeField] private Toggle _forwardScrolling;
    [SerializeField] private Button _linkAccountButton;
    [SerializeField] private Text _currentLanguageText;
    [SerializeField] private Button _prevLanguageButton;
    [SerializeField] private Button _nextLanguageButton;
    [SerializeField] private GameObject _debugPanel;
    [SerializeField] private Button _debugButton;
    [SerializeField] private Button _supportButton;
    [SerializeField] private Button _closePanelButton;
    [SerializeField] private Button _restorePurchaseButton;
    [SerializeField] private Button _playerInfoButton;
    [SerializeField] private Button _aboutButton;
    [SerializeField] private GameObject _aboutPanel;
    [SerializeField] private Button _closeAboutButton;
    [SerializeField] private GameObject _restoreParent;
    [SerializeField] private Toggle _enemiesEnabled;
    [SerializeField] private Toggle _grassBossLevelEnabled;
    [SerializeField] private Toggle _desertBossLevelEnabled;
    [SerializeField] private Toggle _snonwBossLevelEnabled;
    [SerializeField] private Toggle _lavaBossLevelEnabled;
    [SerializeField] private Toggle _tutorialToggle;
    [SerializeField] private Toggle _languageDebugging;
    [SerializeField] private Toggle _overrideDateFreeCoins ;
    [SerializeField] private Toggle _showFPSToggle;
  



    /// <summary>
    /// Reads the toggle's isOn rather than pValue. Unity updates isOn before invoking
    /// onValueChanged, so the two match when this is wired to that toggle, and a call from anywhere
    /// else still mirrors the toggle's real state.
    /// </summary>
    public void OnLanguageDebugChange(bool pValue) {
        LocalizationDebugger.debugingLanguage = _languageDebugging.isOn;
        // Called after the static flag is written, so the refreshed visuals reflect the new
        // debugging state.
        LocalizationDebugger.UpdateVisuals();
    }
    /// <summary>
    /// Same pattern as above: the toggle's current isOn, not pValue, is copied into the static
    /// MainMenuState field that controls the free-coins date override.
    /// </summary>
    public void OnOverrideDateChange(bool pValue) {
        MainMenuState.overrideDateFreeCoins = _overrideDateFreeCoins.isOn;
    }
}
