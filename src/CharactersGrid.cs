/*
 * Builds and manages a scrollable set of CharacterButton objects and turns their taps into one
 * selection event. Buttons either come from those already under this object, each initialized from
 * its own name, or are pooled copies of a template prefab filled from a data list. Each button
 * reports taps to OnCharacterSelectedButtonPressed, which marks the matching button, clears the
 * others unless multiple selection is on, and forwards the data to OnCharacterSelected.
 * Programmatic selections also start CenterGrid, which waits for layout and then scrolls the
 * chosen button to the panel's center.
 */
using UnityEngine;
using UnityEngine.UI;
using Characters;
using System.Collections.Generic;
using System.Collections;

public class CharactersGrid : MonoBehaviour
{
    public bool useStaticCharacters = true;

    [SerializeField]
    private CharacterButton _buttonReference;
    [SerializeField]
    private Transform _gridParent;
    [SerializeField]
    private bool _multipleSelection;
    [SerializeField]
    private ScrollRect _scrollView;

    /// <summary>
    /// Cached on first static initialization and reused afterwards, so buttons added under the grid
    /// later are not picked up.
    /// </summary>
    private CharacterButton[] _characterButtonsArray;

    private System.Action<Characters.CharacterData> _onCharacterSelected;
    private List<CharacterButton> _characterButtons;
    private bool _disableSelection;
    /// <summary>
    /// Set just before CenterGrid starts; it and AdjustSize read it after their waits.
    /// </summary>
    private CharacterButton _buttonToCenter;

    public System.Action<Characters.CharacterData> OnCharacterSelected
    {
        get { return _onCharacterSelected; }
        set { _onCharacterSelected = value; }
    }

    public bool DisableSelection
    {
        get{ return _disableSelection; }
        set{ _disableSelection = value; }
    }

    private void Awake()
    {
        // The list is created here, so the public methods that loop over it expect Awake to have
        // run.
        if (_characterButtons == null)
        {
            _characterButtons = new List<CharacterButton>();
        }
    }

    public bool SelectOption(string pId)
    {
        for (int a = 0; a < _characterButtons.Count; a++)
        {
            // Disabled buttons are skipped; returns false when no enabled button has the id.
            if (_characterButtons[a].Data.id == pId && !_characterButtons[a].Disabled)
            {
                OnCharacterSelectedButtonPressed(_characterButtons[a].Data);
                _buttonToCenter = _characterButtons[a];
                StartCoroutine(CenterGrid());
                return true;
            }
        }
        return false;
    }

    public void SelectFirstOption()
    {
        for (int a = 0; a < _characterButtons.Count; a++)
        {
            // Picks the first button whose character is alive and enabled; if there is none,
            // nothing is selected and the grid does not move.
            if (GameData.currentGameData.GetCharacterAliveData(_characterButtons[a].Data.id).IsAlive
                && !_characterButtons[a].Disabled)
            {
                OnCharacterSelectedButtonPressed(_characterButtons[a].Data);
                _buttonToCenter = _characterButtons[a];
                StartCoroutine(CenterGrid());
                return;
            }
        }
    }

    public void LoadCharacters(List<CharacterData> pCharacters)
    {
        for (int a = 0; a < pCharacters.Count; a++)
        {
            // With static characters the list's contents are not used: the buttons already under
            // this object are rebuilt from their own names.
            if (!useStaticCharacters)
            {
                GetButton().Initialize(pCharacters[a]);
            }
            else
            {
                InitializeStaticCharacters();
            }
        }
    }

    public void UpdateCharactersState()
    {
        for (int a = 0; a < _characterButtons.Count; a++)
        {
            if (!_characterButtons[a].IsFree)
            {
                _characterButtons[a].UpdateComponent();
            }
        }
    }

    public void DisableAllUnlockedCharacters()
    {
        for (int a = 0; a < _characterButtons.Count; a++)
        {
            _characterButtons[a].DisableUnlocked();
        }
    }

    public void EnableCharacters(TypeFilter pRarity)
    {
        for (int a = 0; a < _characterButtons.Count; a++)
        {
            _characterButtons[a].EnableUnlocked(pRarity);
        }
    }

    private void InitializeStaticCharacters()
    {
        if (_characterButtonsArray == null)
        {
            _characterButtonsArray = gameObject.GetComponentsInChildren<CharacterButton>();
        }

        // Cleared before refilling so repeated calls do not add the same buttons twice.
        _characterButtons.Clear();

        for (int a = 0; a != _characterButtonsArray.Length; a++)
        {
            _characterButtonsArray[a].Initialize();
            _characterButtonsArray[a].OnCharacterSelected = OnCharacterSelectedButtonPressed;

            _characterButtons.Add(_characterButtonsArray[a]);
        }
    }

    private CharacterButton GetButton()
    {
        // Reuses the first free button and instantiates a new one only when every pooled button is
        // in use.
        for (int a = 0; a != _characterButtons.Count; a++)
        {
            if (_characterButtons[a].IsFree)
            {
                return _characterButtons[a];
            }
        }

        return AddNewButton();
    }

