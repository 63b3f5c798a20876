/*
 * Turns on a character reward entry, updates its cube from the character, and shows the
 * character's id and type.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItemCharacter : MonoBehaviour
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _characterName;
    [SerializeField]
    private Text _characterType;
    [SerializeField]
    private Image _characterImage;
    [SerializeField]
    private Sprite[] _characterImagePossibilities;
    [SerializeField]
    private MagicCube _magicCube;

    public void Activate(Characters.CharacterData pCharacter, bool pShowCounter)
    {
        gameObject.SetActive(true);

        _magicCube.UpdateCube(pCharacter);

        _characterName.text = pCharacter.id;
        // The enum name itself becomes the shown text.
        _characterType.text = pCharacter.characterType.ToString();
    }
}
