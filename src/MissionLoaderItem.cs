/*
 * Swaps one cube image between its enabled and disabled sprites, and plays the filled effect only
 * when a cube changes from disabled to enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionLoaderItem : MonoBehaviour
{
	#region CONSTANTS

	private const string FILLED_EFFECT_ACTIVATE_TRIGGER = "Activate";

	#endregion

	#region SERIALIZABLES

	[SerializeField]
	private Sprite _disableState;
	[SerializeField]
	private Sprite _enableState;
	[SerializeField]
	private Image _image;
	[SerializeField]
	private Animator _filledEffectAnimator;
	[SerializeField]
	private GameOverScreen _gameOverScreen;

	#endregion

	#region LOGIC

	public void UpdateState(bool pActive)
	{
		if (pActive)
		{
			// Checking the current sprite keeps repeated calls with true from replaying the
			// effect.
			if (_image.sprite == _disableState)
			{
				FilledEffectAnimation();
			}
			_image.sprite = _enableState;
		}
		else
		{
			_image.sprite = _disableState;
		}
	}

	private void FilledEffectAnimation()
	{
		if (_filledEffectAnimator != null)
		{
			_filledEffectAnimator.SetTrigger(FILLED_EFFECT_ACTIVATE_TRIGGER);
		}
	}


	#endregion
}
