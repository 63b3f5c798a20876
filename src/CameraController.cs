/*
 * Camera singleton that plays shake and speed-mode animations through Animator parameters. It also
 * zooms the field of view in coroutines and moves the camera smoothly along two curves. A
 * duplicate instance is destroyed immediately in Awake. Relocate either jumps straight to a
 * position or stores a start, target and callback. Update then advances that move each frame and
 * runs the callback once when it ends.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public enum ShakeType
	{
		ShakeSmall,
		ShakeMedium,
		ShakeBig
	}

	private const string SMALL_SHAKE_TRIGGER = "ShakeSmall";

	private const string MEDIUM_SHAKE_TRIGGER = "ShakeMedium";

	private const string BIG_SHAKE_TRIGGER = "ShakeBig";

	private const string ON_BOOST_MODE_BOOL = "OnSpeedMode";

	private const string SHAKING_MODE_BOOL = "Shaking";

	private static CameraController _instance;

	private const float SPEED_CAMERA_OFFSET = 5f;

	private const float CAMERA_ZOOM_SPEED = 30f;

	[SerializeField]
	private Transform _screenCenter;

	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private Animator _cameraAnimator;

	private float _currentTime;

	private Vector3 _targetPosition;

	private Vector3 _initialPosition;

	private bool _animating;

	private Action _onTransitionFinished;

	private const float MOVEMENT_TIME = 2f;

	[SerializeField]
	private AnimationCurve _yCurve;

	[SerializeField]
	private AnimationCurve _zCurve;

	[SerializeField]
	private DepthTextureMode _renderMode;

	public static CameraController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType<CameraController>();
			}
			return _instance;
		}
	}

	public Vector3 ScreenCenter => _screenCenter.transform.position;

	public Camera MainCamera => _camera;

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			// DestroyImmediate removes the duplicate in the same frame, so only the first instance
			// stays registered.
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
		_camera.depthTextureMode = _renderMode;
	}

	public void EnterSpeedMode()
	{
		_cameraAnimator.SetBool("OnSpeedMode", value: true);
		// The target is computed from the current field of view, so calling this twice before
		// ExitSpeedMode widens the view by 10 rather than 5.
		StartCoroutine(CameraZoom(_camera.fieldOfView + SPEED_CAMERA_OFFSET));
	}

	public void ExitSpeedMode()
	{
		_cameraAnimator.SetBool("OnSpeedMode", value: false);
		StartCoroutine(CameraZoom(_camera.fieldOfView - SPEED_CAMERA_OFFSET));
	}

	public void EnterShakeMode()
	{
		_cameraAnimator.SetBool("Shaking", value: true);
	}

	public void ExitShakeMode()
	{
		_cameraAnimator.SetBool("Shaking", value: false);
	}

	private System.Collections.IEnumerator CameraZoom(float pZoom)
	{
		while (_camera.fieldOfView != pZoom)
		{
			// MoveTowards never overshoots and lands exactly on the target, so the equality test
			// ends the loop. At 30 degrees per second a 5-degree change takes about 1/6 s.
			_camera.fieldOfView = Mathf.MoveTowards(_camera.fieldOfView, pZoom, Time.deltaTime * CAMERA_ZOOM_SPEED);
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}

	public void Shake(ShakeType pType)
	{
		// Trigger names equal the enum member names, so ShakeType.ShakeBig fires "ShakeBig".
		// Renaming a member breaks the match.
		_cameraAnimator.SetTrigger(pType.ToString());
	}

	public void Relocate(Vector3 pPosition, bool pAnimated = false, Action pCallback = null)
	{
		if (pAnimated)
		{
			_onTransitionFinished = pCallback;
			_initialPosition = base.transform.position;
			// The animated target sits 6 units above the requested position, while the instant
			// jump uses the position unchanged.
			_targetPosition = pPosition + Vector3.up * 6f;
			_animating = true;
			_currentTime = 0f;
		}
		else
		{
			base.transform.position = pPosition;
		}
	}

	public void Update()
	{
		if (!_animating)
		{
			return;
		}
		_currentTime += Time.deltaTime;
		// Both curves are sampled at elapsed seconds. Horizontal and depth movement follow
		// _zCurve, and height is then overwritten from _yCurve, so the two axes can ease
		// differently.
		Vector3 position = Vector3.Lerp(_initialPosition, _targetPosition, _zCurve.Evaluate(_currentTime));
		position.y = Mathf.Lerp(_initialPosition.y, _targetPosition.y, _yCurve.Evaluate(_currentTime));
		base.transform.position = position;
		// The move ends once one second has elapsed. The callback is read at that moment, so a
		// later Relocate call replaces it.
		if (_currentTime >= 1f)
		{
			_animating = false;
			if (_onTransitionFinished != null)
			{
				_onTransitionFinished();
			}
		}
	}
}
