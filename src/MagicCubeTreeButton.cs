/*
 * Shows the magic cube reward for a character rarity and color as a sprite picked from a flat
 * array, and on click opens a localized description through TalkingPelratraPromptsScreen. Awake
 * looks up the Cube child image and the Button, chooses the sprite, and registers the click
 * handler. The description wraps translated type and color names in rich-text color tags, taking
 * the color names from two local enums.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MagicCubeTreeButton : MonoBehaviour
{
	private const int NUMBER_OF_COLORS = 3;
	private const string CUBE_NAME = "Cube";
	
	private const string REGULAR_STRING = "CUBE_TREE_REGULAR";
	private const string LEGENDARY_TYPE_STRING = "CUBE_TREE_LEGENDARY";
	private const string BASE_TYPE_STRING = "CUBE_TREE_STARTER";

	/// <summary>
	/// Members are picked by CharacterType's underlying value, so their order must follow that
	/// enum. Each member name becomes the color in the tag.
	/// </summary>
	private enum TypeTextColor
	{
		None, lightblue, cyan, green, yellow, grey
	}
	
	/// <summary>
	/// Members are picked by CharacterColor's underlying value, so their order must follow that
	/// enum.
	/// </summary>
	private enum ColorTextColor
	{
		None, red, blue, green
	}

	[SerializeField]
	private Characters.CharacterType _characterType;
	[SerializeField]
	private Characters.CharacterColor _characterColor;
	[SerializeField]
	private Sprite[] _possibleSprites;
	private Button _button;
	private Image _cubeImage;

	void Awake()
	{
		AssignCorrectVariables();
		AssignCorrectImage();
		AssignButtonCallback();
	}

	private void AssignCorrectVariables()
	{
		_cubeImage = transform.Find(CUBE_NAME).GetComponent<Image>();
		_button = GetComponent<Button>();
	}

	private void AssignCorrectImage()
	{
		// A None color is only expected for Legendary. Other types with None still proceed and use
		// the first color slot.
		if (_characterColor == Characters.CharacterColor.None && _characterType != Characters.CharacterType.Legendary)
		{
			Debug.LogError("No one should have no color! Except legendary.");
		}
		// Sprites are laid out three per type, in color order: type value 2 with color value 3
		// gives 2 * 3 + 2 = 8. The clamp puts color values 0 and 1 in the same slot.
		int index = (int)_characterType * NUMBER_OF_COLORS + Mathf.Clamp((int)_characterColor - 1, 0, int.MaxValue);

		_cubeImage.sprite = _possibleSprites[index];
	}

	private void AssignButtonCallback()
	{
		_button.onClick.AddListener(OnButtonClicked);
	}

	void OnButtonClicked()
	{
		string finalString = string.Empty;
		// Base shows a fixed text. Legendary names its own type and the next type, and other types
		// add their color between the two. The next type is the CharacterType value one above.
		if (_characterType == Characters.CharacterType.Base)
		{
			string translated = LocalizationManager.Instance.GetTranslation(BASE_TYPE_STRING);
			finalString = translated;
		}
		else if (_characterType == Characters.CharacterType.Legendary)
		{
			string translated = LocalizationManager.Instance.GetTranslation(LEGENDARY_TYPE_STRING);
			finalString = string.Format(translated, GetTypeStringWithColor(_characterType, false), GetTypeStringWithColor(_characterType + 1, false));
		}
		else
		{
			string translated = LocalizationManager.Instance.GetTranslation(REGULAR_STRING); 
			finalString = string.Format(translated, GetTypeStringWithColor(_characterType, false), GetColorStringWithColor(_characterColor, false), GetTypeStringWithColor(_characterType + 1, false));
		}
		
		string[] conversation = new string[1] { finalString };
		Characters.VisualCharacter.CharacterFidgets[] fidgets = new Characters.VisualCharacter.CharacterFidgets[1] { Characters.VisualCharacter.CharacterFidgets.None };
		
		TalkingPelratraPromptsScreen.Instance.ShowConversation(conversation, false, fidgets);
	}

	private string GetTypeStringWithColor(Characters.CharacterType pCharacterType, bool plural)
	{
		string colorString = "<color={0}>{1}</color>";
		TypeTextColor type = (TypeTextColor)pCharacterType;

		string pluralString = string.Empty;

		if (plural)
		{
			pluralString = "MULTIPLE_";
		}
		else
		{ 
			pluralString = "SINGLE_";
		}

  		// The key is SINGLE_ or MULTIPLE_ plus the upper-case type name, such as SINGLE_RARE.
  		// Every call in this class passes false, so SINGLE_ is used.
  		string mutiString = pluralString + pCharacterType.ToString().ToUpper();
		
		string translated = LocalizationManager.Instance.GetTranslation(mutiString);

		// A color name of cyan and a translation of Rare give <color=cyan>Rare</color>.
		return string.Format(colorString, type.ToString(), translated);
	}

	private string GetColorStringWithColor(Characters.CharacterColor pCharacterColor, bool plural)
	{
		string colorString = "<color={0}>{1}</color>";
		ColorTextColor color = (ColorTextColor)pCharacterColor;

		string pluralString = string.Empty;

		if (plural)
		{
			pluralString = "MULTIPLE_";
		}
		else
		{ 
			pluralString = "SINGLE_";
		}

		string mutiString = pluralString + pCharacterColor.ToString().ToUpper();
		string translated = LocalizationManager.Instance.GetTranslation(mutiString);

		return string.Format(colorString, color.ToString(), translated);
	}
}
