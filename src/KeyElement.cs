/*
 * Pooled key pickup. ActivateElement clears the landed flag and starts the fall animation. Landing
 * is marked either by an animation event or by ForceLand. GrabKey plays a sound, spins the
 * character, reports the key and returns the key to the pool with its animator reset. Which child
 * visual is shown depends on the current game mode.
 */
using UnityEngine;

public class KeyElement : PoolableObject
{
	[SerializeField]
	private SpriteRenderer _shadowRenderer;

	[SerializeField]
	private AnimationEventDelegate _animationEventDelegate;
	[SerializeField]
	private Animator _keyAnimator;

	[SerializeField]
	private GameObject[] _possibleVisuals;

	private bool _keyLanded;

	private const string FALL_TRIGGER = "Fall";
	private const string RESET_TRIGGER = "Reset";
	private const string FORCE_LAND_TRIGGER = "ForceLand";

	void OnEnable()
	{
		_animationEventDelegate.OnEventFired += KeyLand;
	}

	void OnDisable()
	{
		_animationEventDelegate.OnEventFired -= KeyLand;
	}

	/// <summary>
	/// The landed flag is cleared before reactivation, because a pooled instance keeps its value
	/// from its previous use.
	/// </summary>
	public override void ActivateElement()
	{
		_keyLanded = false;
		gameObject.SetActive(true);
		_keyAnimator.SetTrigger(FALL_TRIGGER);
		base.ActivateElement();
	}

	/// <summary>
	/// Clearing a still-pending Fall trigger and setting Reset returns the animator to its start,
	/// so the next activation plays the fall cleanly.
	/// </summary>
	public void DestroyKey()
	{
		_keyAnimator.ResetTrigger(FALL_TRIGGER);
		_keyAnimator.SetTrigger(RESET_TRIGGER);
		ReturnToPool();
	}

	public void Initialize()
	{
		UpdateVisuals();
	}

	public void Pause()
	{
	}

	public void Unpause()
	{
	}

	public void GrabKey()
	{
		Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.KeyGrabbed, false, false, 1.0f, 1.0f);

		GameManager.Instance.Character.SpinCharacter();
		GameManager.Instance.OnKeyCollected();
		DestroyKey();
	}

	public void ForceLand()
	{
		UpdateVisuals();
		_keyAnimator.speed = 1.0f;
		_keyAnimator.SetTrigger(FORCE_LAND_TRIGGER);
		KeyLand();
	}

	public void KeyLand()
	{
		_keyLanded = true;
	}

	public bool KeyLanded()
	{
		return _keyLanded;
	}

	/// <summary>
	/// The visual is indexed by the integer value of GameManager.currentGameMode, so
	/// _possibleVisuals needs an entry for every mode value used. For example, a mode with value 2
	/// shows the third object, and a value past the array's end throws IndexOutOfRangeException.
	/// </summary>
	private void UpdateVisuals()
	{
		DisableAllOptions();
		_possibleVisuals[(int)GameManager.currentGameMode].SetActive(true);
	}

	private void DisableAllOptions()
	{
		for(int i = 0; i < _possibleVisuals.Length; i++)
		{
			_possibleVisuals[i].gameObject.SetActive(false);
		}
	}
}
