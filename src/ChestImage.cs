/*
 * Shows a cube sprite for one color and rarity pair, chosen from the MagicCube config list, with
 * optional localized color and rarity labels. UpdateCube stores the pair, which the public getters
 * then expose. Awake applies the pair set in the inspector when _updateOnAwake is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;

public class ChestImage : MonoBehaviour {

    [SerializeField]
    private MagicCube _cubesData;

    [SerializeField]
    private Image _cubeImage;

    [SerializeField]
    private CharacterColor _characterColor;

    [SerializeField]
    private CharacterType _characterType;

    [SerializeField]
    private bool _updateOnAwake;
  
    [SerializeField]
    private Text _colorLabelText;

    [SerializeField] 
    private Text _rarityLabelText;

    public CharacterColor ChestCharacterColor { get { return _characterColor; } }
    public CharacterType ChestCharacterType { get { return _characterType; } }

    private void Awake()
    {
        if (_updateOnAwake)
        {
            UpdateCube(_characterColor, _characterType);
        }
    }

	public void UpdateCube (CharacterColor pColor, CharacterType pType) {

        if (_colorLabelText != null)
        {
            // Builds the translation key from the color name, so Red gives "SINGLE_RED". A label
            // left unassigned is skipped.
            _colorLabelText.text = LocalizationManager.Instance.GetTranslation("SINGLE_" + pColor.ToString().ToUpper());
        }

        if (_rarityLabelText!=null)
        {
            _rarityLabelText.text = pType.ToString();
        }

        _characterColor = pColor;
        _characterType = pType;

        // The first config whose color and type both match wins. With no match, the image keeps
        // its previous sprite.
        for (int i = 0; i != _cubesData.Configs.Length; i++)
        {
            if((_cubesData.Configs[i].color == pColor) && (_cubesData.Configs[i].type == pType))
            {
                _cubeImage.sprite = _cubesData.Configs[i].sprite;
                break;
            }
        }
    }
}
