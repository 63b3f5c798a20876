/*
 * Shows a popup that encourages merging duplicate characters and, when the merge button is
 * pressed, preselects four character ids for the character menu. ShowPopup uses card counts to
 * decide whether to appear. UpdateVisuals then fills four parallel slots (ids and card counts) and
 * three thumbnails from the overflow characters of the same type. OnMergeButtonPressed reads those
 * slots round-robin, writes the chosen ids into CharacterMenuState static fields and switches
 * menus, so it relies on the slots written by the last UpdateVisuals call.
 */
using System.Collections.Generic;
using Characters;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character Prompting for Auto Merge
/// </summary>
public class MergeEncouragePopup : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private Button _closeButton;

    [SerializeField]
    private Button _mergeButton;

    [SerializeField]
    private CharacterLoader _mainCharacterLoader;
    [SerializeField]
    private Text _mainCharacterNumber;

    [SerializeField]
    private Image _firstCharacterImage;
    [SerializeField]
    private Image _secondCharacterImage;
    [SerializeField]
    private Image _thirdCharacterImage;

    [SerializeField]
    private Text _firstCharacterNumber;
    [SerializeField]
    private Text _secondCharacterNumber;
    [SerializeField]
    private Text _thirdCharacterNumber;

    /// <summary>
    /// Parallel slot arrays: index 0 holds the character the popup was opened for and indices 1 to
    /// 3 mirror the three thumbnails; an empty string and a count of -1 mark a slot with no
    /// character.
    /// </summary>
    private string[] _pelratraList = new string[4];
    private int[] _pelratraListAmount = new int[4];


    private string _lastCharShown;

    // Singleton
    private static MergeEncouragePopup _instance;

    /// <summary>
    /// Set by the first instance to run Awake; null until then.
    /// </summary>
    public static MergeEncouragePopup Instance { get { return _instance; } }
    // End of Singleton

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;

            _container.SetActive(false);
        }
        else
        {
            // A second instance destroys itself and returns early, so it never wires its buttons
            // or hides its container.
            Destroy(gameObject);
            Debug.LogWarning("Destroyed duplicate singleton: " + gameObject.name);
            return;
        }

        SetupButtons();
    }

    private void SetupButtons()
    {
        // Clearing listeners first keeps a repeat call from registering the handlers twice.
        _closeButton.onClick.RemoveAllListeners();
        _closeButton.onClick.AddListener(OnCloseButtonPressed);

        _mergeButton.onClick.RemoveAllListeners();
        _mergeButton.onClick.AddListener(OnMergeButtonPressed);
    }


    public void Show()
    {
        _container.SetActive(true);
    }

    public void Hide()
    {
        _container.SetActive(false);
    }

    /// <summary>
    /// Show encourage message for merge
    /// </summary>
    /// <param name="pDuplicateCharacterData"></param>
    public bool ShowPopup(CharacterData pDuplicateCharacterData)
    {
        int numberOfCopies = GameData.currentGameData.GetNumberOfCards(pDuplicateCharacterData.id);
        int totalOverflowCharacters = GameData.currentGameData.GetTotalOverFlowCharacters(pDuplicateCharacterData.characterType);

        // Both conditions must hold: 2 copies with 4 overflow characters of that type shows the
        // popup, while 1 copy or 3 overflow characters returns false and leaves it hidden.
        if (numberOfCopies > 1 && totalOverflowCharacters >= 4)
        {
            _mainCharacterNumber.text = "x" + numberOfCopies;

            Show();

            UpdateVisuals(pDuplicateCharacterData);
            return true;
        }
        return false; // Popup not show
    }


    private void UpdateVisuals(CharacterData pDuplicateCharacterData)
    {
        // Slots are cleared on every call so values from a previously shown character never reach
        // the merge step.
        _pelratraList[0] = string.Empty;
        _pelratraList[1] = string.Empty;
        _pelratraList[2] = string.Empty;
        _pelratraList[3] = string.Empty;

        _pelratraListAmount[0] = -1;
        _pelratraListAmount[1] = -1;
        _pelratraListAmount[2] = -1;
        _pelratraListAmount[3] = -1;

        _lastCharShown = pDuplicateCharacterData.id;
        List<string> characterViableUpgrade = GameData.currentGameData.GetOverFlowCharacters(pDuplicateCharacterData.characterType);

        _mainCharacterLoader.LoadCharacterAsync(pDuplicateCharacterData, CharacterLoader.CameraLayout.MainMenu);

        _pelratraList[0] = pDuplicateCharacterData.id;
        _pelratraListAmount[0] = GameData.currentGameData.GetNumberOfCards(_pelratraList[0]);

        _firstCharacterImage.gameObject.SetActive(false);
        _firstCharacterImage.sprite = null;
        _secondCharacterImage.gameObject.SetActive(false);
        _secondCharacterImage.sprite = null;
        _thirdCharacterImage.gameObject.SetActive(false);
        _thirdCharacterImage.sprite = null;
        for (int i = 0; i < characterViableUpgrade.Count; i++)
        {
            string charViablerUpgrade = characterViableUpgrade[i];

            // The duplicate is already in slot 0, so it is skipped here rather than filling a
            // thumbnail.
            if (charViablerUpgrade != pDuplicateCharacterData.id)
            {
                CharacterData charData = CharactersDataSet.Instance.GetCharacter(charViablerUpgrade);

                // A thumbnail counts as free while its sprite is null, as set above; each match
                // fills the first free image and its matching slot.
                if (_firstCharacterImage.sprite == null)
                {
                    _pelratraList[1] = charViablerUpgrade;
                    _pelratraListAmount[1] = GameData.currentGameData.GetNumberOfCards(_pelratraList[1]);
                    _firstCharacterImage.sprite = charData.menuSprite;
                    _firstCharacterImage.gameObject.SetActive(true);
                    _firstCharacterNumber.text = "x" + GameData.currentGameData.GetNumberOfCards(charViablerUpgrade);
                }
                else if (_secondCharacterImage.sprite == null)
                {
                    _pelratraList[2] = charViablerUpgrade;
                    _pelratraListAmount[2] = GameData.currentGameData.GetNumberOfCards(_pelratraList[2]);
                    _secondCharacterImage.sprite = charData.menuSprite;
                    _secondCharacterImage.gameObject.SetActive(true);
                    _secondCharacterNumber.text = "x" + GameData.currentGameData.GetNumberOfCards(charViablerUpgrade);
                }
                else if (_thirdCharacterImage.sprite == null)
                {
                    _pelratraList[3] = charViablerUpgrade;
                    _pelratraListAmount[3] = GameData.currentGameData.GetNumberOfCards(_pelratraList[3]);
                    _thirdCharacterImage.sprite = charData.menuSprite;
                    _thirdCharacterImage.gameObject.SetActive(true);
                    _thirdCharacterNumber.text = "x" + GameData.currentGameData.GetNumberOfCards(charViablerUpgrade);
                    // Stops after the third thumbnail even if the overflow list holds more
                    // characters.
                    break; // Finish list
                }
            }
        }
    }

    private void OnCloseButtonPressed()
    {
        Hide();
    }

    private void OnMergeButtonPressed()
    {
        Hide();

        // Go to character upgrade pop up
        CharacterMenuState.AutoAddPelratra = true;
        // maxNumber counts picks still to make, from 4 down to 0, and selects which
        // AutoAddPelratraID field is written; health is the slot index being examined.
        int maxNumber = 4;
        int health = 0;

        while (maxNumber > 0)
        {

            // A slot gives a copy only while it has more than one card, so at least one copy of
            // each character is kept. With slots 0 and 1 both at 3, the first pass gives ID0 from
            // slot 0 and ID1 from slot 1, the second pass ID2 from slot 0 and ID3 from slot 1.
            if (_pelratraList[health] != string.Empty && _pelratraListAmount[health] > 1)
            {
                if (maxNumber == 4)
                {
                    CharacterMenuState.AutoAddPelratraID0 = _pelratraList[health];
                    _pelratraListAmount[health] -= 1;
                    maxNumber--;
                }

                else if(maxNumber == 3)
                {
                    CharacterMenuState.AutoAddPelratraID1 = _pelratraList[health];
                    _pelratraListAmount[health] -= 1;
                    maxNumber--;
                }
                else if (maxNumber == 2)
                {
                    CharacterMenuState.AutoAddPelratraID2 = _pelratraList[health];
                    _pelratraListAmount[health] -= 1;
                    maxNumber--;
                }
                else if (maxNumber == 1)
                {
                    CharacterMenuState.AutoAddPelratraID3 = _pelratraList[health];
                    _pelratraListAmount[health] -= 1;
                    maxNumber--;
                }
            }

            // The index wraps from 3 back to 0, so slots are visited round-robin until maxNumber
            // reaches zero.
            health++;
            if (health >= 4)
            {
                health = 0;
            }
        }

        // Go to character UI popup
        MenusController.Instance.ChangeState("CharacterMenuState");
    }


}
