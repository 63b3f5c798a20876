/*
 * Swaps an Image's override sprite to the one matching a character color, or to a no-color sprite.
 * Initialize accepts either a full character record or a bare color. ResetItem clears the
 * override, so the Image falls back to its own sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSprite : MonoBehaviour 
{
	//---------------------------------
	// Serialized Variables
	//---------------------------------
	[SerializeField]
	private Image _image;
	[SerializeField]
	private Sprite _noColorSprite;
	[SerializeField]
	private Sprite _greenSprite;
	[SerializeField]
	private Sprite _blueSprite;
	[SerializeField]
	private Sprite _redSprite;
	//---------------------------------
	// Private Variables
	//---------------------------------
	private Characters.CharacterData _charData;

	public void ResetItem()
	{
		_image.overrideSprite = null;
	}

	public void Initialize(Characters.CharacterData pData)
	{
		_charData = pData;

		// A null record shows the no-color sprite. A record whose color is none of Blue, Red or
		// Green keeps whatever override was set before.
		if (pData != null)
		{
			if (pData.colorType == Characters.CharacterColor.Blue)
			{
				_image.overrideSprite = _blueSprite;
			}
			else if (pData.colorType == Characters.CharacterColor.Red)
			{
				_image.overrideSprite = _redSprite;
			}
			else if (pData.colorType == Characters.CharacterColor.Green)
			{
				_image.overrideSprite = _greenSprite;
			}
		}
		else
		{
			SetNoColor();
		}
	}

	/// <summary>
	/// Unlike the record overload, this one never sets the no-color sprite; unmatched colors leave
	/// the current override in place.
	/// </summary>
	public void Initialize(Characters.CharacterColor pData)
	{
		
		if (pData == Characters.CharacterColor.Blue)
		{
			_image.overrideSprite = _blueSprite;
		}
		else if (pData == Characters.CharacterColor.Red)
		{
			_image.overrideSprite = _redSprite;
		}
		else if (pData == Characters.CharacterColor.Green)
		{
			_image.overrideSprite = _greenSprite;
		}
	}

	public void Enable()
	{
		_image.enabled = true;
	}

	public void Disable()
	{
		_image.enabled = false;
	}

	public void SetNoColor()
	{
		if (_noColorSprite != null)
		{
			_image.overrideSprite = _noColorSprite;
		}
		else
		{
			// Without an assigned no-color sprite, the override is cleared and an error is logged.
			_image.overrideSprite = null;
			Debug.LogError("No NoColor sprite set.");
		}
	}
}
