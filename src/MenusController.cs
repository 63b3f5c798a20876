/*
 * Keeps the menu state machine alive as a persistent singleton. The first instance registers every
 * menu state, starts in LoadingBackEndMenuState and survives scene loads, while any later copy
 * makes the surviving instance reload all states against the current screens and then destroys
 * itself. ChangeToMenus loads the Menus scene and, once it has loaded, force-enters the state
 * named in GOTO_SCREEN. Notification redirects are checked after the first completed menu entry
 * and on every resume, sending the player to challenges or to a given workbench.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.SimpleAndroidNotifications;
using Rays;
using Characters;
using Characters.CharactersMVP;

public class MenusController : PCFsm {

    #region ATTRIBUTES

    [SerializeField]
    private AnimationCurve _enterCurve;
    [SerializeField]
    private AnimationCurve _exitCurve;

    private static MenusController _instance;

    /// <summary>
    /// Static target state for OnMenusSceneLoaded; ChangeToMenus and the workbench redirect
    /// overwrite it.
    /// </summary>
    public static string GOTO_SCREEN = MainMenuState.STATE_NAME;
    /// <summary>
    /// Stays true until the first DoRedirectCheck, so only one menu entry triggers a redirect check
    /// that way.
    /// </summary>
    public static bool FirstTimeEntering = true;
    public static int FRONT_INDEX = 10;

    #endregion ATTRIBUTES

    #region PROPERTIES

    public AnimationCurve EnterCurve
    {
        get
        {
            return _enterCurve;
        }
    }

    public AnimationCurve ExitCurve
    {
        get
        {
            return _exitCurve;
        }
    }

    public static MenusController Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion EXTENDED_PROPERTIES

    #region CONSTRUCTORS

    /// <summary>
    /// A duplicate makes the surviving instance reload every state, so each one binds to the screen
    /// objects now in the scene. It is then destroyed immediately and returns before it can build
    /// its own machine.
    /// </summary>
    public void Awake()
    {
        Application.targetFrameRate = 60;
        if(_instance == null)
        {
            _instance = this;
        }
        else
        {
            _instance.RestartMachine();
            _firstUpdate = false;
            DestroyImmediate(gameObject);
            return;
        }
        InitializeMachine();
        DontDestroyOnLoad(gameObject);
    }

    public void Start()
    {
    }

    //At the end of the first MenuState enter, check for notif redirect.
    public void DoRedirectCheck()
    {
        if (FirstTimeEntering)
        {
            FirstTimeEntering = false;
            CheckNotificationRedirect();
        }
    }

    #endregion CONSTRUCTORS

    #region METHODS

    /// <summary>
    /// Each state runs LoadState from its constructor, so all their screens have to be findable in
    /// the scene when this runs.
    /// </summary>
    public override void InitializeMachine()
    {
		_paused = false;
		AddState(new MainMenuState(this));
		AddState(new OptionsMenuState(this));
		AddState(new WorkShopMenuState(this));
        AddState(new StoreMenuState(this));
        AddState(new CharacterMenuState(this));
		AddState(new LoadingBackEndMenuState(this));
		AddState(new SquadSelectionState(this));
        AddState(new MissionsMenuState(this));
        AddState(new HeroSelectionState(this));
        
        SetInitialState("LoadingBackEndMenuState");
    }

    /// <summary>
    /// The cast works because InitializeMachine adds only MenuState subclasses.
    /// </summary>
    public void RestartMachine()
    {
        foreach(PCState state in _states.Values)
        {
            ((MenuState)state).LoadState();
        }
    }

	/// <summary>
	/// Resets the audio pitch state, loads the Menus scene without the challenges display, and
	/// records which state to enter once loading ends.
	/// </summary>
	public void ChangeToMenus(string pGoToScreen)
	{
        AudioManager.Instance.SetAudioPitchState(false);
		LoadingController.Instance.LoadScene("Menus", OnMenusSceneLoaded, pShowChallenges: false);
		GOTO_SCREEN = pGoToScreen;
	}

	public void OnMenusSceneLoaded()
	{
		// Sets the machine's ForceEnter flag before the change to the recorded state.
		ForceEnter = true;
		ChangeState(GOTO_SCREEN);

	
	}

	
	/// <summary>
	/// Runs on every resume (pause false), unlike DoRedirectCheck, which acts only once.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			Debug.Log("Going back on focus!");
			CheckNotificationRedirect();
		}
	}
	

	private void CheckNotificationRedirect()
	{
        if(NotificationManager.GetNotificationCallback() != null)
        {
            // Id -2 opens the challenges screen; any other id is taken as a workbench index for
            // WorkShopMenuState to open.
            if(NotificationManager.GetNotificationCallback().Id == -2)
            {
                ChallengeManager.Instance.ShowChallengesScreen();
            }
            else
            {
                Debug.Log("comingFromCallback = true");
                WorkShopMenuState.InitialWorkbench = NotificationManager.GetNotificationCallback().Id;
                Debug.Log("ID:" + WorkShopMenuState.InitialWorkbench);
                Debug.Log("WorkShopMenuState.InitialWorkbench:" + WorkShopMenuState.InitialWorkbench);
                // Outside the workshop, all states are reloaded and the machine switches there;
                // already inside it, the current state's ReloadEnter is called.
                if(_instance.CurrentState.GetStateName() != "WorkShopMenuState")
                {
                    // Coming from another state.
					_instance.RestartMachine();
					GOTO_SCREEN = "WorkShopMenuState";
                    _firstUpdate = false;
					_instance.ChangeState(GOTO_SCREEN);
                }
                else
                {
                    // Coming from inside Workshop.
                    ((MenuState)_currentState).ReloadEnter();
                }
            }
        }
	}

    #endregion METHODS

}
