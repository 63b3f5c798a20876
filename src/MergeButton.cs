/*
 * Represents one slot of the merge panel. It holds a character's data and shows it through an
 * image, a 3D character loader, a color wedge and a rarity border, and it lets the player empty
 * the slot by pressing it. The owning MergePanel must call Initialize first so that a press can
 * report the removed character back through MergePanel.RemoveCharacter, which updates the panel's
 * tallies and the selection grid. ResetButton empties the slot silently, while RemoveCharacter
 * also informs the parent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MergeButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private GameObject _mergePanel = default(GameObject);
    [SerializeField]
    private Image _characterImage = default(Image);
    [SerializeField]
    private ColorSprite _colorSprite;
    [SerializeField]
    private RaritySprite _raritySprite;
    [SerializeField]
    private CharacterLoader _characterLoader = default(CharacterLoader);

    private bool _hasCharacter = false;
    private Characters.CharacterData _data = default(Characters.CharacterData);
    private MergePanel _parentPanel = default(MergePanel);
	/// <summary>
	/// Set by MakeVisualOnly or DisablePress. Once it is true, presses only play the disabled
	/// sound, and nothing in this class sets it back to false.
	/// </summary>
	private bool _disablePress = false;

    public Characters.CharacterData Data { get { return _data; } }
    public bool HasCharacter { get { return _hasCharacter; } }

    /// <summary>
    /// Stores the owning panel. Without it, RemoveCharacter still empties the slot, but the panel's
    /// tallies and the grid selection are not updated.
    /// </summary>
    public void Initialize(MergePanel pParent)
    {
        _parentPanel = pParent;
    }

	public void MakeVisualOnly()
	{
		DisablePress();
	}
	public void DisablePress()
	{
		_disablePress = true;
	}

    /// <summary>
    /// Empties the slot visually without calling the parent, so the tallies are left alone;
    /// MergePanel.Initialize clears its tallies itself before calling this.
    /// </summary>
    public void ResetButton()
    {
        _mergePanel.SetActive(false);
        _hasCharacter = false;
        _colorSprite.SetNoColor();
    }

    public void AddCharacter(Characters.CharacterData pData)
    {
        _hasCharacter = true;
        _mergePanel.SetActive(true);
        _data = pData;
        // _data must already be set at this point, because SetSprite loads the character from
        // _data rather than from its argument.
        SetSprite(_data);
        EnableCubeImage();
        if (_characterImage != null)
        {
            _characterImage.enabled = true;
            _characterImage.color = _data.color;
        }

        _colorSprite.Initialize(pData);

        if (_raritySprite != null)
        {
            _raritySprite.Initialize(pData);
        }
    }

    private void SetSprite(Characters.CharacterData pData)
    {
        if (_characterLoader != null)
        {
            _characterLoader.LoadCharacter(_data, CharacterLoader.CameraLayout.MainMenu, Characters.FaceType.Default);
        }

        _colorSprite.Initialize(pData);

        if (_raritySprite != null)
        {
            _raritySprite.Initialize(pData);
        }
    }

    public void EnableCubeImage()
    {
        if( _characterImage != null )
            _characterImage.enabled = true;

        if(_characterLoader != null)
            _characterLoader.gameObject.SetActive(true);
    }

    public void DisableCubeImage()
    {
        if (_characterImage != null)
            _characterImage.enabled = false;

        if (_characterLoader != null)
            _characterLoader.gameObject.SetActive(false);
    }

    public void EnableColorWedge()
    {
        _colorSprite.Enable();
    }

    public void DisableColorWedge()
    {
        _colorSprite.Disable();
    }

    /// <summary>
    /// Unlike AddCharacter, the rarity border methods do not check for null, so _raritySprite must
    /// be assigned before they are called.
    /// </summary>
    public void EnableRarityBorder()
    {
        _raritySprite.Enable();
    }

    public void DisableRarityBorder()
    {
        _raritySprite.Disable();
    }

    public void UpgradeRarityBorder()
    {
        _raritySprite.UpgradeRarity();
    }

    /// <summary>
    /// _data keeps the old character after removal; only _hasCharacter marks the slot as empty.
    /// </summary>
    public void RemoveCharacter()
    {
        _mergePanel.SetActive(false);
        _hasCharacter = false;
        if (_parentPanel != null)
            _parentPanel.RemoveCharacter(_data);
        _colorSprite.ResetItem();
        if (_raritySprite != null)
            _raritySprite.ResetItem();
    }

    public void ActivateFocusImage()
    {
    }

    public void DisableFocusImage()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
		// A press on an occupied, enabled slot removes its character; pressing an empty or
		// disabled slot only plays the disabled sound.
		if (_hasCharacter && !_disablePress)
		{
			RemoveCharacter();
			Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.MainMenuButtonPressed);
		}
		else
		{
			Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.MainMenuDisabledButtonPressed);
		}
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
