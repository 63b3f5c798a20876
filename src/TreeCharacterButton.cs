/*
 * One cell of the character tree. Initialize reads its character from the GameObject name, then
 * shows either the sprite and card count or a black silhouette for a locked character. The owning
 * grid sets OnCharacterSelected and calls the select, unselect and count methods. OnPointerUp
 * raises the selection callback for an unlocked character with cards left.
 */
using System;
using Rays;
using Characters;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TreeCharacterButton : MonoBehaviour
{
	[SerializeField]
	Image _characterImage;
	[SerializeField]
	Text _number;
	[SerializeField]
	GameObject _selectedGameObject;
	[SerializeField]
	GameObject _warning;
	/// <summary>
	/// Cards still available in this cell. It starts from the saved count and is lowered as cards
	/// are taken, so it can differ from the saved value.
	/// </summary>
	int _numberOfItems;
	Action<CharacterData> _onCharacterSelected;
	bool _isUnlock;
    string _cubeId = "base";
    CharacterData _data;

	public int NumberOfItems
	{
		get 
		{
			return _numberOfItems;
		}
	}

	public CharacterData Data
	{
		get 
		{
			return _data;
		}
	}

	public Action<CharacterData> OnCharacterSelected
	{
		set
		{
			_onCharacterSelected = value;
		}
		get
		{
			return _onCharacterSelected;
		}
	}
    public void Initialize()
	{
        // The object's name must equal a character id, since it is the lookup key for both the
        // data and the unlock check.
        _cubeId = gameObject.name;
		_data = CharactersDataSet.Instance.GetCharacter(_cubeId);
		_isUnlock = GameData.currentGameData.IsCharacterUnlocked(_cubeId);
		_selectedGameObject.SetActive(false);
		if (_warning != null)
			_warning.gameObject.SetActive(false);
		gameObject.SetActive(true);
		if(_isUnlock)
		{
			SetSprite(_data);
			int numberOfItems = GameData.currentGameData.GetNumberOfCards(_data.id);
			_numberOfItems = numberOfItems;
			_number.text = numberOfItems.ToString();
			// A single card shows no number; two or more show it.
			if(_numberOfItems > 1)
				_number.gameObject.SetActive(true);
			else
				_number.gameObject.SetActive(false);
			
			if (_warning != null)
			{
				_warning.gameObject.SetActive(false);
			}
		}
		else
		{
			_number.gameObject.SetActive(false);
			// Locked characters keep their sprite but are tinted black.
			_characterImage.color = Color.black;
		}
	}

	void SetSprite(CharacterData pData)
	{
		// The sprite is loaded from Resources the first time it is needed and stored on the
		// CharacterData, so later calls reuse it. With no sprite and an empty path, the image is
		// left unchanged.
		if (_data.menuSprite == null && _data.menuImage != string.Empty)
		{
			_data.menuSprite = Resources.Load<Sprite>(_data.menuImage);
            _characterImage.sprite = _data.menuSprite;
		}
        else if (_data.menuSprite != null)
		{
            _characterImage.sprite = _data.menuSprite;
		}
		_characterImage.color = _data.color;
	}

	public void ResetButton()
	{
		_selectedGameObject.SetActive(false);
		gameObject.SetActive(false);
	}

    public void UnSelectButton()
	{
		// The cell stays selected while some of this character's cards are taken, that is, while
		// the local count differs from the saved one.
		if(_numberOfItems == GameData.currentGameData.GetNumberOfCards(_data.id))
			_selectedGameObject.SetActive(false);
    }

	public void SelectButton()
	{
		_selectedGameObject.SetActive(true);
		var anim = _selectedGameObject.GetComponent<Animator>();
		if (anim != null)
		{
			anim.SetTrigger("Enter");
		}
	}

    public void OnPointerDown (PointerEventData eventData)
	{
		if (!_isUnlock || _numberOfItems <= 0)
		{
			return;
		}	
	}

	/// <summary>
	/// Dropping below 1 shows the warning and hides the selection marker; IncreaseNumberOfItems
	/// reverses this once the count is back to 1 or more.
	/// </summary>
	public void ReduceNumberOfItems()
	{
		_numberOfItems--;
		_number.text = _numberOfItems.ToString();
		if (_warning != null)
		{
			if (_numberOfItems >= 1)
			{
				_warning.gameObject.SetActive(false);
			}
			else
			{
				_warning.gameObject.SetActive(true);
				_selectedGameObject.SetActive(false);
			}
		}
	}

	public void IncreaseNumberOfItems()
	{
		_numberOfItems++;
		_number.text = _numberOfItems.ToString();
		if (_warning != null)
		{
			if (_numberOfItems >= 1)
			{
				_warning.gameObject.SetActive(false);
			}
			else
			{
				_warning.gameObject.SetActive(true);
				_selectedGameObject.SetActive(false);
			}
		}
	}

    public void OnPointerUp (PointerEventData eventData)
	{
		// Drags are ignored so that scrolling the grid does not select.
		if (!eventData.dragging)
		{
			if (_isUnlock && _numberOfItems > 0)
			{
				// Holding Left Alt suppresses both the selection and the sound.
				if (!Input.GetKey(KeyCode.LeftAlt) && _onCharacterSelected != null)
				{
					_onCharacterSelected(_data);
					AudioManager.Instance.PlayAudio(AudioTracks.MainMenuButtonPressed, false, false, 1f, 1f);
				}
			}
			else
			{
				AudioManager.Instance.PlayAudio(AudioTracks.MainMenuDisabledButtonPressed, false, false, 1f, 1f);
			}
		}
	}
}
