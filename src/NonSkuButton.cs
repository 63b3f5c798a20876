/*
 * Button for an offer not tied to an SKU. LoadInformation fills the localized title and
 * description, the cost text and the currency icon, stores two callbacks and sets whether the
 * button is interactable. A click calls the press callback, then reports completion as successful.
 * No inventory is charged here.
 */
using UnityEngine;
using UnityEngine.UI;
using Monetization;
using System;

public class NonSkuButton : MonoBehaviour
{
    private int _purchaseCost;
    private InventoryItemType _costType;

    [SerializeField]
    private Text _costText; //Text where price is shown

    [SerializeField]
    private Text _titleText; //Title

    [SerializeField]
    private Text _descriptionText; //Description

    [SerializeField]
    private Image _currencyImage; //Image of currency to pay
    [SerializeField]
    private Sprite[] _currencyImages;

    private Action<bool> _onPurchaseCompleted;
    public Action<bool> OnPurchaseCompleted
    {
        get
        {
            return _onPurchaseCompleted;
        }

        set
        {
            _onPurchaseCompleted = value;
        }
    }

    private Action _onButtonPressed;
    public Action OnButtonPressed
    {
        get
        {
            return _onButtonPressed;
        }

        set
        {
            _onButtonPressed = value;
        }
    }


    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnPurchaseButtonPressed);
    }

    public void LoadInformation(string pTitle, string pDescription, int pCost, InventoryItemType pCurrency, bool pEnabled, Action pOnButtonPressed = null, Action<bool> pOnPurchaseCompleted = null)
    {
        _titleText.text = LocalizationManager.Instance.GetTranslation(pTitle);
        _descriptionText.text = LocalizationManager.Instance.GetTranslation(pDescription);
        _costText.text = pCost.ToString();
        // The currency enum value indexes the sprite array directly, so the array order must match
        // the enum's values.
        _currencyImage.sprite = _currencyImages[(int)pCurrency];
        _onPurchaseCompleted = pOnPurchaseCompleted;
        _onButtonPressed = pOnButtonPressed;
        // Disabling only blocks clicks; the texts and icon are still updated.
        GetComponent<Button>().interactable = pEnabled;
    }

    public virtual void OnPurchaseButtonPressed()
    {
        if (_onButtonPressed != null)
            _onButtonPressed();

        // Completion is always reported with true, right after the press callback.
        if (_onPurchaseCompleted != null)
            _onPurchaseCompleted(true);
    }

}
