/*
 * Fills the banner title from the selected character's rarity instead of from character data. It
 * leaves the description empty and reports that it has no explanation.
 */
using Rays;

/// <summary>
/// Initial boost banner.
/// </summary>
public class InitialBoostBanner : Banner
{
	/// <summary>
	/// Has this banner has an explanation text?
	/// </summary>
	public override bool HasExplanation()
	{
		return false;
	}

	/// <summary>
	/// Updates the texts.
	/// </summary>
	public override void UpdateTexts()
	{
		// The base class's id lookup is replaced, so this banner never reads its character id.
		if (_titleText != null)
		{
			_titleText.text = GetTitleText();
		}

		if(_descriptionText != null)
		{
			_descriptionText.text = string.Empty;
		}
	}

	/// <summary>
	/// Gets the title text.
	/// </summary>
	/// <returns>The title text.</returns>
	private string GetTitleText()
	{
		// Each rarity maps to its own localization key. Any type not listed here gets the fixed
		// word "Boost".
		Characters.CharacterType characterType = GameData.currentGameData.SelectedCharacter.characterType;
		if (characterType == Characters.CharacterType.Base)
		{
			return LocalizationManager.Instance.GetTranslation("BASE_BOOST");
		}
		else if (characterType == Characters.CharacterType.Common)
		{
			return LocalizationManager.Instance.GetTranslation("COMMON_BOOST");
		}
		else if (characterType == Characters.CharacterType.Rare)
		{
			return LocalizationManager.Instance.GetTranslation("RARE_BOOST");
		}
		else if (characterType == Characters.CharacterType.Epic)
		{
			return LocalizationManager.Instance.GetTranslation("EPIC_BOOST");
		}
		else if (characterType == Characters.CharacterType.Legendary)
		{
			return LocalizationManager.Instance.GetTranslation("LEGENDARY_BOOST");
		}
		else if (characterType == Characters.CharacterType.Master)
		{
			return LocalizationManager.Instance.GetTranslation("MASTER_BOOST");
		}
		else
		{
			return "Boost";
		}
	}
}
