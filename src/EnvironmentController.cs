/*
 * Tracks a run's distance to drive an endless-mode cycle of four environments and to tell tiles
 * which environment to show. ReportProgress receives cumulative distance and adds only the change
 * since the last report. When that total passes the change threshold, it asks for a boss sequence.
 * OnBossBattleCompleted advances the state and opens a transition window, during which more
 * distance fills a 0..1 transition value. When that value reaches 1 and no boss battle runs, the
 * TransitionPlane fades in, its callback swaps the floor, and the plane fades out. GetCurrentState
 * reads this shared state and mixes the old and new environments while a transition is open.
 */
using UnityEngine;

public class EnvironmentController : MonoBehaviour
{

    [SerializeField]
    protected EnvironmentFloor _enviromentFloor = null;

    [SerializeField]
    private TransitionPlane _transitionPlane = null;

    /// <summary>
    /// Index 0..3 in EnvironmentState order; _lastState keeps the previous index so transitions can
    /// blend old and new.
    /// </summary>
    private int _currentState = 0;
    private int _lastState = 0;

    private const int NUMBER_OF_STATES = 4;

    /// <summary>
    /// Not const because ReadInitialValues may replace it with a backend value, or with 5 when
    /// boss-level testing is on.
    /// </summary>
    private int METERS_TO_CHANGE_STATE = 200;
    /// <summary>
    /// Distance over which the transition value climbs from 0 to 1; for example, 7 meters after a
    /// boss gives 0.7.
    /// </summary>
    private const float TRANSITION_BASE_METTERS = 10f;

    private bool _onTransition = false;
    private float _transitionState = 0;


    /// <summary>
    /// Distance gathered since the last reset, built from differences between reports;
    /// _lastReportedProgress is the last cumulative value received.
    /// </summary>
    private int _currentProgress = 0;
    private int _lastReportedProgress = 0;


    public enum EnvironmentState
    {
        Grass,
        Desert,
        Snow,
        Lava
    }

    public bool OnTransition
    {
        get { return _onTransition; }
    }

    private static EnvironmentController _instance;

    private bool _useBackendInfo;

    /// <summary>
    /// Looks up the scene's controller on first access, and again after OnDestroy clears it; a
    /// controller must exist in the scene.
    /// </summary>
    public static EnvironmentController Instance
    {
        get
        {
            if (_instance == null)
            {
                Initialize();
            }
            return _instance;
        }
    }

    public int CurrentState
    {
        get { return _currentState; }
    }

    /// <summary>
    /// Re-reads the threshold each time it is called, so repeated calls reapply backend and testing
    /// values.
    /// </summary>
    public static void Initialize()
    {
        _instance = FindObjectOfType<EnvironmentController>();
        _instance.ReadInitialValues();
    }

    /// <summary>
    /// The backend value is used only outside the editor, so editor runs keep the serialized 200.
    /// Boss-level testing is applied last and wins over both.
    /// </summary>
    public void ReadInitialValues()
    {
        if (!Application.isEditor)
            _useBackendInfo = true;

        _enviromentFloor.gameObject.SetActive(true);

        if (BackendGameData.Instance != null && _useBackendInfo)
        {
            METERS_TO_CHANGE_STATE = BackendGameData.Instance.GetIntKey(BackendGameData.Variables.DISTANCE_TO_CHANGE_ENVIRONMENT, METERS_TO_CHANGE_STATE);
        }

        if (BossController.TestingBossLevels())
        {
            METERS_TO_CHANGE_STATE = 5;
        }
    }

    /// <summary>
    /// Clearing both counters makes the next report's delta equal to its full cumulative value.
    /// </summary>
    public void ResetProgress()
    {
        _currentProgress = 0;
        _lastReportedProgress = 0;
    }

    private float GetMettersToTransition()
    {
        return TRANSITION_BASE_METTERS;
    }

    private int GetMettersToChangeState()
    {
        return METERS_TO_CHANGE_STATE;
    }

    /// <summary>
    /// pProgress is cumulative, and only its difference from the previous report is added; for
    /// example, reports of 100 then 130 add 30.
    /// </summary>
    public void ReportProgress(int pProgress)
    {
        if (_onTransition)
        {
            if (_onTransition)
            {
                _currentProgress += pProgress - _lastReportedProgress;
                _transitionState = _currentProgress / GetMettersToTransition();

                // The value may exceed 1 while a boss battle runs; the fade waits until the battle
                // ends. The flag is cleared before the fade starts, so GetCurrentState returns the
                // new state from then on.
                if (_transitionState >= 1 && this.IsTransitionAllowed())
                {
                    _transitionState = 0f;
                    _currentProgress = 0;
                    _onTransition = false;
                    _transitionPlane.PrepareForTransition(OnReadyForTransition, _currentState);
                }
            }
        }
        else
        {

            _currentProgress += pProgress - _lastReportedProgress;

            // The test is strictly greater: with a threshold of 200, progress of 200 does not
            // trigger and 201 does. The progress is not reset here, so the request repeats on each
            // report until BossBattleInProgress turns true.
            if (_currentProgress > GetMettersToChangeState() && !GameManager.Instance.BossBattleInProgress)
            {
                GameManager.Instance.TriggerBossSequence();
            }
        }

        // Set in both branches so the next delta is measured from this report.
        _lastReportedProgress = pProgress;

    }

    /// <summary>
    /// Moves to the next state and wraps, so 3 (Lava) becomes 0 (Grass); the old index is kept for
    /// blending.
    /// </summary>
    public void OnBossBattleCompleted()
    {
        _onTransition = true;
        _currentProgress = 0;
        _transitionState = 0;
        _lastState = _currentState;
        _currentState = (_currentState + 1);
        _currentState = _currentState % NUMBER_OF_STATES;
    }

