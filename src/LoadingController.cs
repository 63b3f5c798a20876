/*
 * Persistent singleton loading overlay that scales its container in, loads a scene asynchronously
 * behind it, then fades it out. Show and Hide store a completion callback and start EnterScreen or
 * ExitScreen, unless the overlay is already in or entering (or out or exiting). In that case the
 * callback runs at once, unless the matching animation is still running and will call it when it
 * ends. Update drives both animations: entering lerps the scale from flat to full along the menus
 * controller's EnterCurve, and exiting moves the CanvasGroup alpha to zero and deactivates the
 * container. LoadScene allows one load at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingController : MonoBehaviour {

	[SerializeField]
	private GameObject _container;
	[SerializeField]
	private Text _messageText;
	[SerializeField]
	private GameObject _regularLayout;
	[SerializeField]
	private GameObject _challengesLayout;
	[SerializeField]
	private ChallengesScreen _challengesScreen;

	/// <summary>
	/// This flat scale is the start of the enter animation. With the top-left pivot set in
	/// EnterScreen, the panel grows downward from its top edge.
	/// </summary>
	private Vector3 _exitScale = new Vector3(1, 0, 1);
	private bool _animating, _exiting, _entering;

	/// <summary>
	/// _isIn and _isOut become true only when an animation ends with a completion callback pending.
	/// EnterScreen clears _isOut, and ExitScreen clears _isIn.
	/// </summary>
	private bool _isOut = true, _isIn;

	private const float EXIT_SPEED = 5;
	private const float ENTER_TIME = 0.5f, EXIT_TIME = 0.5f;

	float _currentTime;

    private bool _iniatialize;

	private CanvasGroup _canvasGroup;
	[SerializeField]
	private RectTransform _rectTransform;

	private static LoadingController _instance;

	System.Action _showCompleted, _exitCompleted;

	public static LoadingController Instance { get { return _instance; } }

	bool _loadingInProgress;

	// Use this for initialization
	void Awake () {

		// A later instance destroys itself and returns before it can touch the container, the text
		// or the persistence setup.
		if(_instance == null)
			_instance = this;
		else
		{
			DestroyImmediate(this.gameObject);
			return;
		}

		_container.SetActive(false);

		DontDestroyOnLoad(this.gameObject);

		_messageText.text = LocalizationManager.Instance.GetTranslation("LOADING");
	}

	public void ShowLoadingScreen(string pMessage = "", bool pShowChallenges = false) {

		ShowLoadingScreen(null, pMessage, pShowChallenges);
	}

	public void ChangeText(string pMessage)
	{
		_messageText.text = pMessage;
	}

	public void ShowLoadingScreen(System.Action pShowCompleted, string pMessage = "", bool pShowChallenges = false) {

		if(pMessage != string.Empty)
			Debug.Log(pMessage);

		_messageText.text = pMessage;

		// This replaces any pending show callback, so only the latest caller is notified when an
		// enter already in progress ends.
		_showCompleted = pShowCompleted;

		if(!IsIn())
		{

			EnterScreen();

		}
		else
		{
			if(!_entering && pShowCompleted != null)
				pShowCompleted();
		}

		if(!pShowChallenges)
			SetRegularLayout();
		else
			SetChallengesLayout();
	}

	void SetChallengesLayout()
	{
		_challengesLayout.SetActive(true);
		_challengesScreen.InitializeScreen();
		_regularLayout.SetActive(false);
	}

	void SetRegularLayout()
	{
		_regularLayout.SetActive(true);
		_challengesLayout.SetActive(false);
	}

	public virtual void EnterScreen()
	{
		_isOut = false;

		// Initialize adds the CanvasGroup that both animations use, so the first enter or exit
		// must pass through it before _canvasGroup is read.
		Initialize();

		_currentTime = 0;
		_canvasGroup.alpha = 1;
		_rectTransform.pivot = new Vector2(0,1);
		_container.SetActive(true);
		_rectTransform.localScale = _exitScale;
		_animating = _entering = true;
		_exiting = false;
	}

	public virtual void ExitScreen()
	{
		_isIn = false;

		Initialize();

		_canvasGroup.alpha = 1;
		_currentTime = 0;
		_animating = true;
		_entering = false;
		_exiting = true;
	}

	bool IsIn()
	{
		return _entering || _isIn;
	}

	bool IsOut()
	{
		return _exiting || _isOut;
	}

	public void HideLoadingScreen() {

		HideLoadingScreen(null);
	}

	public void HideLoadingScreen(System.Action pHideCompleted) {

		_exitCompleted = pHideCompleted;

		if(!IsOut())
		{
			ExitScreen();
		}
		else
		{
			if(!_exiting && pHideCompleted != null)
				pHideCompleted();
		}
			
	}

	public void LoadScene(string pScene, System.Action onSceneLoaded = null, bool pShowChallenges = false)
	{
		// Calls made while a load runs are dropped, along with their callback.
		if(!_loadingInProgress)
			StartCoroutine(LoadSceneRoutine(pScene, onSceneLoaded, pShowChallenges));
	}

	IEnumerator LoadSceneRoutine(string pScene, System.Action onSceneLoaded = null, bool pShowChallenges = false)
	{
		
		_loadingInProgress = true;

		ShowLoadingScreen(string.Empty, pShowChallenges);

		// Waits for the enter animation to end so the scene switch happens behind a fully shown
		// overlay.
		while(_animating)
			yield return new WaitForEndOfFrame();

		var operation = SceneManager.LoadSceneAsync(pScene);

		while(!operation.isDone)
			yield return new WaitForEndOfFrame();

		// Runs after the new scene has finished loading and before the fade-out starts.
		if(onSceneLoaded != null)
			onSceneLoaded();

		HideLoadingScreen();

		_loadingInProgress = false;
	}

	// Update is called once per frame
	public virtual void Update () {

		if(_animating)
		{
			if(_entering)
			{
				_currentTime += Time.deltaTime;
				// The curve input reaches 1 at ENTER_TIME (0.5 s), but the enter ends only when
				// _currentTime reaches 1, so for the last half second the curve is read past 1.
				// Vector3.Lerp clamps its factor, so any curve value of 1 or more keeps full
				// scale.
				_rectTransform.localScale = Vector3.Lerp(_exitScale, Vector3.one, MenusController.Instance.EnterCurve.Evaluate(_currentTime / ENTER_TIME));
				if(_currentTime >= 1)
				{
					_entering = false;
					_animating = false;
					if(_showCompleted != null)
					{
						_isIn = true;
						_showCompleted();
						_showCompleted = null;
					}
				}
			}

			if(_exiting)
			{
				// Alpha drops by EXIT_SPEED per second, so from 1 it takes 0.2 s. MoveTowards
				// lands exactly on 0, which the equality check below needs.
				_canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, 0, EXIT_SPEED * Time.deltaTime);
				if(_canvasGroup.alpha == 0)
				{
					_exiting = false;
					_animating = false;
					_container.SetActive(false);
					if(_exitCompleted != null)
					{
						_isOut = true;
						_exitCompleted();
						_exitCompleted = null;
					}
				}
			}
		}

	}

	public void Initialize()
	{
		if(!_iniatialize)
		{
			// The flag keeps this to a single added CanvasGroup. Its alpha starts at 0 until
			// EnterScreen or ExitScreen sets it to 1.
			_iniatialize = true;
			
            _rectTransform = _container.GetComponent<RectTransform>();
            _canvasGroup = _container.AddComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
        }
	}
}
