/*
 * Shows a rarity frame by setting an Image's override sprite from the remembered CharacterType,
 * which UpgradeRarity can step up by one.
 */
using Rays;
using UnityEngine;
using UnityEngine.UI;

public class RaritySprite : MonoBehaviour
{
    private Characters.CharacterType _currentRarity;

    [SerializeField] private Image _image;
    [SerializeField] private Sprite _commonSprite;
    [SerializeField] private Sprite _legendarySprite;
    [SerializeField] private Sprite _epicSprite;
    [SerializeField] private Sprite _rareSprite;

    /// <summary>
    /// Clearing the override makes the Image fall back to its own sprite.
    /// </summary>
    public void ResetItem()
    {
        _image.overrideSprite = null;
    }

    public void Initialize(Characters.CharacterData pData)
    {
        _currentRarity = pData.characterType;
        Initialize();
    }

    public void Initialize()
    {
        Initialize(_currentRarity);
    }
    /// <summary>
    /// Only Common, Epic, Legendary and Rare have sprites; any other type leaves the current
    /// override in place.
    /// </summary>
    public void Initialize(Characters.CharacterType pData)
    {
        if (pData == Characters.CharacterType.Common)
        {
            _image.overrideSprite = _commonSprite;
        }
        else if (pData == Characters.CharacterType.Epic)
        {
            _image.overrideSprite = _epicSprite;
        }
        else if (pData == Characters.CharacterType.Legendary)
        {
            _image.overrideSprite = _legendarySprite;
        }
        else if (pData == Characters.CharacterType.Rare)
        {
            _image.overrideSprite = _rareSprite;
        }
    }

    /// <summary>
    /// Adds one to the enum's integer value, so the next rarity is whatever follows in the
    /// CharacterType declaration order.
    /// </summary>
    public void UpgradeRarity()
    {
        _currentRarity += 1;
        Initialize();
    }

    public void Enable()
    {
        _image.enabled = true;
    }
    public void Disable()
    {
        _image.enabled = false;
    }

}
