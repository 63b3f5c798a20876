/*
 * Opens and closes a combo-box menu. One flag drives the "IsOpen" bool on two Animators and
 * whether the buttons under the child parent can be pressed. While the menu is open, the back
 * button is bound to close it again. Start, ToggleComboBoxState and Reset each refresh both the
 * visuals and the buttons after they set the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboBoxWidget : MonoBehaviour {

	[SerializeField] private Animator _comboBoxButtonAnimator;
	[SerializeField] private Animator _childButtonsAnimator;
	[SerializeField] private Transform _childButtonsParent;

	private bool _open;

	private void Start()
	{
		UpdateVisuals();
		UpdateButtonPressableState();
	}

	public void ToggleComboBoxState()
	{
		_open = !_open;

		UpdateVisuals();
		UpdateButtonPressableState();

		if (_open)
		{
			// The callback is this method itself, so a back press flips the flag to closed and
			// clears the callback again.
			BackButtonHandler.Instance.AssignCallback(ToggleComboBoxState);
		}
		else
		{
			BackButtonHandler.Instance.ClearCallback();
		}
	}

	private void UpdateButtonPressableState()
	{
		// Only direct children are checked, and children without a Button are skipped.
		for (int i = 0; i < _childButtonsParent.childCount; i++)
		{
			Button b = _childButtonsParent.GetChild(i).GetComponent<Button>();

			if (b != null)
			{
				b.interactable = _open;
			}
		}
	}

	private void UpdateVisuals()
	{
		_comboBoxButtonAnimator.SetBool("IsOpen", _open);
		_childButtonsAnimator.SetBool("IsOpen", _open);
	}

	public void Reset()
	{
		_open = false;

		UpdateVisuals();
		UpdateButtonPressableState();
	}
}
