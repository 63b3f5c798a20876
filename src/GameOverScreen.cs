/*
 * Drives the results screen shown when a run ends. For endless runs it writes scores and distances
 * into saved game data, then plays timed counters, flying-coin animations and per-tier collection
 * bonuses; for missions it shows a distance counter and a defeat animation. ShowForEndless or
 * ShowForMission enters, ShowGameOverScreen resets per-run state and starts ShowScreenRoutine, and
 * completion callbacks advance _currentPhase through the bonus coroutines to OnSequenceComplete.
 * The running bonus fields feed both the display and AwardBonusCoins, which grants the coins when
 * the screen hides. Taps and the buttons read _currentPhase to skip ahead or leave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BelveNix.Extentions;
using Monetization;
using Rays;


public class GameOverScreen : MonoBehaviour
{
    /// <summary>
    /// Opened by the onboarding branch of ShowForEndless in place of the score sequence.
    /// </summary>
    [SerializeField]
    private ChestRewardScreen _chestRewardScreen;

    /// <summary>
    /// Steps of the endless sequence. OnScreenTapped, OnExitButtonPressed and
    /// OnRestartButtonPressed branch on the current one, and exit and restart leave the screen only
    /// in EndlessFinished.
    /// </summary>
    enum ScreenPhase
    {
        None,
        EndlessScore,
        EndlessDistance,
        EndlessCoins,
        EndlessBonusCumulativeClass,
        EndlessBonusColor,
        EndlessBonusNewRecord,
        EndlessFinished
    }

    /// <summary>
    /// Longest time, in seconds, that ValidateEndOfSequence waits for the coin counter text to
    /// reach the granted total before it completes anyway.
    /// </summary>
    const float TIME_TO_UPDATE_TEXT = 2f;
    /// <summary>
    /// Seconds ShowScreenRoutine waits before the container becomes visible.
    /// </summary>
    const float INITIAL_DELAY_TIME = 1f;
    /// <summary>
    /// Pause in seconds after each class tier and after the new-record step; skipped once
    /// _quickStop is set.
    /// </summary>
    const float SMALL_STEP_DIFFERENCE = .20f;

    const string BONUS_RESET_TRIGGER = "Reset";
    const string BONUS_ENTER_TRIGGER = "Enter";

    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private GameObject _endlessScoreGO;
    [SerializeField]
    private GameObject _missionScoreGO;
    [SerializeField]
    private SquadIngameScreen _squadScreen;
    [SerializeField]
    private HeroIngameScreen _heroScreen;

    [SerializeField]
    private Transform _commonBonusPosition;
    [SerializeField]
    private Transform _rareBonusPosition;
    [SerializeField]
    private Transform _epicBonusPosition;
    [SerializeField]
    private Transform _legendaryBonusPosition;
    [SerializeField]
    private Transform _masterBonusPosition;

    /// <summary>
    /// Filled image whose fillAmount FilledBonusBar moves from 0 to 1 or from 1 to 0 to slide the
    /// bonus bar in or out.
    /// </summary>
    [SerializeField]
    private Image _bonusMask;
    /// <summary>
    /// Spawns the flying coins and owns the coin counter text, which ValidateEndOfSequence compares
    /// with GetCurrentlyGrantedCoins and the restart button overwrites with the final total.
    /// </summary>
    [SerializeField]
    private ScoreCardCoinsGenerator _coinFromToAnimation;
    [SerializeField]
    private TextCounter _endlessScoreText;
    [SerializeField]
    private TextCounter _endlessDistanceText;
    [SerializeField]
    private TextCounter _distanceText;
    [SerializeField]
    private GameObject _distanceRecordObject;
    [SerializeField]
    private GameObject _doubleCoinsIndicator;

    [SerializeField]
    private CharacterLoader _characterLoader;
    [SerializeField]
    private ClickAndRotate _rotation;
    [SerializeField]
    private Transform _confettiPosition;
    [SerializeField]
    private Animator _colorBonusAnimator;
    [SerializeField]
    private Animator _cumulativeBonusAnimator;
    [SerializeField]
    private Text _colorBonusText;
    [SerializeField]
    private Text _cumulativeBonusText;

    [SerializeField]
    private GameObject _titleObject;
    [SerializeField]
    private GameObject _exitButton;
    [SerializeField]
    private TextCounter _bonusCoinsText;

    [SerializeField]
    private GameObject _newRecordBonusVisualization;
    [SerializeField]
    private NewMissionLoader _newMissionLoader;

    [SerializeField]
    private GameObject _bonusPopup;

    /// <summary>
    /// Coins picked up during the run, passed to ShowForEndless; the base of every granted total.
    /// </summary>
    int _earndedCoinsInSession;

    /// <summary>
    /// Final values the endless distance, endless score and mission distance counters count up to.
    /// </summary>
    int _valueEndlessDistanceLimit;
    int _valueScoreLimit;
    int _valueDistanceLimit;

    bool _doCoinAnimation;
    bool _doEndlessDistanceAnimation;
    bool _doDistanceAnimation;

    /// <summary>
    /// Saved bests read before anything overwrites MaxScore and MaxDistance, so later checks for a
    /// new record, the face change and the record banner compare against the bests from before this
    /// run.
    /// </summary>
    int _previousScore;
    int _previousDistance;

    /// <summary>
    /// Names of the bonuses earned, sent with the run-end analytics event; recreated in
    /// ShowEndlessScreen.
    /// </summary>
    List<string> _bonusesObtained;

    ScreenPhase _currentPhase;

    /// <summary>
    /// Running bonus totals the reveal builds up tier by tier; GetCurrentlyGrantedCoins adds them
    /// to the session coins. AwardBonusCoins overwrites them with recomputed totals, grants them
    /// and zeroes them.
    /// </summary>
    int _bonusClassCoinsSoFar;
    int _bonusColorCoinsSoFar;
    int _bonusNewRecordCoins;

    /// <summary>
    /// Set by the first tap. After that, counters jump straight to their end values and every wait
    /// guarded by this flag is skipped.
    /// </summary>
    bool _quickStop;
    /// <summary>
    /// Keeps AwardBonusCoins from granting twice per showing; cleared in ShowGameOverScreen.
    /// </summary>
    bool _bonusesAwarded;

    /// <summary>
    /// Badge widgets; each Enable helper and ResetBonusVisualizations apply the same call to every
    /// entry.
    /// </summary>
    [SerializeField]
    private BonusBadge[] _badges;

    #region Basic Gameover screen functions

    /// <summary>
    /// Hides the screen until one of the entry points opens it and binds the distance counter's
    /// fill-completed callback. The meter suffix is added only when a LocalizationManager instance
    /// exists.
    /// </summary>
    private void Awake()
    {
        _container.gameObject.SetActive(false);
        _endlessDistanceText.OnFillCompleted = OnEndlessCounterFinished;
        if(LocalizationManager.Instance != null)
            _endlessDistanceText.Suffix = " " + LocalizationManager.Instance.GetTranslation("METER_ABBREV");
    }

    /// <summary>
    /// In endless mode, a first press while the sequence still runs skips it: coroutines stop, the
    /// tap handler sets _quickStop, the coin counter text jumps to the recomputed total and
    /// OnSequenceComplete fills the mission loader. A press once finished hides the screen, which
    /// grants the bonuses, and returns to hero selection. Other modes restart the same mode
    /// directly.
    /// </summary>
    public void OnRestartButtonPressed()
    {
        if(GameManager.currentGameMode == GameMode.Endless)
        {
            if (_currentPhase != ScreenPhase.EndlessFinished)
            {
                StopAllCoroutines();                
                OnScreenTapped();
                _coinFromToAnimation.StopAll();
                // GetTotalCoinsEarned recomputes the bonuses from character data rather than
                // reading the partly built running fields, so the shown total is the full one even
                // when the bonus reveal was cut short.
                _coinFromToAnimation.CoinCounterText.text = GetTotalCoinsEarned().ToString();
                
                _currentPhase = ScreenPhase.EndlessFinished;
                OnSequenceComplete();

            }
            else
            {
                Hide(true);
                _heroScreen.Show();
                Resources.UnloadUnusedAssets();
            }
        }
        else
        {
            GameManager.Instance.StartMode(GameManager.currentGameMode);
        }
        
    }

    /// <summary>
    /// Switches to the missions menu only when a MenusController instance is present.
    /// </summary>
    public void OnMissionButtonPressed()
    {
        if (MenusController.Instance != null)
        {
            MenusController.Instance.ChangeToMenus("MissionsMenuState");
        }
    }

    /// <summary>
    /// Sets the static mode before the InGame scene load begins.
    /// </summary>
    public void StartEndlessMode()
    {
        GameManager.currentGameMode = GameMode.Endless;
        LoadingController.Instance.LoadScene("InGame", null, true);
    }

    public void OnDistanceButtonPressed()
    {
        ForceStopDistanceChange();
    }

    /// <summary>
    /// In endless mode the button leaves only once the phase is EndlessFinished, going through
    /// Hide(true) so the bonuses are granted first; before that it acts as a tap and speeds the
    /// sequence up. GOTO_SCREEN is set whether or not a MenusController instance exists to switch
    /// now.
    /// </summary>
    public void OnExitButtonPressed()
    {
        if (GameManager.currentGameMode == GameMode.Endless)
        {
            if (_currentPhase == ScreenPhase.EndlessFinished)
            {
                Hide(true);
                MenusController.GOTO_SCREEN = "MainMenuState";
                if (MenusController.Instance != null)
                {
                    MenusController.Instance.ChangeToMenus("MainMenuState");
                }
            }
            else
            {
                OnScreenTapped();
            }
        }
        else
        {            
            MenusController.GOTO_SCREEN = "MainMenuState";
            if (MenusController.Instance != null)
            {
                MenusController.Instance.ChangeToMenus("MainMenuState");
            }
        }
    }

    /// <summary>
    /// Entry point for a finished endless run. It stores the run's coins, distance and score,
    /// snapshots the pre-run bests and routes the back button to OnExitButtonPressed. While
    /// IsOnboardingSequenceComplete reports false it records the results itself, submits scores,
    /// opens the chest reward screen and sets the FirstConversationFinished preference; otherwise
    /// it calls CompleteOnboardingSequence and ShowGameOverScreen, which records the results there.
    /// The save below runs only when this method's own branch beat a regional leaderboard value.
    /// </summary>
    public void ShowForEndless(int pCoindEarned, int pDistanceScore, int pScore)
    {
        _earndedCoinsInSession = pCoindEarned;
        _valueEndlessDistanceLimit = pDistanceScore;
        _valueScoreLimit = pScore;
        // Captured before either branch writes MaxScore or MaxDistance.
        _previousScore = GameData.currentGameData.MaxScore;
        _previousDistance = GameData.currentGameData.MaxDistance;

        // Regional leaderboard bests; beating one stores the selected character's numeric id as
        // the best score or best distance character.
        int maxGlobalScore = GameData.currentGameData.MaxScoreOnRegionalLeaderboard;
        int maxGlobalDistance = GameData.currentGameData.MaxDistanceOnRegionalLeaderboard;

        BackButtonHandler.Instance.AssignCallback(OnExitButtonPressed);

        bool newRecordTriggered = false;

        if (!GameData.currentGameData.IsOnboardingSequenceComplete())
        {
            GameData.triggerInitialOnBoardingSequence = true;

            GameData.currentGameData.LastScore = _valueScoreLimit;

            if (_valueScoreLimit > _previousScore)
            {
                GameData.currentGameData.MaxScore = _valueScoreLimit;
            }

            // Independent of the local best: with a regional best of 500 and a score of 620 the
            // flag is set, while MaxScore above changes only if 620 also beats _previousScore.
            if (_valueScoreLimit > maxGlobalScore)
            {
                newRecordTriggered = true;
                GameData.currentGameData.BestScorePelratraId = GameData.currentGameData.SelectedCharacterNumericalId;
            }

            GameData.currentGameData.LastDistance = _valueEndlessDistanceLimit;

            if (_valueEndlessDistanceLimit > _previousDistance)
            {
                GameData.currentGameData.MaxDistance = _valueEndlessDistanceLimit;
            }

            if (_valueEndlessDistanceLimit > maxGlobalDistance)
            {
                newRecordTriggered = true;
                GameData.currentGameData.BestDistancePelratraId = GameData.currentGameData.SelectedCharacterNumericalId;
            }

            SocialManager.Instance.SubmitAllScores();
            

            _chestRewardScreen.Show();

            PlayerPrefs.SetInt("FirstConversationFinished", 1);

            ScreenEffectManager.Instance.DeactivateAllEffects();
        }
        else
        {
            GameData.currentGameData.CompleteOnboardingSequence();

            ShowGameOverScreen();

        }

        if(newRecordTriggered)
        {
            SocialManager.Instance.UpdateHighScoreCharacters();
            SaveLoadManager.Save();
        }

    }

    /// <summary>
    /// Mission loss entry point: clears renting state, stores the distance for the mission counter,
    /// starts the lost-mission music and sound, then runs the shared opening.
    /// </summary>
    public void ShowForMission(int pDistanceScore)
    {
        GameData.currentGameData.ResetRenting();
        _valueDistanceLimit = pDistanceScore;
        Rays.AudioManager.Instance.StartMissonLostMusic();
        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.LostMission);
        ShowGameOverScreen();
    }

    /// <summary>
    /// Hide() with its default argument grants pending bonuses before switching to hero selection.
    /// </summary>
    public void ShowHeroSelectionScreen()
    {
        Hide();
        Rays.AudioManager.Instance.StartMissonMusic();
        _heroScreen.Show();
    }

    /// <summary>
    /// Hide(false) skips bonus granting. The starter mission restarts directly; other modes go to
    /// the squad screen.
    /// </summary>
    public void ShowSquadSelectionScreen()
    {
        Hide(false);
        Rays.AudioManager.Instance.StartMissonMusic();

        if (GameManager.currentGameMode == GameMode.MissionStarter)
        {
            GameManager.Instance.StartMode(GameManager.currentGameMode);
        }
        else
        {
            _squadScreen.ShowForMission();
        }
    }

    /// <summary>
    /// Shared opening for both modes. It rebinds the back button and the distance callback, clears
    /// _bonusesAwarded so this showing can grant once, resets the model's rotation and loads the
    /// selected character. In endless mode it records last and best score and distance, changes the
    /// face when a local best is beaten, flags regional records, submits scores and saves on a
    /// regional record. The screen itself appears after ShowScreenRoutine's delay.
    /// </summary>
    void ShowGameOverScreen () {
        BackButtonHandler.Instance.AssignCallback(OnExitButtonPressed);
        _endlessDistanceText.OnFillCompleted = OnEndlessCounterFinished;

        _bonusesAwarded = false;
        _rotation.ResetRotation();
        _characterLoader.LoadCharacter(GameData.currentGameData.SelectedCharacter, CharacterLoader.CameraLayout.ScoreCard);

        // Characters whose id is in this list get the Happy face instead of EyesClosed when a
        // local best is beaten.
        List<string> characterIdsWithNoEyes = new List<string>();
        characterIdsWithNoEyes.Add("re3");

        if (GameManager.currentGameMode == GameMode.Endless)
        {
            int maxGlobalScore = GameData.currentGameData.MaxScoreOnRegionalLeaderboard;
            int maxGlobalDistance = GameData.currentGameData.MaxDistanceOnRegionalLeaderboard;

            bool newRecordTriggered = false;

            GameData.currentGameData.LastScore = _valueScoreLimit;

            // _previousScore is the best from before this run, so this is true only for a new
            // local record.
            if (_valueScoreLimit > _previousScore)
            {
                if(!characterIdsWithNoEyes.Contains(GameData.currentGameData.SelectedCharacter.id))
                   _characterLoader.ChangeFace(Characters.FaceType.EyesClosed);
                else
                    _characterLoader.ChangeFace(Characters.FaceType.Happy);

                GameData.currentGameData.MaxScore = _valueScoreLimit;
            }

            if (_valueScoreLimit > maxGlobalScore)
            {
                newRecordTriggered = true;
                GameData.currentGameData.BestScorePelratraId = GameData.currentGameData.SelectedCharacterNumericalId;
            }

            GameData.currentGameData.LastDistance = _valueEndlessDistanceLimit;

            if (_valueEndlessDistanceLimit > _previousDistance)
            {
                if (!characterIdsWithNoEyes.Contains(GameData.currentGameData.SelectedCharacter.id))
                    _characterLoader.ChangeFace(Characters.FaceType.EyesClosed);
                else
                    _characterLoader.ChangeFace(Characters.FaceType.Happy);

                GameData.currentGameData.MaxDistance = _valueEndlessDistanceLimit;
            }

            if (_valueEndlessDistanceLimit > maxGlobalDistance)
            {
                newRecordTriggered = true;
                GameData.currentGameData.BestDistancePelratraId = GameData.currentGameData.SelectedCharacterNumericalId;
            }

            SocialManager.Instance.SubmitAllScores();
            SocialManager.Instance.UpdateHighScoreCharacters();
            
            if(newRecordTriggered)
            {
                SocialManager.Instance.UpdateHighScoreCharacters();
                SaveLoadManager.Save();
            }
        }

        // The routine starts with a wait, so the record banner and title set below are in place
        // before the container shows.
        StartCoroutine(ShowScreenRoutine());
        _distanceRecordObject.SetActive(false);
        _titleObject.SetActive(true);
    }
    #endregion

    #region Bonus Awarding

    /// <summary>
    /// Sums cumulative-collection rewards tier by tier from Common to Master and stops at the first
    /// tier that is not fully unlocked. Example: Common and Rare complete, Epic not, gives the
    /// Common reward plus the Rare reward; Legendary and Master are never checked, even if
    /// complete. Each counted tier is recorded in _bonusesObtained.
    /// </summary>
    int GetClassBonusTotal()
    {
        var keepGoing = true;

        int bonusCoins = 0;

        if (CharactersDataSet.Instance.AllCommonCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("CommonCummulative");
        }
        else
            keepGoing = false;

        if (keepGoing)
        {
            if (CharactersDataSet.Instance.AllRareCharactersUnlocked())
            {
                bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                AddToBonusesUnique("RareCummulative");
            }
            else
                keepGoing = false;
        }

        if (keepGoing)
        {
            if (CharactersDataSet.Instance.AllEpicCharactersUnlocked())
            {
                bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                AddToBonusesUnique("EpicCummulative");
            }
            else
                keepGoing = false;
        }

        if (keepGoing)
        {
            if (CharactersDataSet.Instance.AllLegendaryCharactersUnlocked())
            {
                bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Legendary, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                AddToBonusesUnique("LegendaryCummulative");
            }
            else
                keepGoing = false;
        }

        if (keepGoing)
        {
            if (CharactersDataSet.Instance.AllMasterCharactersUnlocked())
            {
                bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master, BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                AddToBonusesUnique("MasterCummulative");
            }
            else
                keepGoing = false;
        }

        return bonusCoins;
    }


    /// <summary>
    /// Unlike the class total, every check here is independent: each complete colour set of Common,
    /// Rare and Epic, and each complete Legendary or Master tier, adds that tier's type-collecting
    /// reward. Example: Common Red and Rare Blue complete gives the Common reward plus the Rare
    /// reward.
    /// </summary>
    int GetColorBonusTotal()
    {
        int bonusCoins = 0;
        if (CharactersDataSet.Instance.AllCommonRedCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("CommonRedType");
        }

        if (CharactersDataSet.Instance.AllCommonBlueCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("CommonBlueType");
        }

        if (CharactersDataSet.Instance.AllCommonGreenCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("CommonGreenType");
        }

        if (CharactersDataSet.Instance.AllRareRedCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("RareRedType");
        }

        if (CharactersDataSet.Instance.AllRareBlueCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("RareBlueType");
        }

        if (CharactersDataSet.Instance.AllRareGreenCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("RareGreenType");
        }

        if (CharactersDataSet.Instance.AllEpicRedCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("EpicRedType");
        }

        if (CharactersDataSet.Instance.AllEpicBlueCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("EpicBlueType");
        }

        if (CharactersDataSet.Instance.AllEpicGreenCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("EpicGreenType");
        }

        if (CharactersDataSet.Instance.AllLegendaryCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Legendary, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("LegendaryType");
        }

        if (CharactersDataSet.Instance.AllMasterCharactersUnlocked())
        {
            bonusCoins += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            AddToBonusesUnique("MasterType");
        }

        return bonusCoins;
    }

    /// <summary>
    /// Sets the field to the backend new-record reward only when the score beats the pre-run best;
    /// otherwise it returns the field as it stands.
    /// </summary>
    int GetNewRecordBonusTotal()
    {
        if (_valueScoreLimit > _previousScore)
        {
            _bonusNewRecordCoins = BackendGameData.Instance.GetIntKey(BackendGameData.Variables.NEW_RECORD_BONUS_COINS, 1);
        }

        return _bonusNewRecordCoins;
    }


    /// <summary>
    /// Grants the bonuses. It runs once per showing and recomputes the class, colour and record
    /// bonuses from data rather than using the animated running totals. Each non-zero amount goes
    /// to the inventory with an analytics reward event, then the running fields are zeroed and a
    /// save runs only if something was added. The run-end analytics event is sent whether or not a
    /// bonus was earned. Called from Hide(true) and as the MissionUnlockedPopup callback.
    /// </summary>
    public void AwardBonusCoins()
    {
        if (_bonusesAwarded)
            return;
        _bonusesAwarded = true;

        var playerInfoNeedsServerUpdate = false;

        _bonusClassCoinsSoFar = GetClassBonusTotal();
        _bonusColorCoinsSoFar = GetColorBonusTotal();
        _bonusNewRecordCoins = GetNewRecordBonusTotal();

        if (_bonusClassCoinsSoFar != 0)
        {
            playerInfoNeedsServerUpdate = true;
            InventoryController.Instance.UpdateInventory(_bonusClassCoinsSoFar, InventoryItemType.Coins, "Bonus Class Coins", "Bonus");
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Bonus Class Cumulative Complete", AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, _bonusClassCoinsSoFar, "GameOverScreen");
        }

        if (_bonusColorCoinsSoFar != 0)
        {
            playerInfoNeedsServerUpdate = true;
            InventoryController.Instance.UpdateInventory(_bonusColorCoinsSoFar, InventoryItemType.Coins, "Bonus Color Coins", "Bonus");
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Bonus Color Complete", AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, _bonusColorCoinsSoFar, "GameOverScreen");
        }

        if (_bonusNewRecordCoins != 0)
        {
            playerInfoNeedsServerUpdate = true;
            InventoryController.Instance.UpdateInventory(_bonusNewRecordCoins, InventoryItemType.Coins, "Bonus New Record", "Bonus");
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Bonus New Record", AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, _bonusNewRecordCoins, "GameOverScreen");
        }

        // After this, GetCurrentlyGrantedCoins returns only the session coins.
        _bonusClassCoinsSoFar = 0;
        _bonusColorCoinsSoFar = 0;
        _bonusNewRecordCoins = 0;

        if(playerInfoNeedsServerUpdate)
        {
            SaveLoadManager.Save();

        }

        // _bonusesObtained holds the names added by the total methods above.
        GameManager.Instance.AnalyticsEndlessRunEnd(EndingType.NormalEndlessDeath, _bonusesObtained);

    }

    /// <summary>
    /// With pEvaluate false the screen hides without granting bonuses or stopping the coin
    /// animations.
    /// </summary>
    public void Hide(bool pEvaluate = true)
    {
        if (pEvaluate)
        {
            AwardBonusCoins();
            _coinFromToAnimation.StopAll();            
        }
        _container.SetActive(false);
    }

    #endregion


    #region coroutines
    /// <summary>
    /// Waits INITIAL_DELAY_TIME, shows the container, clears screen effects and forces white
    /// ambient light, then enables only the score group for the current mode. Modes other than
    /// endless and the four mission modes leave both groups hidden.
    /// </summary>
    IEnumerator ShowScreenRoutine () {
        yield return new WaitForSeconds(INITIAL_DELAY_TIME);
        
        _container.SetActive(true);
        ScreenEffectManager.Instance.DeactivateAllEffects();

        RenderSettings.ambientLight = Color.white;
        
        _endlessScoreGO.SetActive(false);
        _missionScoreGO.SetActive(false);

        if (GameManager.currentGameMode == GameMode.Endless)
        {
            ShowEndlessScreen();
        }
        else if (GameManager.currentGameMode == GameMode.MissionStarter
                || GameManager.currentGameMode == GameMode.MissionEasy
                || GameManager.currentGameMode == GameMode.MissionMedium
                || GameManager.currentGameMode == GameMode.MissionHard)
        {
            ShowMissionScreen();
        }

        yield return null;
    }

    /// <summary>
    /// Resets the endless view and starts three parallel tracks: the score counter, the distance
    /// counter and the coin spawn. The coin spawn reports each counted amount to
    /// OnTotalCoinsCounterUpdate and calls OnEndlessCoinCounterFinished when done, which starts the
    /// bonus reveal. The mission loader starts from OldCoinsBalance, and
    /// OnTotalCoinsCounterUpdate(0) places it there before any coins arrive.
    /// </summary>
    void ShowEndlessScreen()
    {

        if (_doubleCoinsIndicator != null)
        {
            if (GameData.currentGameData.DidPurchaseSku(MoneySkus.SKU_DOUBLE_COUNS))
            {
                _doubleCoinsIndicator.SetActive(true);
            }
            else {
                _doubleCoinsIndicator.SetActive(false);
            }
        }

        _endlessScoreGO.SetActive(true);

        _newMissionLoader.Init(GameData.currentGameData.OldCoinsBalance);

        _bonusesObtained = new List<string>();

        _newRecordBonusVisualization.SetActive(false);
        _titleObject.gameObject.SetActive(true);

        ResetBonusVisualizations();

        _endlessDistanceText.ForceStop();
        _bonusCoinsText.ForceStop();
        _endlessScoreText.ForceStop();

        _exitButton.SetActive(false);
        
        // Cleared so a second showing does not carry bonuses over from the previous run.
        _bonusClassCoinsSoFar = 0;
        _bonusColorCoinsSoFar = 0;
        _bonusNewRecordCoins = 0;

        _quickStop = false;
        OnTotalCoinsCounterUpdate(0);
        StartCoroutine(ShowEndlessScore());
        StartCoroutine(ShowEndlessDistance());
        
        // AlwaysAnimate keeps the character's menu animator updating even when no camera renders
        // it.
        _characterLoader.CharacterAnimationController.MenuAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        _coinFromToAnimation.SpawnAnimatedCoins(_earndedCoinsInSession, _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate, OnEndlessCoinCounterFinished);
    }

    /// <summary>
    /// Plays the mission result: a distance count-up and the defeated animation.
    /// </summary>
    void ShowMissionScreen()
    {
        ScreenEffectManager.Instance.DeactivateAllEffects();
        _exitButton.SetActive(true);
        // Integer division happens before the float multiply, giving one second per whole hundred
        // of distance: 250 gives 2 seconds, 99 gives 0.
        float pTimeTofill = (_valueDistanceLimit / 100) * 1f;
        _missionScoreGO.SetActive(true);
        _distanceText.StartCounter(0, _valueDistanceLimit, pTimeTofill);
        
        _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.Defeated);
    }

    public void Show()
    {
        _container.SetActive(true);
    }

    void ForceStopEndlessDistanceChange()
    {
        _endlessDistanceText.ForceStop();
    }

    void ForceStopDistanceChange()
    {
        _distanceText.ForceStop();
    }

    /// <summary>
    /// Bound to the endless distance counter's fill-completed callback. Only a distance above the
    /// pre-run best shows the record banner in place of the title and plays the celebration
    /// animation and sound.
    /// </summary>
    void OnEndlessCounterFinished()
    {
        if (_valueEndlessDistanceLimit > _previousDistance)
        {

            _distanceRecordObject.SetActive(true);
            _titleObject.gameObject.SetActive(false);            
            _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.NewScore);
            AudioManager.Instance.PlayAudio(AudioTracks.NewDistanceRecord);
        }
    }

    /// <summary>
    /// Plays the same celebration animation on demand.
    /// </summary>
    public void ShowCelebration()
    {
        _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.NewScore);
    }

    #endregion

    #region button methods

    public void OnLeaderboardButtonPressed()
    {
        if (SocialManager.Instance != null)
        {
            SocialManager.Instance.ShowLeaderboardSelectionScreen();
        }
    }

    public void OnChallengesButtonPressed()
    {
        ChallengeManager.Instance.ShowChallengesScreen();
    }

    #endregion

    #region Sequence Management

    /// <summary>
    /// Waits briefly unless quick-stopped and marks the score phase so a tap can stop it. It then
    /// counts up over one second or, in quick mode, sets the final value at once and calls the
    /// finish callback, which is empty.
    /// </summary>
    IEnumerator ShowEndlessScore()
    {

        if(!_quickStop)
            yield return new WaitForSeconds(.05f);

        _currentPhase = ScreenPhase.EndlessScore;

        if(!_quickStop)
            _endlessScoreText.StartCounter(0, _valueScoreLimit, 1f, OnEndlessScoreCounterFinished);
        else
        {
            _endlessScoreText.SetValue(_valueScoreLimit);
            OnEndlessScoreCounterFinished();
        }
    }

    void OnEndlessScoreCounterFinished()
    {
    }

    /// <summary>
    /// Same steps as ShowEndlessScore, applied to the distance counter and the distance phase.
    /// </summary>
    IEnumerator ShowEndlessDistance()
    {

        if (!_quickStop)
            yield return new WaitForSeconds(.05f);

        _currentPhase = ScreenPhase.EndlessDistance;

        if (!_quickStop)
            _endlessDistanceText.StartCounter(0, _valueEndlessDistanceLimit, 1f, OnEndlessDistanceCounterFinished);
        else
        {
            _endlessDistanceText.SetValue(_valueEndlessDistanceLimit);
            OnEndlessDistanceCounterFinished();
        }
    }

    void OnEndlessDistanceCounterFinished()
    {
    }

    /// <summary>
    /// Receives the coins counted so far; the mission loader's fill is the pre-run balance plus
    /// that count. Example: a balance of 1000 with 40 counted fills to 1040.
    /// </summary>
    void OnTotalCoinsCounterUpdate(int pCoins)
    {

        if(_newMissionLoader.UpdateFillValue(GameData.currentGameData.OldCoinsBalance + pCoins))
        {
        }
    }

    /// <summary>
    /// The coin spawn has finished; the bonus coroutine sets its own phase as soon as it starts.
    /// </summary>
    void OnEndlessCoinCounterFinished()
    {
        _currentPhase = ScreenPhase.EndlessFinished;
        StartCoroutine(ShowEndlessBonusCumulativeClass());
    }

    /// <summary>
    /// Final step: the mission loader completes its fill to the pre-run balance plus the recomputed
    /// total, then calls OnMissionLoaderSequenceFinished; the badges are reset.
    /// </summary>
    void OnSequenceComplete()
    {
        _newMissionLoader.FillComplete(OnMissionLoaderSequenceFinished, GameData.currentGameData.OldCoinsBalance + GetTotalCoinsEarned());
        ResetBonusVisualizations();
    }

    /// <summary>
    /// When the loader reports a filled bar, the filling mode is flagged for display and its
    /// characters are unlocked, the unlock popup appears only if that mode is not yet unlocked,
    /// with AwardBonusCoins as its callback. The flag is then cleared and the next mission target
    /// is recomputed from the balance plus the granted coins. The phase ends as EndlessFinished in
    /// every case, which lets exit and restart leave.
    /// </summary>
    public void OnMissionLoaderSequenceFinished(bool pFilled)
    {
        if (pFilled)
        {
            if (GameData.currentGameData.DisplayedLastGameModeFill &&
                GameData.currentGameData.AreCharactersUnlockForGameMode(GameData.currentGameData.FillingGameMode))
            {
                if (!GameData.currentGameData.IsMissionModeUnlock(GameData.currentGameData.FillingGameMode))
                    MissionUnlockedPopup.Instance.ShowPopup(GameData.currentGameData.FillingGameMode, true, AwardBonusCoins);

                GameData.currentGameData.DisplayedLastGameModeFill = false;

                GameData.currentGameData.RecalculateCurrentMissionToFill(GameData.currentGameData.OldCoinsBalance + GetCurrentlyGrantedCoins());
            }
        }

        _currentPhase = ScreenPhase.EndlessFinished;
    }

    /// <summary>
    /// Total built by the reveal so far: session coins plus the running bonus fields. Example: 120
    /// session coins, 30 class, 15 colour and 0 record give 165.
    /// </summary>
    int GetCurrentlyGrantedCoins()
    {
        return _earndedCoinsInSession + _bonusClassCoinsSoFar + _bonusColorCoinsSoFar + _bonusNewRecordCoins;
    }

    /// <summary>
    /// Recomputes the bonus parts from character data instead of the running fields, so it returns
    /// the full total at any point in the reveal; as a side effect it adds names to
    /// _bonusesObtained.
    /// </summary>
    int GetTotalCoinsEarned()
    {
        return _earndedCoinsInSession + GetClassBonusTotal() + GetColorBonusTotal() + GetNewRecordBonusTotal();
    }

    /// <summary>
    /// Slides the bonus bar in or out. MoveTowards moves fillAmount by five times the frame time
    /// and clamps at the target, so the exact comparisons end the loops. Example at 60 fps: steps
    /// of about 0.083, so about twelve steps. fillOrigin is set to 0 when entering and to 1 when
    /// leaving.
    /// </summary>
    IEnumerator FilledBonusBar(bool pEntering)
    {
        
        _bonusPopup.SetActive(true);

        if (pEntering)
        {
            _bonusMask.fillAmount = 0;
            _bonusMask.fillOrigin = 0;

            while (_bonusMask.fillAmount != 1)
            {
                _bonusMask.fillAmount = Mathf.MoveTowards(_bonusMask.fillAmount, 1, Time.deltaTime * 5);

                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
        else
        {
            _bonusMask.fillAmount = 1;
            _bonusMask.fillOrigin = 1;

            while (_bonusMask.fillAmount != 0)
            {
                _bonusMask.fillAmount = Mathf.MoveTowards(_bonusMask.fillAmount, 0, Time.deltaTime * 5);

                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Plays the bonus reveal. For each tier from Common to Master it first plays that tier's
    /// colour bonuses, then the class bonus if this tier and every earlier one are fully unlocked;
    /// gottenSoFar turns false at the first gap and stays false. Each award raises the running
    /// fields, updates the bonus counter and spawns coins from the old to the new granted total at
    /// the tier's position. A score above the pre-run best then adds the record bonus. The bar
    /// slides in first and out last only when WonABonus.
    /// </summary>
    IEnumerator ShowEndlessBonusCumulativeClass()
    {

        _currentPhase = ScreenPhase.EndlessBonusCumulativeClass;
        if (!_quickStop)
            yield return new WaitForSeconds(.05f);

        // Class and colour totals restart here; the record total was cleared in ShowEndlessScreen.
        _bonusClassCoinsSoFar = 0;
        _bonusColorCoinsSoFar = 0;

        bool gottenSoFar = true;

        if(WonABonus())
        {
            yield return StartCoroutine(FilledBonusBar(true));
            yield return new WaitForSeconds(.5f);
        }

        yield return StartCoroutine(ShowCommonColorBonuses());

        if (gottenSoFar)
        {
            if (CharactersDataSet.Instance.AllCommonCharactersUnlocked())
            {
                EnableClassBonusVisualization(Characters.CharacterType.Common);

                // Read before adding so the coins animate from the old total to the new one.
                // Example: 150 granted and a Common reward of 10 animate from 150 to 160.
                int initValue = GetCurrentlyGrantedCoins();
                _bonusClassCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common, 
                    BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);

                UpdateBonusCoins();

                _coinFromToAnimation.SpawnBonusCoins(_commonBonusPosition.position, initValue, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);

                if (!_quickStop)
                    yield return new WaitForSeconds(SMALL_STEP_DIFFERENCE);
            }
            else
                gottenSoFar = false;
        }

        yield return StartCoroutine(ShowRareColorBonuses());

        if (gottenSoFar)
        {


            if (CharactersDataSet.Instance.AllRareCharactersUnlocked())
            {
                int initValue = GetCurrentlyGrantedCoins();

                EnableClassBonusVisualization(Characters.CharacterType.Rare);

                _bonusClassCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare,
                    BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                UpdateBonusCoins();

                _coinFromToAnimation.SpawnBonusCoins(_rareBonusPosition.position, initValue, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);

                if (!_quickStop)
                    yield return new WaitForSeconds(SMALL_STEP_DIFFERENCE);
            }
            else
                gottenSoFar = false;
        }

        yield return StartCoroutine(ShowEpicColorBonuses());

        if (gottenSoFar)
        {

            if (CharactersDataSet.Instance.AllEpicCharactersUnlocked())
            {
                int initValue = GetCurrentlyGrantedCoins();

                EnableClassBonusVisualization(Characters.CharacterType.Epic);

                _bonusClassCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic,
                    BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                UpdateBonusCoins();

                _coinFromToAnimation.SpawnBonusCoins(_epicBonusPosition.position, initValue, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);

                if (!_quickStop)
                    yield return new WaitForSeconds(SMALL_STEP_DIFFERENCE);
            }
            else
                gottenSoFar = false;
        }

        yield return StartCoroutine(ShowLegendaryColorBonuses());

        if (gottenSoFar)
        {
            if (CharactersDataSet.Instance.AllLegendaryCharactersUnlocked())
            {
                int initValue = GetCurrentlyGrantedCoins();

                EnableClassBonusVisualization(Characters.CharacterType.Legendary);

                _bonusClassCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Legendary,
                    BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                UpdateBonusCoins();

                _coinFromToAnimation.SpawnBonusCoins(_legendaryBonusPosition.position, initValue, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);

                if (!_quickStop)
                    yield return new WaitForSeconds(SMALL_STEP_DIFFERENCE);
            }
            else
                gottenSoFar = false;
        }

        yield return StartCoroutine(ShowMasterColorBonuses());

        if (gottenSoFar)
        {
            if (CharactersDataSet.Instance.AllMasterCharactersUnlocked())
            {
                int initValue = GetCurrentlyGrantedCoins();

                EnableClassBonusVisualization(Characters.CharacterType.Master);

                _bonusClassCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master,
                    BackendGameData.Variables.COMMULATIVE_COLLECTING_REWARD, 1);
                UpdateBonusCoins();

                _coinFromToAnimation.SpawnBonusCoins(_masterBonusPosition.position, initValue, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);

                if (!_quickStop)
                    yield return new WaitForSeconds(SMALL_STEP_DIFFERENCE);
            }
            else
                gottenSoFar = false;
        }

        // The record bonus depends on score only, not on distance.
        if (_valueScoreLimit > _previousScore)
        {
            int initValue = GetCurrentlyGrantedCoins();

            _newRecordBonusVisualization.SetActive(true);
            _titleObject.SetActive(false);
            _bonusNewRecordCoins += BackendGameData.Instance.GetIntKey(BackendGameData.Variables.NEW_RECORD_BONUS_COINS, 1);

            // Unlike the tier spawns, this call passes no position.
            _coinFromToAnimation.SpawnBonusCoins(initValue, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);
            UpdateBonusCoins();

            _characterLoader.CharacterAnimationController.PlayAnimation(MenuCharacter.CharacterAnimation.NewScore);
            AudioManager.Instance.PlayAudio(AudioTracks.NewDistanceRecord);
        }
        else
            _newRecordBonusVisualization.SetActive(false);

        if (!_quickStop)
            yield return new WaitForSeconds(SMALL_STEP_DIFFERENCE);

        // Set once every award has been made, for the tap and button handlers.
        _currentPhase = ScreenPhase.EndlessBonusNewRecord;

        // Holds the bar for 1.6 seconds so the last award stays visible, then slides it out;
        // neither wait depends on _quickStop.
        if(WonABonus())
        {
            yield return new WaitForSeconds(1.6f);
            yield return StartCoroutine(FilledBonusBar(false));
        }

        // Started rather than yielded, so this coroutine ends here and the validation runs on its
        // own.
        StartCoroutine(ValidateEndOfSequence());

    }

    /// <summary>
    /// Waits until the coin counter text shows the granted total or TIME_TO_UPDATE_TEXT seconds
    /// pass, whichever comes first, then completes. The time-out stops the sequence from waiting
    /// forever if the two never match.
    /// </summary>
    IEnumerator ValidateEndOfSequence()
    {

        float waitTime = TIME_TO_UPDATE_TEXT;

        while(waitTime >= 0 && _coinFromToAnimation.CoinCounterText.text != GetCurrentlyGrantedCoins().ToString())
        {
            waitTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        OnSequenceComplete();
    }

    /// <summary>
    /// True if any colour set of Common, Rare or Epic is complete, or the whole Legendary or Master
    /// tier; it gates the bonus bar slide.
    /// </summary>
    bool WonABonus()
    {
        return (CharactersDataSet.Instance.AllCommonRedCharactersUnlocked()
                || CharactersDataSet.Instance.AllCommonGreenCharactersUnlocked()
                || CharactersDataSet.Instance.AllCommonBlueCharactersUnlocked()
                || CharactersDataSet.Instance.AllRareRedCharactersUnlocked()
                || CharactersDataSet.Instance.AllRareGreenCharactersUnlocked()
                || CharactersDataSet.Instance.AllRareBlueCharactersUnlocked()
                || CharactersDataSet.Instance.AllEpicRedCharactersUnlocked()
                || CharactersDataSet.Instance.AllEpicGreenCharactersUnlocked()
                || CharactersDataSet.Instance.AllEpicBlueCharactersUnlocked()
                || CharactersDataSet.Instance.AllLegendaryCharactersUnlocked()
                || CharactersDataSet.Instance.AllMasterCharactersUnlocked());
    }

    /// <summary>
    /// Adds the Common reward once for each complete Common colour set and spawns a single burst
    /// for all of them, starting from the total before the first. Example: Red and Green complete
    /// with a reward of 5 add 10 to the colour total and spawn coins from 160 to 170. The short
    /// wait is not skipped in quick mode.
    /// </summary>
    IEnumerator ShowCommonColorBonuses()
    {

        var bonusWon = false;
        int currentAmountOfCoins = GetCurrentlyGrantedCoins();

        if (CharactersDataSet.Instance.AllCommonRedCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Common, Characters.CharacterColor.Red);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (CharactersDataSet.Instance.AllCommonBlueCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Common, Characters.CharacterColor.Blue);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (CharactersDataSet.Instance.AllCommonGreenCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Common, Characters.CharacterColor.Green);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Common,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (bonusWon)
        {
            Debug.Log("Bonus Acumulado:" + _bonusColorCoinsSoFar);
            _coinFromToAnimation.SpawnBonusCoins(_commonBonusPosition.position, currentAmountOfCoins, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Same steps as ShowCommonColorBonuses for the Rare colour sets at the rare position.
    /// </summary>
    IEnumerator ShowRareColorBonuses()
    {

        var bonusWon = false;
        int currentAmountOfCoins = GetCurrentlyGrantedCoins();

        if (CharactersDataSet.Instance.AllRareRedCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Rare, Characters.CharacterColor.Red);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (CharactersDataSet.Instance.AllRareBlueCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Rare, Characters.CharacterColor.Blue);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (CharactersDataSet.Instance.AllRareGreenCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Rare, Characters.CharacterColor.Green);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Rare,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (bonusWon)
        {
            _coinFromToAnimation.SpawnBonusCoins(_rareBonusPosition.position, currentAmountOfCoins, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Same steps as ShowCommonColorBonuses for the Epic colour sets at the epic position.
    /// </summary>
    IEnumerator ShowEpicColorBonuses()
    {

        var bonusWon = false;
        int currentAmountOfCoins = GetCurrentlyGrantedCoins();

        if (CharactersDataSet.Instance.AllEpicRedCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Epic, Characters.CharacterColor.Red);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (CharactersDataSet.Instance.AllEpicBlueCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Epic, Characters.CharacterColor.Blue);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (CharactersDataSet.Instance.AllEpicGreenCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Epic, Characters.CharacterColor.Green);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Epic,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();
            bonusWon = true;
        }

        if (bonusWon)
        {
            _coinFromToAnimation.SpawnBonusCoins(_epicBonusPosition.position, currentAmountOfCoins, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Legendary has no colour split: a complete tier earns one type reward, shown with the
    /// one-argument badge overload.
    /// </summary>
    IEnumerator ShowLegendaryColorBonuses()
    {
        
        int currentAmountOfCoins = GetCurrentlyGrantedCoins();

        if (CharactersDataSet.Instance.AllLegendaryCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Legendary);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Legendary,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();

            _coinFromToAnimation.SpawnBonusCoins(_legendaryBonusPosition.position, currentAmountOfCoins, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Same steps as ShowLegendaryColorBonuses for the Master tier.
    /// </summary>
    IEnumerator ShowMasterColorBonuses()
    {
        int currentAmountOfCoins = GetCurrentlyGrantedCoins();

        if (CharactersDataSet.Instance.AllMasterCharactersUnlocked())
        {
            EnableColorBonusVisualization(Characters.CharacterType.Master);

            _bonusColorCoinsSoFar += BackendGameData.Instance.GetIntKey(Characters.CharacterType.Master,
                BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1);
            UpdateBonusCoins();

            _coinFromToAnimation.SpawnBonusCoins(_masterBonusPosition.position, currentAmountOfCoins, GetCurrentlyGrantedCoins(), _characterLoader.CharacterAnimationController, OnTotalCoinsCounterUpdate);
            yield return new WaitForSeconds(.05f);
        }
    }

    /// <summary>
    /// Opens the bonus popup and lights the class bonus for pType on every badge.
    /// </summary>
    void EnableClassBonusVisualization(Characters.CharacterType pType)
    {
        _bonusPopup.SetActive(true);
        for (int i = 0; i < _badges.Length; i++)
        {
            _badges[i].EnableClassBonus(pType);
        }
    }
    /// <summary>
    /// Single-argument overload for the tiers without colour sets.
    /// </summary>
    void EnableColorBonusVisualization(Characters.CharacterType pSingleColorType)
    {
        _bonusPopup.SetActive(true);
        for (int i = 0; i < _badges.Length; i++)
        {
            _badges[i].EnableColorBonus(pSingleColorType);
        }
    }

    void EnableColorBonusVisualization(Characters.CharacterType pType, Characters.CharacterColor pColor)
    {
        _bonusPopup.SetActive(true);
        for (int i = 0; i < _badges.Length; i++)
        {
            _badges[i].EnableColorBonus(pType, pColor);
        }
    }

    /// <summary>
    /// Same steps as EnableClassBonusVisualization.
    /// </summary>
    void EnableClassBonus(Characters.CharacterType pType)
    {
        _bonusPopup.SetActive(true);
        for (int i = 0; i < _badges.Length; i++)
        {
            _badges[i].EnableClassBonus(pType);
        }
    }

    /// <summary>
    /// Hides the popup and resets every badge; runs when the endless view opens and when the
    /// sequence completes.
    /// </summary>
    void ResetBonusVisualizations()
    {
        _bonusPopup.SetActive(false);
        for (int i = 0; i < _badges.Length; i++)
        {
            _badges[i].ResetBonus();
        }
    }

    /// <summary>
    /// Counts the bonus text from its current value to the sum of the three running fields over one
    /// second, or jumps straight there in quick mode. Example: showing 10 with fields of 10, 10 and
    /// 0 counts from 10 to 20.
    /// </summary>
    void UpdateBonusCoins()
    {
        if(!_quickStop)
            _bonusCoinsText.StartCounter(_bonusCoinsText.IntValue, _bonusClassCoinsSoFar + _bonusColorCoinsSoFar +
                                                            _bonusNewRecordCoins, 1f);
        else
            _bonusCoinsText.ForceStop(_bonusClassCoinsSoFar + _bonusColorCoinsSoFar + _bonusNewRecordCoins);
    }

    /// <summary>
    /// The total methods can run more than once per showing, through AwardBonusCoins and
    /// GetTotalCoinsEarned, so each name is added only once.
    /// </summary>
    void AddToBonusesUnique(string pBonusName)
    {
        if(!_bonusesObtained.Contains(pBonusName))
            _bonusesObtained.Add(pBonusName);
    }

    /// <summary>
    /// A tap during the score, distance or coin phase stops all coroutines on this component and
    /// force-stops the active counter. In every phase it sets _quickStop so later steps jump to
    /// their end values. In the bonus phase the reveal keeps running, only faster.
    /// </summary>
    public void OnScreenTapped()
    {
        if (_currentPhase == ScreenPhase.EndlessScore)
        {
            StopAllCoroutines();
            
            _endlessScoreText.ForceStop();            
        }
        else if (_currentPhase == ScreenPhase.EndlessDistance)
        {
            StopAllCoroutines();

            _endlessDistanceText.ForceStop();
        }
        else if (_currentPhase == ScreenPhase.EndlessCoins)
        {
            StopAllCoroutines();
        }

        if(!_quickStop)
            _quickStop = true;
    }

    #endregion
}
