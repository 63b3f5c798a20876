/*
 * Singleton popup that offers one chest per color for a given rarity and passes the chosen one to
 * a purchase button. Show fills the three ChestImage entries as Red, Green and Blue, raises the
 * shared MenusController.FRONT_INDEX and sorts its canvas at that index, and Hide lowers the index
 * again. Toggle changes call ValidateSelection, which hands the first toggled chest to the
 * purchase button and enables the button only while a toggle is on.
 */
using UnityEngine;
using Characters;
using UnityEngine.UI;

public class ChestPurchasesPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private ChestItemButtom _chestItemButton;

    [SerializeField]
    private ChestImage[] _buttons;

    [SerializeField]
    private Canvas _canvas;


    private bool _displayed;

    private static ChestPurchasesPopup _instance;
    public static ChestPurchasesPopup Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        // Hides at startup. Since _displayed is still false here, FRONT_INDEX is not decremented.
        _instance.Hide();
    }

    public void OnCloseButtonPressed()
    {
        Hide();
    }

    public void Hide()
    {
        // Decrements only when shown, so repeated Hide calls keep FRONT_INDEX balanced with the
        // single increment in Show.
        if (_displayed)
        {
            MenusController.FRONT_INDEX--;
        }

        _displayed = false;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _container.SetActive(false);
    }

    public void OnPurchaseCompleted()
    {
        Hide();

        StoreManager.Instance.HideStores();
        NotificationPopup.Instance.Hide();
    }

    public void Show(CharacterType pType)
    {
        _chestItemButton.OnPurchaseCompleted = OnPurchaseCompleted;

        _displayed = true;
        MenusController.FRONT_INDEX++;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _container.SetActive(true);
        // Expects at least three entries in _buttons, and this order fixes which color each toggle
        // stands for.
        _buttons[0].UpdateCube(CharacterColor.Red, pType);
        _buttons[1].UpdateCube(CharacterColor.Green, pType);
        _buttons[2].UpdateCube(CharacterColor.Blue, pType);
        ValidateSelection();
    }

    public void OnSelectedValueChange(bool pValue)
    {
        ValidateSelection();
    }

    private void ValidateSelection()
    {
        bool thereIsSomethingSelected = false;

        // Stops at the first toggle that is on, so when several are on, the earliest in _buttons
        // goes to the purchase button.
        for (int i = 0; i < _buttons.Length; i++)
        {
            if (_buttons[i].GetComponent<Toggle>().isOn)
            {
                _chestItemButton.InitChestItemButton(_buttons[i].ChestCharacterColor, _buttons[i].ChestCharacterType);
                thereIsSomethingSelected = true;
                break;
            }
        }

        if (thereIsSomethingSelected)
        {
            _chestItemButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            _chestItemButton.GetComponent<Button>().interactable = false;
        }
    }
}
