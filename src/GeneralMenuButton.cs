/*
 * Switches a menu button's background and icon sprites among regular, selected and disabled looks,
 * and lowers the icon when selected so it appears pressed. Awake records the icon's starting y as
 * the unpressed baseline and then applies the initial state. SetRegular and SetSelected set y
 * absolutely from that baseline instead of shifting it, so repeated calls never drift.
 */
using UnityEngine;
using UnityEngine.UI;

public class GeneralMenuButton : MonoBehaviour {
    [SerializeField] private Image _buttonImage;
    [SerializeField] private Image _iconImage;

    [SerializeField] private Sprite _regularButtonSprite;
    [SerializeField] private Sprite _regularIconSprite;
    [SerializeField] private Sprite _selectedButtonSprite;
    [SerializeField] private Sprite _selectedIconSprite;
    [SerializeField] private Sprite _disabledButtonSprite;
    [SerializeField] private Sprite _disabledIconSprite;

    [SerializeField] private bool _startSelected;

    private const float PRESSED_OFFSET = 15;

    /// <summary>
    /// Captured once in Awake, before any state is applied, so it holds the layout's original y.
    /// </summary>
    private float _unpressedIconYPosition;

    private void Awake() {
        _unpressedIconYPosition = _iconImage.rectTransform.anchoredPosition.y;
        if (_startSelected) {
            SetSelected();
        } else {
            SetRegular();
        }
    }

    public void SetRegular() {
        _buttonImage.sprite = _regularButtonSprite;
        _iconImage.sprite = _regularIconSprite;
        Vector2 pivotPosition = _iconImage.rectTransform.anchoredPosition;
        pivotPosition.y = _unpressedIconYPosition;
        _iconImage.rectTransform.anchoredPosition = pivotPosition;
    }
    public void SetSelected() {
        _buttonImage.sprite = _selectedButtonSprite;
        _iconImage.sprite = _selectedIconSprite;
        Vector2 pivotPosition = _iconImage.rectTransform.anchoredPosition;
        // Example: a baseline y of 40 puts the selected icon at 25, and a later SetRegular puts it
        // back at 40.
        pivotPosition.y = _unpressedIconYPosition - PRESSED_OFFSET;
        _iconImage.rectTransform.anchoredPosition = pivotPosition;
    }

    /// <summary>
    /// Disabling swaps only the sprites and leaves the icon's y where it was. Re-enabling always
    /// goes through SetRegular, so a button that was selected comes back regular, not selected.
    /// </summary>
    public void SetDisable(bool pDisable) {
        if (pDisable) {
            _buttonImage.sprite = _disabledButtonSprite;
            _iconImage.sprite = _disabledIconSprite;
        } else {
            SetRegular();
        }
    }
}