    private CharacterButton AddNewButton()
    {
        GameObject _button = (GameObject)Instantiate(_buttonReference.gameObject);
        _button.transform.SetParent(_gridParent);
        // Reparenting keeps world scale by default, so local scale is reset to make the copy match
        // its siblings.
        _button.transform.localScale = Vector3.one;
        CharacterButton _characterButton = _button.GetComponent<CharacterButton>();
        _characterButton.OnCharacterSelected = OnCharacterSelectedButtonPressed;

        _characterButtons.Add(_characterButton);

        return _characterButton;
    }

    private void OnCharacterSelectedButtonPressed(CharacterData pData)
    {
        if (!_disableSelection)
        {
            for (int a = 0; a != _characterButtons.Count; a++)
            {
                // Buttons are matched by CharacterData reference, not id; a matching but disabled
                // button falls into the else branch and may be unselected.
                if (_characterButtons[a].Data == pData && !_characterButtons[a].Disabled)
                {
                    _characterButtons[a].SelectButton();

                    // If several enabled buttons share the same data, the event fires once for
                    // each.
                    if (_onCharacterSelected != null)
                    {
                        _onCharacterSelected(pData);
                    }
                }
                else
                {
                    if (!_multipleSelection)
                    {
                        _characterButtons[a].UnSelectButton();
                    }
                }
            }
        }
    }

    private void UnSelectAllButtons()
    {
        for (int a = 0; a != _characterButtons.Count; a++)
        {
            _characterButtons[a].UnSelectButton();
        }
    }

    public void UpdateSelection(List<string> pCharacters, bool pAdditive = false)
    {
        // Without pAdditive every marker is cleared first; with it, existing markers stay and the
        // listed ids are only added.
        if (!pAdditive)
        {
            UnSelectAllButtons();
        }

        for (int a = 0; a != pCharacters.Count; a++)
        {
            if (_characterButtons != null)
            {
                for (int b = 0; b != _characterButtons.Count; b++)
                {
                    if (_characterButtons[b] != null)
                    {
                        if (_characterButtons[b].Data != null)
                        {
                            if (_characterButtons[b].Data.id == pCharacters[a])
                            {
                                _characterButtons[b].SelectButton();
                            }
                        }
                        else
                        {
                            Debug.LogError("Error on character data");
                        }
                    }
                    else
                    {
                        Debug.LogError("Error on character button");
                    }
                }
            }
        }
    }

    public bool SelectCharacter(string pCharacter, bool pAdditive)
    {
        if (!pAdditive)
        {
            UnSelectAllButtons();
        }

        for (int a = 0; a != _characterButtons.Count; a++)
        {
            // Only the first button with the id is marked.
            if (_characterButtons[a].Data.id == pCharacter)
            {
                _characterButtons[a].SelectButton();
                return true;
            }
        }
        return false;
    }

    private void ResetComponent()
    {
        if (_characterButtons == null)
        {
            _characterButtons = new List<CharacterButton>();
        }

        for (int a = 0; a != _characterButtons.Count; a++)
        {
            _characterButtons[a].ResetButton();
        }
    }

    public void ChangeToMergeMode(CharacterData pData)
    {
        for (int a = 0; a != _characterButtons.Count; a++)
        {
            if (_characterButtons[a].Data == pData)
            {
                // The lowered count makes UnSelectButton leave this button's marker on.
                _characterButtons[a].ReduceNumberOfItems();
            }
        }
    }

    private IEnumerator AdjustSize()
    {
        // Hiding the grid for one physics step and showing it again makes its layout rebuild
        // before the target's position is read.
        _gridParent.gameObject.SetActive(false);
        yield return new WaitForFixedUpdate();
        _gridParent.gameObject.SetActive(true);
        CenterToButton(_buttonToCenter.gameObject.GetComponent<RectTransform>());
    }

    private IEnumerator CenterGrid()
    {
        // Ten frame ends give layout groups time to place the buttons before their positions are
        // used.
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        // Stops scroll inertia so leftover velocity does not drift away from the centered
        // position.
        _scrollView.StopMovement();
        CenterToButton(_buttonToCenter.gameObject.GetComponent<RectTransform>());
    }

    private void CenterToButton(RectTransform _buttonTransform)
    {
        RectTransform _target = _buttonTransform;
        RectTransform _panel = _scrollView.gameObject.GetComponent<RectTransform>();
        ScrollRect _scrollRect = _scrollView;
        RectTransform _content = _scrollRect.content;

        // Example: with the panel center at world y 0 and the button at y -300, the difference is
        // 300, so the content moves up 300 and brings the button to the center; x is forced to 0
        // in world and local space so only vertical scrolling happens.
        Vector3 _panelCenter = _panel.transform.position + (Vector3)_panel.rect.center;
        Vector3 _targetPosition = _target.transform.position;

        Vector3 _difference = _panelCenter - _targetPosition;
        _difference.z = 0;

        Vector3 _r = _content.transform.position + _difference;
        _r.x = 0;
        _content.transform.position = _r;
        _content.transform.localPosition = new Vector3(0f, _content.transform.localPosition.y, _content.transform.localPosition.z);

        // Re-setting the normalized position clamped to 0..1 pulls content back inside the scroll
        // range when the button sits near either end.
        _scrollView.verticalNormalizedPosition = Mathf.Clamp01(_scrollView.verticalNormalizedPosition);
    }
}
