/*
 * Base for menu screens that animate a content panel in and out. EnterScreen and ExitScreen only
 * set flags, the pivot and the timer; Update then drives the motion each frame. Entering scales
 * the panel from zero height to full along the menu controller's enter curve. Exiting fades the
 * panel's CanvasGroup to zero and then deactivates the panel. Completion is reported through the
 * overridable OnEnterCompleted, which also fires the optional callback, and OnExitCompleted.
 * Initialize runs once, so each entry point calls it before touching the transform or canvas
 * group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CubitosScreen : MonoBehaviour 
{
	[SerializeField] GameObject _contentPanel;
	[SerializeField] Button _backButton;
	Action _onEnterCompletedCallback;
	public Action OnEnterCompletedCallback	{ set{ _onEnterCompletedCallback = value;} }

	RectTransform _rectTransform;
	bool _animating,_exiting,_entering;
	protected bool _active;
	/// <summary>
	/// Zero Y scale; with the pivot at the top centre, the panel grows downward from its top edge
	/// while entering.
	/// </summary>
	Vector3 _exitScale = new Vector3(1,0,1);

	/// <summary>
	/// Alpha units per second: starting from 1, the fade reaches 0 after 1 / 5 = 0.2 s.
	/// </summary>
	const float EXIT_SPEED = 5;
	const float ENTER_TIME = .5f;
	const float EXIT_TIME = .5f;
	float _currentTime;

	bool _iniatialize;
    CanvasGroup _canvasGroup;

	protected bool _enterCompleted;
	public bool EnterCompleted
	{
		get{ return _enterCompleted;}
	}

	public GameObject ContentPanel { get { return _contentPanel; } }

	public Button BackButton { get { return _backButton; } }

	void Awake () 
	{
		Initialize();
	}

	public void Initialize()
	{
		if(!_iniatialize)
		{
			_iniatialize = true;
			_rectTransform = _contentPanel.GetComponent<RectTransform>();
			// Adds one CanvasGroup, hidden at first, so the panel stays invisible until a screen
			// enters.
			_canvasGroup = _contentPanel.AddComponent<CanvasGroup>();
			_canvasGroup.alpha = 0;
		}
	}

	public virtual void EnterScreen(bool pAnimated = true)
	{
		_enterCompleted = false;
		_active = true;

		Initialize();

		_contentPanel.SetActive(true);
		if(pAnimated)
		{
			_currentTime = 0;
			_canvasGroup.alpha = 1;
			_rectTransform.pivot = new Vector2(.5f,1);
			_rectTransform.localScale = _exitScale;
			_animating = true;
			_entering = true;
			_exiting = false;
		}
		else
		{
			_animating = false;
			_entering = false;
			_exiting = false;
			_canvasGroup.alpha = 1;
			_rectTransform.localScale = Vector3.one;
			// Without animation, completion is reported at once, before EnterScreen returns.
			OnEnterCompleted();
		}
		
	}

	public virtual void ExitScreen()
	{
		_active = false;
		Initialize();
		_rectTransform.pivot = new Vector2(.5f,1);
		_canvasGroup.alpha = 1;

		_currentTime = 0;
		_animating = true;
		
		_entering = false;
		_exiting = true;
	}

	public virtual void OnExitCompleted()
	{
	}

	public virtual void OnEnterCompleted()
	{
		_enterCompleted = true;
		if(_onEnterCompletedCallback != null)
		{
			_onEnterCompletedCallback();
		}
	}

	public virtual void Update()
	{
		if(_animating)
		{
			if(_entering)
			{
				_currentTime += Time.deltaTime;
				// The curve input is elapsed time over ENTER_TIME; for example, 0.25 s elapsed
				// gives 0.25 / 0.5 = 0.5.
				_rectTransform.localScale = Vector3.Lerp(_exitScale, Vector3.one, MenusController.Instance.EnterCurve.Evaluate(_currentTime / ENTER_TIME));
				if(_currentTime >= 1)
				{
					_entering = false;
					_animating = false;
					OnEnterCompleted();
				}
			}

			if(_exiting)
			{
				_canvasGroup.alpha = Mathf.MoveTowards(_canvasGroup.alpha, 0, EXIT_SPEED * Time.deltaTime);
				// MoveTowards lands exactly on 0, so this equality check does end the fade.
				if(_canvasGroup.alpha == 0)
				{
                    _exiting = false;
					_animating = false;
					_contentPanel.SetActive(false);
					OnExitCompleted();
				}
			}
		}
	}
}
