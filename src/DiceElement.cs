/*
 * Drives a physics die. A throw launches it upward and then spins it on all axes at random. Update
 * waits until its angular velocity has stayed exactly zero for a set time, then DetermineFaceUp
 * reports through LandedCallback which local axis points closest to world up. Separately, face
 * textures and a shader blend value are set on the shared materials, and SetSide either snaps the
 * blend or fades it in over time in Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DiceElement : MonoBehaviour {
	public enum SwipeSpeed {SlowSwipe, MediumSwipe, FastSwipe};
    private const float MEDIUM_SWIPE_SPEED = 10f;
    private const float FAST_SWIPE_SPEED = 25f;
    public Image _imageStartSwipe;

    public float maxSwipeTimeDuration;
    public float minSwipeDistance;

    private float _startTime;
    private float _endTime;

    private Vector3 _startPos;
    private Vector3 _endPos;

    private float _swipeDistance;
    private float _swipeTime;

    private bool _savedInitialPos;

	private Vector3 _initialPosition;
	private Quaternion _initialRotation;

	private bool _checkingLanding;
	[SerializeField] private float TIME_NEEDED_TO_CONSIDER_LANDED = .5f;

	[SerializeField] private Rigidbody _rigidbody;

	[SerializeField] private float THROW_UPWARDS_SPEED = 20;
	[SerializeField] private float THROW_ANGULAR_RANGE = 200f;

	private float _timeStopped;

	[SerializeField] private GameObject _diceBorder;
	[SerializeField] private GameObject[] _diceSides;

	public enum DiceSide {Up, Down, Left, Right, Front, Back};
	public Action<DiceSide> LandedCallback;

	private bool _startLerping;
	private float _lerpingTime;
	private float _lerpValue;

	private float _timeToTransition;

	private bool _reduceAngularSpeed;

	public Rigidbody Rigidbody {
		get {
			return _rigidbody;
		}
	}

	public void ReduceAngularSpeed(Action pCallback = null) {
		_rigidbody.angularDrag = 1;
	}

	public void AddTorqueForce(float pForce = 1000f) {
		_reduceAngularSpeed = false;

		_rigidbody.angularDrag = 0;
		_rigidbody.angularVelocity = new Vector3 (0, pForce, 0);
	}

	public void ResetPosition() {
		if (!_savedInitialPos) {
			// The first call records the current pose, and every later call returns to it; only
			// linear velocity is cleared.
			_savedInitialPos = true;
			_initialPosition = transform.position;
			_initialRotation = transform.rotation;
		}

		transform.position = _initialPosition;
		transform.rotation = _initialRotation;
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularDrag = 1;
		_checkingLanding = false;
	}

	public void ThrowDiceLogic() {
		// A throw is refused while a previous one is still waiting to land.
		if (!_checkingLanding) {
			StartCoroutine (ThrowCoroutine ());
		}
	}

	public bool CanRollDice() {
		return !_checkingLanding;
	}

	private IEnumerator ThrowCoroutine() {
		_reduceAngularSpeed = false;
		_rigidbody.velocity = new Vector3 (0, THROW_UPWARDS_SPEED, 0);
		_rigidbody.angularDrag = 0f;
		yield return new WaitForSeconds (0.1f);

		_rigidbody.angularVelocity = 
			new Vector3(GetRotationForce(THROW_ANGULAR_RANGE), GetRotationForce(THROW_ANGULAR_RANGE), GetRotationForce(THROW_ANGULAR_RANGE));

		_checkingLanding = true;

		yield return new WaitForSeconds (TIME_NEEDED_TO_CONSIDER_LANDED);

		// Drag is added only after the landing window, so the spin runs undamped at first and then
		// decays until the die stops.
		_rigidbody.angularDrag = 0.9f;
		_timeStopped = 0;
	}

	/// <summary>
	/// Compares the six local axis directions with world up and keeps the one with the smallest
	/// angle; ties keep the side checked first, since the comparison is strict. LandedCallback must
	/// be assigned, as it is invoked without a null check.
	/// </summary>
	private void DetermineFaceUp() {
		Vector3 newVector = Vector3.zero;
		Vector3 finalDirection = Vector3.zero;
		float minDistance = float.MaxValue;
		float distance = 0;

		DiceSide currentDiceCara = DiceSide.Up;

		newVector = transform.up;
		distance = Vector3.Angle (newVector, Vector3.up);
		if (distance < minDistance) {
			currentDiceCara = DiceSide.Up;
			finalDirection = newVector;
			minDistance = distance;
		}

		newVector = -transform.up;
		distance = Vector3.Angle (newVector, Vector3.up);
		if (distance < minDistance) {
			currentDiceCara = DiceSide.Down;
			finalDirection = newVector;
			minDistance = distance;
		}

		newVector = transform.right;
		distance = Vector3.Angle (newVector, Vector3.up);
		if (distance < minDistance) {
			currentDiceCara = DiceSide.Right;
			finalDirection = newVector;
			minDistance = distance;
		}

		newVector = -transform.right;
		distance = Vector3.Angle (newVector, Vector3.up);
		if (distance < minDistance) {
			currentDiceCara = DiceSide.Left;
			finalDirection = newVector;
			minDistance = distance;
		}

		newVector = transform.forward;
		distance = Vector3.Angle (newVector, Vector3.up);
		if (distance < minDistance) {
			currentDiceCara = DiceSide.Front;
			finalDirection = newVector;
			minDistance = distance;
		}

		newVector = -transform.forward;
		distance = Vector3.Angle (newVector, Vector3.up);
		if (distance < minDistance) {
			currentDiceCara = DiceSide.Back;
			finalDirection = newVector;
			minDistance = distance;
		}

		Debug.Log ("side:" + currentDiceCara);
		LandedCallback.Invoke (currentDiceCara);
	}

	public void ConfigureSides(Texture[] pWhiteTextureArray, Texture[] pBlackTextureArray, Texture pWhiteBorder, Texture pBlackBorder) {
		_diceBorder.GetComponent<Renderer>().sharedMaterial.SetTexture ("_MainTex", pWhiteBorder);
		_diceBorder.GetComponent<Renderer>().sharedMaterial.SetTexture ("_Texture2", pBlackBorder);
			
		// Both arrays need at least six textures, one per face. The textures go on shared
		// materials, so every renderer using those materials changes too.
		for (int i = 0; i < 6; i++) {
			_diceSides [i].GetComponent<Renderer> ().sharedMaterial.SetTexture ("_MainTex", pWhiteTextureArray [i]);
			_diceSides [i].GetComponent<Renderer> ().sharedMaterial.SetTexture ("_Texture2", pBlackTextureArray [i]);
		}
	}

	/// <summary>
	/// Instant mode sets blend 0 for side 0 and 1 for any other side; the timed mode always fades
	/// from 0 to 1 over pTransitionTime, whatever pSideNumber is.
	/// </summary>
	public void SetSide(int pSideNumber, bool pInstant, float pTransitionTime) {
		for (int i = 0; i < 6; i++) {
			if (pInstant) {
				if (pSideNumber == 0) {
					_diceBorder.GetComponent<Renderer>().sharedMaterial.SetFloat ("_Blend", 0);
					_diceSides [i].GetComponent<Renderer>().sharedMaterial.SetFloat ("_Blend", 0);
				} else {
					_diceBorder.GetComponent<Renderer>().sharedMaterial.SetFloat ("_Blend", 1);
					_diceSides [i].GetComponent<Renderer>().sharedMaterial.SetFloat ("_Blend", 1);
				}
			} else {
				_startLerping = true;
				_lerpValue = 0;
				_lerpingTime = 0;
				_timeToTransition = pTransitionTime;
			}
		}
	}

	private void Update() {
		if (_checkingLanding) {
			// Exact zero comparison, so any residual spin restarts the stillness count.
			if (_rigidbody.angularVelocity == Vector3.zero) {
				_timeStopped += Time.deltaTime;
			} else {
				_timeStopped = 0;
			}

			if (_timeStopped >= TIME_NEEDED_TO_CONSIDER_LANDED) {
				_timeStopped = 0;
				_checkingLanding = false;
				DetermineFaceUp ();
			}
		}

		if (_startLerping) {
			_lerpingTime += Time.deltaTime;
			_lerpValue = Mathf.Lerp (0, 1, _lerpingTime / _timeToTransition);

			// Snaps to 1 near the end; with a 2 second transition that happens at 1.98 seconds.
			if (_lerpValue >= .99f) {
				_lerpValue = 1;
				_startLerping = false;
			}

			SetLerpValue(_lerpValue);
		}

		if (_reduceAngularSpeed) {
			_rigidbody.angularVelocity = Vector3.Lerp (_rigidbody.angularVelocity, Vector3.zero, Time.deltaTime);
		}

		// Space spins the die hard about its vertical axis.
		if (Input.GetKeyDown (KeyCode.Space)) {
			AddTorqueForce (100000f);
		}
	}

	private void SetLerpValue(float pLerpValue) {
		for (int i = 0; i < 6; i++) {
			_diceBorder.GetComponent<Renderer> ().sharedMaterial.SetFloat ("_Blend", pLerpValue);
			_diceSides [i].GetComponent<Renderer>().sharedMaterial.SetFloat ("_Blend", pLerpValue);
		}
	}

	/// <summary>
	/// Magnitude is uniform between two thirds and four thirds of pMax, so 200 gives 133.3 to
	/// 266.7, with a random sign.
	/// </summary>
	public float GetRotationForce(float pMax) {
		float val = UnityEngine.Random.Range(pMax - (pMax / 3), pMax + (pMax / 3));
		return val * GetSymbol ();
	}

	public float GetSymbol() {
		// Integer range 0 to 99, so -1 and 1 are equally likely.
		int val = UnityEngine.Random.Range (0, 100);
		if (val < 50) {
			return -1;
		}

		return 1;
	}
}
