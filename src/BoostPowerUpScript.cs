/*
 * A boost pickup that stays inert until its z position passes -27. At that point it plays its "In"
 * animation and can be activated. Activation adds an item to the speed-boost manager, plays a
 * sound and attaches a pooled green collected effect to the hit area before resetting itself.
 * Resetting while out of boundaries reports a failed boost sequence. Grabs pass through only while
 * animator layer 0 is in a state tagged "Landed".
 */
using Rays;
using UnityEngine;

public class BoostPowerUpScript : PowerUpScript
{
	private bool _active;

	private const string IN_BOOL = "In";

	protected virtual void Start()
	{
		if (_currentVisualsAnimator != null)
		{
			_currentVisualsAnimator.SetBool("InstaIdle", value: false);
			UnityEngine.Debug.Log("InstaIdle!");
		}
	}

	public override void ResetElement(bool pOutOfBoundaries)
	{
		_currentVisualsAnimator.SetBool("In", value: false);
		if (pOutOfBoundaries)
		{
			SpeedBoostLogicManager.Instance.FailedBoostSequence();
		}
		base.ResetElement(pOutOfBoundaries);
	}

	protected override void ActivatePowerUp()
	{
		if (_active)
		{
			base.ActivatePowerUp();
			SpeedBoostLogicManager.Instance.AddItem();
			AudioManager.Instance.PlayAudio(AudioTracks.TreePowerupActivated);
			PoolableObject item = PoolManager.Instance.GetItem(PoolableObjectType.OrbGreenCollectedEffect);
			item.ActivateElement();
			item.transform.position = _hitArea.transform.position;
			item.transform.parent = _hitArea.transform;
			// Passing false keeps a successful pickup from being reported as a failed boost
			// sequence.
			ResetElement(pOutOfBoundaries: false);
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		_currentVisualsAnimator.SetBool("In", value: false);
		SpeedBoostLogicManager.Instance.ShowIconContainers();
	}

	protected override void Update()
	{
		base.Update();
		if (!_active && base.transform.position.z > -27f)
		{
			_active = true;
			_currentVisualsAnimator.SetBool("In", value: true);
		}
	}

	public override void GrabOrb()
	{
		if (_currentVisualsAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Landed"))
		{
			base.GrabOrb();
		}
	}
}
