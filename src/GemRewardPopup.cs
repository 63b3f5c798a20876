/*
 * Singleton popup that announces a gem reward for a rarity, with a colored rich-text message, the
 * amount on the redeem button and the matching rarity badge. Show raises the shared
 * MenusController.FRONT_INDEX and sorts its canvas at that index, and Hide lowers the index only
 * if the popup was showing. The redeem button runs the optional accept callback before hiding.
 * Unlike the coin popup, it keeps no pending state in PlayerPrefs.
 */
using System;
using UnityEngine;
using Characters;
using UnityEngine.UI;

public class GemRewardPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private Text _popupInnerText;

    [SerializeField]
    private Text _gemAmountButtonText;

    [SerializeField]
    private GameObject[] _rarityBadges;

    [SerializeField]
    private Button _redeemButton;

    private Action _onAcceptPressed;
    private bool _displayed;
    private Canvas _canvas;
    private static GemRewardPopup _instance;
    public static GemRewardPopup Instance { get { return _instance; } }

    private CharacterType _type;
    private int _reward;

    /// <summary>
    /// GetRarityColorText casts CharacterType to this enum by underlying value, so each member's
    /// name is the rich-text color for the rarity with the same value.
    /// </summary>
    enum TextColor { None, lightblue, cyan, green, yellow, grey };

    private void Awake()
    {
        // The first instance becomes the singleton, and any later one destroys its GameObject.
        // OnDestroy clears the reference only for the current instance, so destroying a duplicate
        // leaves the singleton in place.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        _canvas = GetComponent<Canvas>();
        _redeemButton.onClick.AddListener(OnAcceptPressed);
        Hide();
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void OnCloseButtonPressed()
    {
        Hide();
    }

    public void Hide()
    {
        if (_displayed)
        {
            _displayed = false;
            MenusController.FRONT_INDEX--;
        }

        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _container.SetActive(false);
    }

    private void OnAcceptPressed()
    {
        if (_onAcceptPressed != null)
        {
            _onAcceptPressed();
        }
        Hide();
    }

    public void Show(CharacterType pType, int pRewardAmount, System.Action pOnAcceptPressed = null)
    {
        _type = pType;
        _reward = pRewardAmount;
        _displayed = true;
        MenusController.FRONT_INDEX++;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _container.SetActive(true);

        // Placeholder {0} gets the colored plural rarity name and {1} the amount in cyan, so 20
        // becomes "<color=cyan>20</color>".
        _popupInnerText.text = string.Format(LocalizationManager.Instance.GetTranslation("ALL_PELRATRA_GEM_REWARD_POPUP_TEXT"), GetRarityColorText(pType), GetColorText(pRewardAmount.ToString()));

        _gemAmountButtonText.text = pRewardAmount.ToString();

        _onAcceptPressed = pOnAcceptPressed;
        HideAllBadges();

        // Badges are indexed by the rarity's numeric value. A null slot shows no badge, and every
        // other badge stays hidden by HideAllBadges.
        if (_rarityBadges[(int)pType] != null)
        {
            _rarityBadges[(int)pType].SetActive(true);
        }
    }

    private string GetColorText(string pText, string pColorString = "cyan")
    {
        return string.Format("<color={0}>{1}</color>", pColorString, pText);
    }

    private string GetRarityColorText(CharacterType pType)
    {
        TextColor textColor = (TextColor)pType;
        // The key is "MULTIPLE_" plus the upper-case rarity, so Epic gives "MULTIPLE_EPIC".
        string txtId = "MULTIPLE_" + pType.ToString().ToUpper();
        string txt = LocalizationManager.Instance.GetTranslation(txtId);
        return GetColorText(txt, textColor.ToString());
    }

    private void HideAllBadges()
    {
        for (int i = 0; i < _rarityBadges.Length; i++)
        {
            if (_rarityBadges[i] != null)
            {
                _rarityBadges[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the message from the type and reward that Show stored, and only while the popup is
    /// showing.
    /// </summary>
    private void UpdateTexts()
    {
        if (_displayed)
        {
            _popupInnerText.text = string.Format(LocalizationManager.Instance.GetTranslation("ALL_PELRATRA_GEM_REWARD_POPUP_TEXT"), GetRarityColorText(_type), GetColorText(_reward.ToString()));
        }
    }
}
