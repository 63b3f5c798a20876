/*
 * Orbits one decoration per shield beyond the first around a center point. RefreshVisuals resizes
 * the list to match the shield count and spreads starting angles evenly from 90 degrees. After
 * that, Update advances each angle by a fixed step every frame and places the objects on a circle
 * in the XY plane. Nothing moves until RefreshVisuals has run once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorationRotator : MonoBehaviour {
	[SerializeField] private GameObject _decorationPrefab;
	[SerializeField] private Transform _centerOfRotation;
	[SerializeField] private List<GameObject> _decorations;

	private float ROTATION_SPEED = 2.25f;
	[SerializeField] private float _rotationRadius = 1;

	private const float INITIAL_ANGLE = 90f;

	private List<float> _angles;

	private bool _initialized;

	private void Awake() {
		_angles = new List<float> ();
	}

	public void RefreshVisuals() {
		RefreshDecorations ();
		RefreshInitialAngles ();
	}

	private void RefreshDecorations() {
		// Extra objects are instantiated, and surplus ones are destroyed from the end of the list.
		int shieldsNumber = GameManager.Instance.Character.Gear.ShieldsNumber - 1;
		if (shieldsNumber > _decorations.Count) {
			for (int i = _decorations.Count; i < shieldsNumber; i++) {
				_decorations.Add (Instantiate (_decorationPrefab, transform));
			}
		} else {
			if (shieldsNumber < _decorations.Count) {
				int difference = _decorations.Count - shieldsNumber;
				int elementToDestroy = _decorations.Count - 1;
				for (int i = 0; i < difference; i++) {
					Destroy (_decorations [elementToDestroy]);
					_decorations.RemoveAt (elementToDestroy);
					elementToDestroy--;
				}
			}
		}
	}

	private void RefreshInitialAngles() {
		_initialized = true;
		_angles.Clear ();

		float baseAngle = INITIAL_ANGLE;
		for (int i = 0; i < _decorations.Count; i++) {
			Debug.Log ("initialAngle:" + baseAngle);
			_angles.Add (RecalculateValues (baseAngle));
			// Integer division, so with 7 decorations the step is 51 degrees rather than 51.43.
			baseAngle += 360 / _decorations.Count;
		}
	}
		
	private void Update() {
		if (_initialized) {
			UpdateAngleValues ();
			UpdatePositionOfElements ();
		}
	}
		
	private void UpdateAngleValues() {
		// Fixed degrees per frame, not scaled by frame time.
		float angleMovement = ROTATION_SPEED;

		for (int i = 0; i < _angles.Count; i++) {
			_angles [i] = RecalculateValues (_angles [i] + angleMovement);
		}
	}

	private void UpdatePositionOfElements() {
		for (int i = 0; i < _decorations.Count; i++) {
			_decorations [i].transform.position = _centerOfRotation.position + 
				new Vector3 (_rotationRadius * Mathf.Cos (_angles [i] * Mathf.Deg2Rad), _rotationRadius * Mathf.Sin (_angles [i] * Mathf.Deg2Rad), 0);
		}
	}

	/// <summary>
	/// Wraps into 0 to 360: 370 becomes 10, −30 becomes 330, and exactly 360 is kept.
	/// </summary>
	private float RecalculateValues(float value) {
		float originalValue = value;
		while (originalValue > 360) {
			originalValue -= 360;
		}

		while (originalValue < 0) {
			originalValue += 360;
		}
		return originalValue;
	}
}
