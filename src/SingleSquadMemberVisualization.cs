/*
 * Draws one squad slot as an empty frame, a dead frame, or the character's menu sprite with an
 * optional colour frame and a selection border. UpdateSquadMemberVisualization sets the slot from
 * a character id and stores that character's data, and SetInactive marks the slot empty.
 * KillCharacter and SelectCharacter switch an occupied slot to dead or selected, using the data
 * already stored. All of these except SelectCharacter first turn off the colour frames and the
 * border; SelectCharacter only adds to the current look.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;

public class SingleSquadMemberVisualization : MonoBehaviour
{

    [SerializeField]
    private Image _characterImage;
    [SerializeField]
    private Image _frame;
    [SerializeField]
    private Sprite _normalFrame;
    [SerializeField]
    private Sprite _selectedFrame;
    [SerializeField]
    private Sprite _deadFrame;
    [SerializeField]
    private Sprite _emptyFrame;
    [SerializeField]
    private GameObject _selectedBorder;
    [SerializeField]
    private GameObject[] _colorFrames;

    /// <summary>
    /// This is true after any UpdateSquadMemberVisualization call, dead or alive, and false only
    /// after SetInactive. KillCharacter leaves it set.
    /// </summary>
    private bool _active;

    private CharacterData _data;

    public bool HasACharacter { get { return _active; } }

    public void UpdateSquadMemberVisualization(string pCharacterId, bool pAlive, bool pIsSelcted)
    {
        DisableAllColorFrames();
        _selectedBorder.SetActive(false);

        _active = true;

        // _data is loaded on this path too, so SelectCharacter on a slot that was first shown dead
        // reads the current character's data.
        if (!pAlive)
        {
            _data = CharactersDataSet.Instance.GetCharacter(pCharacterId);
            _characterImage.enabled = false;
            _frame.gameObject.SetActive(true);
            _frame.sprite = _deadFrame;
        }
        else
        {

            // The selected and unselected branches differ only in turning on the selection border.
            if (pIsSelcted)
            {
                _data = CharactersDataSet.Instance.GetCharacter(pCharacterId);

                _characterImage.sprite = _data.menuSprite;
                _characterImage.enabled = true;
                _frame.gameObject.SetActive(false);
                if (_data.colorType != CharacterColor.None)
                {
                    // _colorFrames is indexed by the enum's integer value, so its order must
                    // follow CharacterColor. A null entry at a colour index that is used throws
                    // here, even though DisableAllColorFrames skips nulls.
                    _colorFrames[(int)_data.colorType].SetActive(true);
                }
                _selectedBorder.SetActive(true);
            }
            else
            {
                _data = CharactersDataSet.Instance.GetCharacter(pCharacterId);

                _characterImage.sprite = _data.menuSprite;
                _characterImage.enabled = true;
                _frame.gameObject.SetActive(false);
                if (_data.colorType != CharacterColor.None)
                {
                    _colorFrames[(int)_data.colorType].SetActive(true);
                }
            }
        }
    }

    void DisableAllColorFrames()
    {
        for (int i = 0; i < _colorFrames.Length; i++)
        {
            if(_colorFrames[i] != null)
            {
                _colorFrames[i].SetActive(false);
            }
        }
    }

    public void SetInactive()
    {
        DisableAllColorFrames();
        _selectedBorder.SetActive(false);
        _active = false;
        _frame.gameObject.SetActive(true);
        _frame.sprite = _emptyFrame;
        _characterImage.enabled = false;
    }

    public void KillCharacter()
    {
        DisableAllColorFrames();
        _selectedBorder.SetActive(false);
        _frame.gameObject.SetActive(true);
        _characterImage.enabled = false;
        _frame.sprite = _deadFrame;
    }

    /// <summary>
    /// Indexes _colorFrames with the same NONE check as UpdateSquadMemberVisualization.
    /// </summary>
    public void SelectCharacter()
    {
        // The sprite shown is whatever the last UpdateSquadMemberVisualization set. On a slot that
        // was never filled, _data is null and no colour frame is shown.
        _characterImage.enabled = true;
        _frame.gameObject.SetActive(false);
        if (_data != null && _data.colorType != CharacterColor.None)
        {
            _colorFrames[(int)_data.colorType].SetActive(true);
        }
        _selectedBorder.SetActive(true);
    }
}
