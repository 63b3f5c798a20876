/*
 * Singleton popup that announces a coin reward for a rarity and color, with a colored rich-text
 * message and the matching badge and gem. SetPopUpNotification can store a pending popup in
 * PlayerPrefs as a flag plus a "type,color,amount" string. EvaluatePopupDisplay reads that back
 * and calls Show, and Show clears it. Show and Hide move the shared MenusController.FRONT_INDEX up
 * and down so the canvas sorts above earlier menus, and the redeem button runs the optional accept
 * callback and then hides.
 */
using UnityEngine;
using System;
using Characters;
using UnityEngine.UI;

public class CoinRewardPopup : MonoBehaviour {


    [SerializeField]
    private GameObject        _container;

    [SerializeField]
    private Text              _popupInnerText;

    [SerializeField]
    private GameObject[]      _rarityBadges;

    [SerializeField]
    private GameObject[]      _colorGems;

    [SerializeField]
    private Button            _redeemButton;

    private Action            _onAcceptPressed;
    private bool              _displayed;
    private Canvas            _canvas;
    private static CoinRewardPopup _instance;
    public static CoinRewardPopup Instance { get { return _instance; } }

    private CharacterType _type;
    private CharacterColor _color;
    private int _reward;

    private const string COIN_REWARD_POPUP_FLAG = "COIN_REWARD_POPUP_FLAG";
    private const string COIN_REWARD_POPUP_DATA = "COIN_REWARD_POPUP_DATA";

    private void Awake()
    {
        _instance = this;
        _canvas   = GetComponent<Canvas>();

        
        _redeemButton.onClick.AddListener(OnAcceptPressed);
        Hide();
    }

    public void OnCloseButtonPressed()
    {
        Hide();
    }

    public void Hide()
    {
        // Only a popup that is showing lowers FRONT_INDEX, so Hide from Awake or a double close
        // leaves the counter balanced.
        if (_displayed)
        {
            _displayed = false;
            MenusController.FRONT_INDEX--;
        }
        
        _canvas.sortingOrder = MenusController.FRONT_INDEX ;
        _container.SetActive(false);
    }

    private void OnAcceptPressed()
    {
        if (_onAcceptPressed!= null)
        {
            _onAcceptPressed();
        }

        Hide();
    }

    /// <summary>
    /// GetRarityColorText casts CharacterType to this enum by underlying value. Each member's name
    /// is the rich-text color used for the rarity with that value.
    /// </summary>
    enum TextColor { None, lightblue, cyan, green, yellow, grey };
    /// <summary>
    /// GetColorColorText uses the same scheme, casting CharacterColor by value to pick a color
    /// name.
    /// </summary>
    enum ColorTextColor { None, red, blue, green };

    /// <summary>
    /// Writes the flag and data to PlayerPrefs and saves at once. For example, Rare, Blue and 50
    /// are stored as "Rare,Blue,50".
    /// </summary>
    public static void SetPopUpNotification(CharacterType pType, CharacterColor pColor, int pRewardAmount, System.Action pOnAcceptPressed = null)
    {
        PlayerPrefs.SetInt(COIN_REWARD_POPUP_FLAG, 1);
        PlayerPrefs.SetString(COIN_REWARD_POPUP_DATA, pType.ToString() + "," + pColor.ToString() + "," + pRewardAmount.ToString());
        PlayerPrefs.Save();
    }

    public static void ClearPopupNotification()
    {
        PlayerPrefs.SetInt(COIN_REWARD_POPUP_FLAG, 0);
        PlayerPrefs.SetString(COIN_REWARD_POPUP_DATA, string.Empty);
    }

    public void EvaluatePopupDisplay()
    {
        var displayPopup = PlayerPrefs.GetInt(COIN_REWARD_POPUP_FLAG, 0);

        if (displayPopup == 1)
        {
            var pelratraData = PlayerPrefs.GetString(COIN_REWARD_POPUP_DATA, string.Empty);

            if (pelratraData != string.Empty)
            {
                // Splits the stored string on commas. Fewer than three parts means no popup,
                // otherwise the parts are parsed as type, color and amount in that order.
                string[] data = pelratraData.Split(new string[] { "," }, System.StringSplitOptions.None);

                if (data.Length >= 3)
                {
                    CharacterType charType = CharactersDataSet.GetCharacterTypeString(data[0]);
                    CharacterColor  charColor = CharactersDataSet.GetColorTypeString(data[1]);

                    int rewardAmount = -1;
                    int.TryParse(data[2], out rewardAmount);

                    if (rewardAmount != -1)
                    {
                        Show(charType, charColor, rewardAmount);
                    }
                }
            }
        }
    }

