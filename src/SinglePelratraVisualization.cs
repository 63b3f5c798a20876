/*
 * Shows one character's portrait, identified by the GameObject's name. Unlocked characters get
 * their menu sprite and tint, and locked ones are drawn black. The data and image are fetched
 * lazily on the first Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;

public class SinglePelratraVisualization : MonoBehaviour 
{
	private CharacterData _data;
	private Image _characterImage;

	public string PelratraId { get { return gameObject.name; } }

	private bool _isUnlocked;

	public void Refresh()
	{
		SetupElements();
		_isUnlocked = GameData.currentGameData.IsCharacterUnlocked(PelratraId);

		if (_isUnlocked)
		{
			SetSprite(_data);
		}
		else
		{
			_characterImage.color = Color.black;
		}
	}

	private void SetupElements()
	{
		if (_data == null)
			_data = CharactersDataSet.Instance.GetCharacter(PelratraId);
		if (_characterImage == null)
			_characterImage = gameObject.GetComponent<Image>();
	}

	private void SetSprite(CharacterData pData)
	{
        if(pData.menuSprite == null && pData.menuImage != string.Empty)
        {
            // The sprite is loaded from Resources on first use and cached on the character data.
            // An empty path leaves the current sprite in place.
            _data.menuSprite = Resources.Load<Sprite>(_data.menuImage);
            _characterImage.sprite = _data.menuSprite;
        }
        else if(pData.menuSprite != null)
        {
            _characterImage.sprite = _data.menuSprite;
        }

		_characterImage.color = _data.color;
	}

	public void ForceFilled()
	{
		// This needs an earlier Refresh, since _data and the image are only set there.
		SetSprite(_data);
	}

	public void ForceEmpty()
	{
		_characterImage.color = Color.black;
	}
}
