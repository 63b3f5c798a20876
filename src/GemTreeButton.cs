/*
 * Shows the gem bonus for collecting all characters of one rarity. On Awake it finds the Gem image
 * and TextLabel children, fills the label with the bonus from BackendGameData, and hooks the
 * Button to a localized explanation shown through TalkingPelratraPromptsScreen. UpdateStatus shows
 * or hides the gem based on a PlayerPrefs flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GemTreeButton : MonoBehaviour
{
	private const string GEM_NAME = "Gem";
	private const string EMPTY_GEM_NAME = "EmptyGem";
	private const string TEXT_LABEL_NAME = "TextLabel";
	private const string BONUS_TEXT = "GEM_TREE_BONUS";
	private const string REGULAR_STRING = "GEM_TREE_TEXT";

	/// <summary>
	/// Cast from CharacterType by underlying value, so the member order must follow that enum; the
	/// member name goes into the text as a format argument.
	/// </summary>
	private enum TextColor
	{
		None, lightblue, cyan, green, yellow, grey
	}

	[SerializeField]
	private Characters.CharacterType _characterType;
	private Button _button;
	private Image _gemImage;
	private Text _labelText;

	void Awake()
	{
		AssignCorrectVariables();
		AssignCorrectCoinValue();
		AssignButtonCallback();
	}

	private void AssignCorrectVariables()
	{
		_gemImage = transform.Find(GEM_NAME).GetComponent<Image>();
		_labelText = transform.Find(TEXT_LABEL_NAME).GetComponent<Text>();
		_button = GetComponent<Button>();
	}

	private void AssignCorrectCoinValue()
	{
		string translated = LocalizationManager.Instance.GetTranslation(BONUS_TEXT);
		// The bonus is read with the same backend key as in OnButtonClicked, so the label and the
		// prompt show the same number.
		_labelText.text = string.Format(translated, BackendGameData.Instance.GetIntKey(_characterType, BackendGameData.Variables.COLLECTING_ALL_BONUS, 1).ToString());
	}

	private void AssignButtonCallback()
	{
		_button.onClick.AddListener(OnButtonClicked);
	}

	void OnButtonClicked()
	{
		string finalString = string.Empty;
		TextColor type = (TextColor)_characterType;

		string translated = LocalizationManager.Instance.GetTranslation(REGULAR_STRING);

		string mutiString = "MULTIPLE_" + _characterType.ToString().ToUpper();
		
		string translatedMultiple = LocalizationManager.Instance.GetTranslation(mutiString);

		// Format arguments: {0} is the translated plural type name, {1} the bonus amount and {2}
		// the local enum name.
		finalString = string.Format(translated, translatedMultiple, BackendGameData.Instance.GetIntKey(_characterType, BackendGameData.Variables.COLLECTING_ALL_BONUS, 1).ToString(), type.ToString() );

		string[] conversation = new string[1] { finalString };
		Characters.VisualCharacter.CharacterFidgets[] fidgets = new Characters.VisualCharacter.CharacterFidgets[1] { Characters.VisualCharacter.CharacterFidgets.None };

		TalkingPelratraPromptsScreen.Instance.ShowConversation(conversation, false, fidgets);
	}

	public void UpdateStatus()
	{
		// The key is built from the type name, so Epic gives DIAMOND_COLLECTED_REWARD_EPIC. Only a
		// stored 1 counts as unlocked, and a missing key reads as 0.
		string key = "DIAMOND_COLLECTED_REWARD_" + _characterType.ToString().ToUpper();
		bool unlocked = PlayerPrefs.GetInt(key, 0) == 1;

		if (unlocked)
		{
			_gemImage.enabled = true;
		}
		else
		{
			_gemImage.enabled = false;
		}
	}
}