    /// <summary>
    /// Clears only the gathered distance; _lastReportedProgress stays, so the next delta is still
    /// measured from the last report.
    /// </summary>
    public void ResetProgressForInitialBoost()
    {
        _currentProgress = 0;
    }

    /// <summary>
    /// Passed as the callback of PrepareForTransition and runs once the plane is opaque. It swaps
    /// floors behind the plane, then starts the fade-out.
    /// </summary>
    protected void OnReadyForTransition()
    {
        _enviromentFloor.UpdateToEnviroment(_currentState);
        _transitionPlane.MakeItTransparent();
    }

    protected bool IsTransitionAllowed()
    {
        return _onTransition && !GameManager.Instance.BossBattleInProgress;
    }

    /// <summary>
    /// Other game modes get a fixed environment per mode. The discrete path switches at the halfway
    /// point, so 0.6 gives the new state. The random path picks the new state with probability
    /// equal to the transition value, so at 0.3 about 30% of calls return it.
    /// </summary>
    public EnvironmentState GetCurrentState(bool pDiscrete = false)
    {

        if (GameManager.currentGameMode == Rays.GameMode.Endless)
        {
            if (_onTransition)
            {
                if (pDiscrete)
                {
                    if (_transitionState > 0.5f)
                    {
                        return FromIntToEnvironmentState(_currentState);
                    }
                    else
                    {
                        return FromIntToEnvironmentState(_lastState);
                    }
                }
                else
                {
                    float newRandom = UnityEngine.Random.Range(0f, 1f);

                    if (newRandom < _transitionState)
                    {
                        return FromIntToEnvironmentState(_currentState);
                    }
                    else
                    {
                        return FromIntToEnvironmentState(_lastState);
                    }
                }
            }
            else
            {
                switch (_currentState)
                {
                    case 0:
                        return EnvironmentState.Grass;
                    case 1:
                        return EnvironmentState.Desert;
                    case 3:
                        return EnvironmentState.Lava;
                    case 2:
                        return EnvironmentState.Snow;
                    default:
                        return EnvironmentState.Grass;
                }
            }
        }
        else
        {
            return FromGameModeToEnvironmentState(GameManager.currentGameMode);
        }

    }

    /// <summary>
    /// Modes not listed fall back to Grass.
    /// </summary>
    public EnvironmentState FromGameModeToEnvironmentState(Rays.GameMode pMode)
    {
        switch (pMode)
        {
            case Rays.GameMode.Endless:
                return EnvironmentState.Grass;
            case Rays.GameMode.MissionStarter:
                return EnvironmentState.Grass;
            case Rays.GameMode.MissionEasy:
                return EnvironmentState.Desert;
            case Rays.GameMode.MissionMedium:
                return EnvironmentState.Snow;
            case Rays.GameMode.MissionHard:
                return EnvironmentState.Lava;
        }

        return EnvironmentState.Grass;
    }

    /// <summary>
    /// Values outside 0..3 fall back to Grass.
    /// </summary>
    public EnvironmentState FromIntToEnvironmentState(int pMode)
    {
        switch (pMode)
        {
            case 0:
                return EnvironmentState.Grass;
            case 1:
                return EnvironmentState.Desert;
            case 3:
                return EnvironmentState.Lava;
            case 2:
                return EnvironmentState.Snow;
        }

        return EnvironmentState.Grass;
    }

    /// <summary>
    /// Setting current and last to the same value means a later blend starts from this state. The
    /// transition plane is hidden, and outside endless mode every floor is disabled.
    /// </summary>
    public void SetInitialState(EnvironmentState pState)
    {
        _transitionPlane.ResetItem();

        _currentState = (int)pState;
        _lastState = (int)pState;

        _currentProgress = 0;
        _lastReportedProgress = 0;

        if (GameManager.currentGameMode == Rays.GameMode.Endless)
        {
            _enviromentFloor.UpdateToEnviroment(_currentState);
        }
        else
        {
            _enviromentFloor.DisableAllFloors();
        }
    }

    public void OffsetToInitalState(int pHeadStart)
    {
        // Integer division comes before the modulo; for example, 650 / 200 = 3, and 3 % 4 = 3
        // gives Lava.
        int currentState = pHeadStart / METERS_TO_CHANGE_STATE % NUMBER_OF_STATES;

        // Indices already match the EnvironmentState order, so 3 maps to Lava and 2 to Snow.
        SetInitialState(FromIntToEnvironmentState(currentState));
    }

    public void DisableAllFloors()
    {
        _enviromentFloor.DisableAllFloors();
    }

    public void SetInitialState(Characters.CharacterType pType)
    {
        SetInitialState(GetCharacterInitialState(pType));
    }

    /// <summary>
    /// Several character types share Grass or Lava; types not listed start on Grass.
    /// </summary>
    private EnvironmentState GetCharacterInitialState(Characters.CharacterType pType)
    {
        switch (pType)
        {
            case Characters.CharacterType.Common:
                return EnvironmentState.Grass;
            case Characters.CharacterType.Base:
                return EnvironmentState.Grass;
            case Characters.CharacterType.Rare:
                return EnvironmentState.Snow;
            case Characters.CharacterType.Epic:
                return EnvironmentState.Lava;
            case Characters.CharacterType.Legendary:
                return EnvironmentState.Lava;
            case Characters.CharacterType.Master:
                return EnvironmentState.Lava;
            default:
                return EnvironmentState.Grass;
        }
    }

    /// <summary>
    /// Clears the static reference so the next Instance access searches the current scene.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;
    }



}
