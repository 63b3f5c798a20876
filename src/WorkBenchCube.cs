/*
 * Shows one workbench slot, either empty or holding a character with its type label and cube
 * picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkBenchCube : MonoBehaviour
{
    [SerializeField] private MagicCube _cubesData;
    [SerializeField] private Image _cubeSprite;
    [SerializeField] private GameObject _emptyObject;
    [SerializeField] private GameObject _busyObject;
    [SerializeField] private Text _characterType;

    private Characters.CharacterData _data;

    /// <summary>
    /// Null shows the empty slot and keeps any earlier _data. Otherwise the label key is SINGLE_
    /// plus the upper-cased type, so a type Abc gives SINGLE_ABC. The first config that matches
    /// both color and type sets the sprite; with no match the sprite is left as it was.
    /// </summary>
    public void Initilize(Characters.CharacterData pData = null)
    {
        if(pData == null)
        {
            _emptyObject.SetActive(true);
            _busyObject.SetActive(false);
        }
        else
        {
            _data = pData;
            _emptyObject.SetActive(false);
            _busyObject.SetActive(true);
            
            string characterTypeKey = "SINGLE_" + pData.characterType.ToString().ToUpper();
            string characterTypeText = LocalizationManager.Instance.GetTranslation(characterTypeKey);
            _characterType.text = characterTypeText;
            for (int i = 0; i != _cubesData.Configs.Length; i++)
            {
                if (_cubesData.Configs[i].color == pData.colorType &&
                    _cubesData.Configs[i].type == pData.characterType)
                {
                    _cubeSprite.sprite = _cubesData.Configs[i].sprite;
                    break;
                }
            }
        }
    }
}