    public void Show(CharacterType pType, CharacterColor pColor, int pRewardAmount, System.Action pOnAcceptPressed = null)
    {
        _type = pType;
        _reward = pRewardAmount;
        _color = pColor;

        // Builds a key per type and color, so Rare and Blue give "SHOWN_COIN_REWARD_RARE_BLUE".
        // The key is set to 1 whenever the popup is shown.
        var key = "SHOWN_COIN_REWARD_" + pType.ToString().ToUpper() + "_" + pColor.ToString().ToUpper();

        bool shownKeyFlag = PlayerPrefs.GetInt(key, 0) == 1;

        shownKeyFlag = false;

        if (!shownKeyFlag)
        {
            PlayerPrefs.SetInt(key, 1);

            _displayed = true;
            MenusController.FRONT_INDEX++;
            _canvas.sortingOrder = MenusController.FRONT_INDEX;
            _container.SetActive(true);

            // The localized format gets the rarity in {0}, the color in {1} and the amount in cyan
            // in {2}. Legendary and Master pass an empty color slot, so their text names only the
            // rarity.
            if (pType == CharacterType.Legendary || pType == CharacterType.Master)
            {
                _popupInnerText.text = string.Format(LocalizationManager.Instance.GetTranslation("COLOR_PELRATRA_COIN_REWARD_POPUP_TEXT"), GetRarityColorText(pType), string.Empty, GetColorText(pRewardAmount.ToString()));
            }
            else
            {
                _popupInnerText.text = string.Format(LocalizationManager.Instance.GetTranslation("COLOR_PELRATRA_COIN_REWARD_POPUP_TEXT"), GetRarityColorText(pType), GetColorColorText(pColor), GetColorText(pRewardAmount.ToString()));
            }

            _onAcceptPressed = pOnAcceptPressed;
            HideAllDistinguishers();

            // Badges and gems are indexed by the enum's numeric value, so both arrays must follow
            // enum order. Null slots are skipped.
            if (_rarityBadges[(int)pType] != null)
            {
                _rarityBadges[(int)pType].SetActive(true);
            }

            if (_colorGems[(int)pColor] != null)
            {
                _colorGems[(int)pColor].SetActive(true);
            }
        }

        // Runs whether or not the popup was shown, so any pending popup stored in PlayerPrefs is
        // cleared either way.
        ClearPopupNotification();
    }

    private void UpdateTexts()
    {
        if (_displayed)
        {
            if (_type == CharacterType.Legendary || _type == CharacterType.Master)
            {
                _popupInnerText.text = string.Format(LocalizationManager.Instance.GetTranslation("COLOR_PELRATRA_COIN_REWARD_POPUP_TEXT"), GetRarityColorText(_type), string.Empty, GetColorText(_reward.ToString()));
            }
            else
            {
                _popupInnerText.text = string.Format(LocalizationManager.Instance.GetTranslation("COLOR_PELRATRA_COIN_REWARD_POPUP_TEXT"), GetRarityColorText(_type), GetColorColorText(_color), GetColorText(_reward.ToString()));
            }
        }
    }

    /// <summary>
    /// Wraps text in a Unity rich-text color tag, so "50" becomes
    /// "&lt;color=cyan&gt;50&lt;/color&gt;".
    /// </summary>
    private string GetColorText(string pText,  string pColorString = "cyan")
    {
        return string.Format("<color={0}>{1}</color>", pColorString, pText);
    }

    /// <summary>
    /// Looks up the localized plural rarity name under "MULTIPLE_" plus the upper-case type, then
    /// colors it with the TextColor member of the same value.
    /// </summary>
    private string GetRarityColorText(CharacterType pType)
    {
        TextColor textColor = (TextColor)pType;
        string txtId = "MULTIPLE_" + pType.ToString().ToUpper();
        string txt = LocalizationManager.Instance.GetTranslation(txtId);
        return GetColorText(txt, textColor.ToString());
    }

    private string GetColorColorText(CharacterColor pColor)
    {
        ColorTextColor textColor = (ColorTextColor)pColor;
        string txtId = "MULTIPLE_" + pColor.ToString().ToUpper();
        string txt = LocalizationManager.Instance.GetTranslation(txtId);
        return GetColorText(txt, textColor.ToString());
    }

    private void HideAllDistinguishers()
    {
        for (int i = 0; i < _rarityBadges.Length; i ++)
        {
            if (_rarityBadges[i] != null)
            {
                _rarityBadges[i].SetActive(false);
            }
        }

        for (int i = 0; i < _colorGems.Length; i++)
        {
            if (_colorGems[i] != null)
            {
                _colorGems[i].SetActive(false);
            }
        }
    }
}
