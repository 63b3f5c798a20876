/*
 * Shows one coin reward for a character rarity and color. On Awake it finds its coin image and
 * value text, writes the reward amount read from BackendGameData, and hooks its Button to a
 * localized explanation shown through TalkingPelratraPromptsScreen. Code elsewhere calls
 * UpdateStatus, which checks the serialized type and color against CharactersDataSet's unlock
 * checks and switches the coin between a full and a faded look. Awake must run before
 * UpdateStatus, since the image and text it tints are only looked up there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoinTreeButton : MonoBehaviour
{
	private const string COIN_NAME = "Coin";
	private const string EMPTY_COIN_NAME = "EmptyCoin";

	private const string REGULAR_STRING = "COIN_TREE_REGULAR";
	private const string SINGLE_TYPE_STRING = "COIN_TREE_LEGENDARY";

	/// <summary>
	/// Cast from CharacterType by underlying value, so the member order must line up with that
	/// enum; the member name is passed to the localized text as a format argument.
	/// </summary>
	private enum TypeTextColor
	{
		None, lightblue, cyan, green, yellow, grey
	}
	
	/// <summary>
	/// Cast from CharacterColor by underlying value in the same way, so the order must match that
	/// enum's.
	/// </summary>
	private enum ColorTextColor
	{
		None, red, blue, green
	}
	//---------------------------------
	// Serialized Variables
	//---------------------------------
	[SerializeField]
	private Characters.CharacterType _characterType;
	[SerializeField]
	private Characters.CharacterColor _characterColor;
	[SerializeField]
	private Image _highlight;
	//---------------------------------
	// Private Variables
	//---------------------------------
	private Button _button;
	private Image _coinImage;
	private Text _coinValueText;

	/// <summary>
	/// Order matters: the coin value and callback steps use the references that
	/// AssignCorrectVariables looks up.
	/// </summary>
	void Awake()
	{
		AssignCorrectVariables();
		AssignCorrectCoinValue();
		AssignButtonCallback();
	}

	private void AssignCorrectVariables()
	{
		// Expects a child named Coin whose first child carries the Text; if either is missing, the
		// lookup throws here and the rest of Awake does not run.
		_coinImage = transform.Find(COIN_NAME).GetComponent<Image>();
		_coinValueText = _coinImage.transform.GetChild(0).GetComponent<Text>();
		_button = GetComponent<Button>();
	}

	private void AssignCorrectCoinValue()
	{
  		// Shows the reward as a signed amount: a backend value of 25 becomes "+25".
  		_coinValueText.text = "+" + BackendGameData.Instance.GetIntKey(_characterType, BackendGameData.Variables.TYPE_COLLECTING_REWARD, 1).ToString();
	}

	private void AssignButtonCallback()
	{
		_button.onClick.AddListener(OnButtonClicked);
	}

	void OnButtonClicked()
	{
		string finalString = string.Empty;
		TypeTextColor type = (TypeTextColor)_characterType;
		ColorTextColor color = (ColorTextColor)_characterColor;

		// Legendary and Master rewards ignore color, so they use a template with only the type.
		// Every other type fills the regular template with both type and color.
		if (_characterType != Characters.CharacterType.Legendary && _characterType != Characters.CharacterType.Master)
		{
			// Keys are built from the enum names: Rare and Blue give MULTIPLE_RARE and
			// MULTIPLE_BLUE.
			string mutiStringType = "MULTIPLE_" + _characterType.ToString().ToUpper();
			string mutiStringColor = "MULTIPLE_" + _characterColor.ToString().ToUpper();

			string translatedMultipleType = LocalizationManager.Instance.GetTranslation(mutiStringType);

			string translatedMultiplieColor = LocalizationManager.Instance.GetTranslation(mutiStringColor);

			string translated = LocalizationManager.Instance.GetTranslation(REGULAR_STRING);

			// Format arguments: {0} is the translated type, {1} the translated color, and {2} and
			// {3} the names from the two local enums.
			finalString = string.Format(translated, translatedMultipleType, translatedMultiplieColor, type.ToString(), color.ToString());
		}
		else
		{
			string mutiStringType = "MULTIPLE_" + _characterType.ToString().ToUpper();
			
			string translatedMultipleType = LocalizationManager.Instance.GetTranslation(mutiStringType);

			string translated = LocalizationManager.Instance.GetTranslation(SINGLE_TYPE_STRING);

			finalString = string.Format(translated, translatedMultipleType, type.ToString());
		}

		// A one-line conversation with one matching fidget entry; the two arrays are passed side
		// by side.
		string[] conversation = new string[1] { finalString };
		Characters.VisualCharacter.CharacterFidgets[] fidgets = new Characters.VisualCharacter.CharacterFidgets[1] { Characters.VisualCharacter.CharacterFidgets.None };

		TalkingPelratraPromptsScreen.Instance.ShowConversation(conversation, false, fidgets);
	}

	public void UpdateStatus()
	{
		// Each Common, Rare or Epic color pair has its own unlock check, while Legendary and
		// Master are checked whatever the color. Any other combination, such as a color of None
		// with a regular type, leaves the coin's look unchanged.
		if (_characterType == Characters.CharacterType.Common && _characterColor == Characters.CharacterColor.Red)
		{
			if (CharactersDataSet.Instance.AllCommonRedCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Common && _characterColor == Characters.CharacterColor.Blue)
		{
			if (CharactersDataSet.Instance.AllCommonBlueCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Common && _characterColor == Characters.CharacterColor.Green)
		{
			if (CharactersDataSet.Instance.AllCommonGreenCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Rare && _characterColor == Characters.CharacterColor.Red)
		{
			if (CharactersDataSet.Instance.AllRareRedCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Rare && _characterColor == Characters.CharacterColor.Blue)
		{
			if (CharactersDataSet.Instance.AllRareBlueCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Rare && _characterColor == Characters.CharacterColor.Green)
		{
			if (CharactersDataSet.Instance.AllRareGreenCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Epic && _characterColor == Characters.CharacterColor.Red)
		{
			if (CharactersDataSet.Instance.AllEpicRedCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Epic && _characterColor == Characters.CharacterColor.Blue)
		{
			if (CharactersDataSet.Instance.AllEpicBlueCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Epic && _characterColor == Characters.CharacterColor.Green)
		{
			if (CharactersDataSet.Instance.AllEpicGreenCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Legendary)
		{
			if (CharactersDataSet.Instance.AllLegendaryCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
		else if (_characterType == Characters.CharacterType.Master)
		{
			if (CharactersDataSet.Instance.AllMasterCharactersUnlocked())
			{
				SetAsComplete();
			}
			else
			{
				SetAsIncomplete();
			}
		}
	}

	/// <summary>
	/// The highlight is optional and only toggled when assigned. The coin and its text return to
	/// opaque white.
	/// </summary>
	private void SetAsComplete()
	{
		if (_highlight != null)
		{
			_highlight.enabled = true;
		}
		_coinImage.color = Color.white;
		_coinValueText.color = Color.white;
	}

	private void SetAsIncomplete()
	{
		if (_highlight != null)
		{
			_highlight.enabled = false;
		}
		// The same white at 25% alpha marks the reward as not yet earned.
		_coinImage.color = new Color(1f, 1f, 1f, .25f);
		_coinValueText.color = new Color(1f, 1f, 1f, .25f);
	}
}
