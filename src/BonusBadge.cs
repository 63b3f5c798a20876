/*
 * Shows the bonus state for one character type, which is set in the inspector, using a badge
 * sprite and three color markers. Each Enable call does nothing unless its type matches that
 * configured type, so a caller can send the same call to every badge. The color calls move the
 * badge to the in-process sprite and turn on one or all color markers. EnableClassBonus switches
 * to the active sprite, and ResetBonus returns to the inactive sprite with every marker off.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusBadge : MonoBehaviour {

    [SerializeField]
    private Image _classBonusImage;

    [SerializeField]
    private Sprite _bonusInactive;

    [SerializeField]
    private Sprite _bonusInProcess;

    [SerializeField]
    private Sprite _bonusActive;

    [SerializeField]
    private Image _redColorBonus;

    [SerializeField]
    private Image _blueColorBonus;

    [SerializeField]
    private Image _greenColorBonus;

    [SerializeField]
    private Characters.CharacterType _characterType;

    public void EnableColorBonus(Characters.CharacterType pType, Characters.CharacterColor pColor)
    {
        if(_characterType == pType)
        {
            // Colors other than Blue, Red and Green match no case, so the badge is left unchanged.
            switch (pColor)
            {
                case Characters.CharacterColor.Blue:
                    _classBonusImage.sprite = _bonusInProcess;
                    _blueColorBonus.gameObject.SetActive(true);
                    break;
                case Characters.CharacterColor.Red:
                    _classBonusImage.sprite = _bonusInProcess;
                    _redColorBonus.gameObject.SetActive(true);
                    break;
                case Characters.CharacterColor.Green:
                    _classBonusImage.sprite = _bonusInProcess;
                    _greenColorBonus.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Works like the color overload but turns on all three color markers in one call.
    /// </summary>
    public void EnableColorBonus(Characters.CharacterType pType)
    {
        if (_characterType == pType)
        {
            _classBonusImage.sprite = _bonusInProcess;
            _blueColorBonus.gameObject.SetActive(true);
            _redColorBonus.gameObject.SetActive(true);
            _greenColorBonus.gameObject.SetActive(true);
        }
    }

    public void EnableClassBonus(Characters.CharacterType pType)
    {
        if (_characterType == pType)
        {
            // Only the sprite changes here. The color markers keep whatever earlier calls set, so
            // only ResetBonus clears them.
            _classBonusImage.sprite = _bonusActive;
        }
    }

    public void ResetBonus()
    {
        _classBonusImage.sprite = _bonusInactive;
        _blueColorBonus.gameObject.SetActive(false);
        _redColorBonus.gameObject.SetActive(false);
        _greenColorBonus.gameObject.SetActive(false);
    }
}
