/*
 * Handles one collectible piece of the three-part power. Collecting it advances the sequence,
 * plays a sound and attaches a pooled pickup effect, while leaving the play area uncollected fails
 * the sequence. Its animator plays the entry once the piece passes z −27, and a grab only counts
 * after the animation reaches a state tagged Landed.
 */
using UnityEngine;
using Rays;

public class CubezillaPowerUpScript : PowerUpScript {

	private const string IN_BOOL = "In";

	private bool _active;

	protected virtual void Start() {
		if (_currentVisualsAnimator != null) {
			_currentVisualsAnimator.SetBool ("InstaIdle", false);
		}
	}

	public override void ResetElement(bool pOutOfBoundaries = false) {
		if (pOutOfBoundaries) {
			CubezillaLogicManager.Instance.FailedSequence();
		}

		base.ResetElement (pOutOfBoundaries);
	}

	protected override void ActivatePowerUp() {
		base.ActivatePowerUp();

		CubezillaLogicManager.Instance.AddItem ();
		AudioManager.Instance.PlayAudio (AudioTracks.TreePowerupActivated);

		PoolableObject effect = Rays.PoolManager.Instance.GetItem (PoolableObjectType.OrbGreenCollectedEffect);
		effect.ActivateElement ();
		effect.transform.position = _hitArea.transform.position;
		effect.transform.parent = _hitArea.transform;

		// Passes false so the collected piece doesn't also fail the sequence.
		ResetElement (false);
	}

	public override void Initialize () {
		_currentVisualsAnimator.SetBool (IN_BOOL, false);
		CubezillaLogicManager.Instance.ShowIconContainers ();
		base.Initialize ();
	}

	protected override void Update() {
		base.Update ();

		if (!_active) {
			if (transform.position.z > -27) {
				_active = true;
				_currentVisualsAnimator.SetBool (IN_BOOL, true);
			}
		}
	}

	public override void GrabOrb () {
		AnimatorStateInfo animatorState = _currentVisualsAnimator.GetCurrentAnimatorStateInfo (0);

		if (animatorState.IsTag("Landed")) {
			base.GrabOrb ();
		}
	}
}
