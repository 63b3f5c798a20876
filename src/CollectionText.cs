/*
 * Shows an unlocked / total character count for a game mode in its Text, such as "3 / 12".
 * Initialize picks which rarities count for the mode, then queries CharactersDataSet once for all
 * characters and once for unlocked characters of each rarity.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionText : MonoBehaviour 
{
	private Text _text;

	void Awake()
	{
		SetText();
	}

	/// <summary>
	/// Fetches the Text lazily, so Initialize still works if it runs before this object's Awake.
	/// </summary>
	private void SetText()
	{
		if (_text == null)
		{
			_text = gameObject.GetComponent<Text>();
		}
	}

	public void Initialize(Rays.GameMode pGameMode)
	{
		SetText();
		int numberOfAvailableCharacters = 0;
		int numberOfUnlockedCharacters = 0;

		switch (pGameMode)
		{
		// The starter mode is fixed at 1 / 1 without querying the data set.
		case Rays.GameMode.MissionStarter:
			numberOfAvailableCharacters = 1;
			numberOfUnlockedCharacters = 1;
			break;
		case Rays.GameMode.MissionEasy:
			numberOfAvailableCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All, Characters.CharacterType.Common).Count;
			numberOfUnlockedCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Common).Count;
			break;
		case Rays.GameMode.MissionMedium:
			numberOfAvailableCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All, Characters.CharacterType.Rare).Count;
			numberOfUnlockedCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Rare).Count;
			break;
		// Hard mode totals three rarities: 10 Epic, 4 Legendary and 2 Master give 16 available.
		case Rays.GameMode.MissionHard:
			numberOfAvailableCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All, Characters.CharacterType.Epic).Count;
			numberOfUnlockedCharacters = CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Epic).Count;
			numberOfAvailableCharacters += CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All, Characters.CharacterType.Legendary).Count;
			numberOfUnlockedCharacters += CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Legendary).Count;
			numberOfAvailableCharacters += CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.All, Characters.CharacterType.Master).Count;
			numberOfUnlockedCharacters += CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Master).Count;
			break;
		}

		// Modes not listed in the switch keep both counts at zero and show 0 / 0.
		_text.text = numberOfUnlockedCharacters.ToString() + " / " + numberOfAvailableCharacters.ToString();
	}
}
