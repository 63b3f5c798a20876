/*
 * Shows progress toward the coin cost of GameData's FillingGameMode with a fill bar, a coins/cost
 * counter, mission badges and a button into the missions menu. Init sets the starting state from
 * old balances, UpdateFillValue and ForceCompleteSequence move the bar and report whether it
 * reached the cost, and FillComplete refreshes the badges and passes the filled state to a
 * callback. The mission button is interactable only while at least one badge reports its mode
 * playable.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewMissionLoader : MonoBehaviour
{
    [SerializeField]
    private Image _fillbar;
    [SerializeField]
    private MissionLoaderBadge[] _badges;
    [SerializeField]
    private MissionFillBadge _fillBadge;
    [SerializeField]
    private Button _missionButton;
    [SerializeField]
    private GameObject _badgesParent;
    [SerializeField]
    private Text _coinsTotalCounter;

    private bool _filled;

    private void Awake()
    {
        _missionButton.onClick.AddListener(OnMissionButtonPressed);
    }

    public void Init(int pOldAmountOfCoins)
    {
        UpdateBadges(GameData.currentGameData.OldCoinsBalance);

        var total = Characters.CharacterData.GetMissionCost(GameData.currentGameData.FillingGameMode);
        // Init writes the cost on both sides of the counter; the update methods replace the left
        // side with the coin count.
        _coinsTotalCounter.text = total.ToString() + "/" + total.ToString();
        // Float division: 50 / 100 gives 0.5, so the bar shows partial progress until a value at
        // or above the cost gives 1.
        _fillbar.fillAmount = (float)pOldAmountOfCoins / total;

        // _filled decides whether the fill badge stays visible; a full bar hides it.
        if (_fillbar.fillAmount >= 1)
        {
            _filled = true;
        }
        else
        {
            _filled = false;
        }

        if (_filled)
        {
            _fillBadge.gameObject.SetActive(false);
        }
        else
        {
            _fillBadge.gameObject.SetActive(true);
            _fillBadge.Init(GameData.currentGameData.FillingGameMode);
        }
    }

    /// <summary>
    /// Example with a cost of 100: 120 coins shows "120/100" and a fraction of 1.2, so the result
    /// is true.
    /// </summary>
    public bool UpdateFillValue(int pNumberOfCoins)
    {
        var total = Characters.CharacterData.GetMissionCost(GameData.currentGameData.FillingGameMode);
        _coinsTotalCounter.text = pNumberOfCoins.ToString() + "/" + total.ToString();
        _fillbar.fillAmount = (float)pNumberOfCoins / total;
        if (_fillbar.fillAmount >= 1)
            return true;

        return false;
    }

    public bool ForceCompleteSequence(int pAmountOfCoins)
    {
        var total = Characters.CharacterData.GetMissionCost(GameData.currentGameData.FillingGameMode);
        _coinsTotalCounter.text = pAmountOfCoins.ToString() + "/" + total.ToString();
        _fillbar.fillAmount = (float)pAmountOfCoins / total;
        if (_fillbar.fillAmount >= 1)
            return true;

        return false;
    }

    private void UpdateBadges(int pCoinsBalance)
    {
        // allClosed ends true as soon as any one badge's Init returns true, and then enables the
        // button and badges.
        var allClosed = false;
        for (int i = 0; i < _badges.Length; i++)
        {
            if (_badges[i].Init(pCoinsBalance))
            {
                allClosed = true;
            }
        }

        UpdateMissionButtonStatus(allClosed);
    }

    /// <summary>
    /// Badges are refreshed from the current balance before the bar. _filled is only ever raised
    /// here, so a bar below full keeps the value Init set, and the callback runs synchronously with
    /// that flag.
    /// </summary>
    public void FillComplete(System.Action<bool> OnLoaderSequenceComplete, int pCurrentCoinsBalance)
    {
        UpdateBadges(pCurrentCoinsBalance);

        var total = Characters.CharacterData.GetMissionCost(GameData.currentGameData.FillingGameMode);
        _fillbar.fillAmount = (float)pCurrentCoinsBalance / total;

        if (_fillbar.fillAmount >= 1)
        {
            _filled = true;
            _fillBadge.gameObject.SetActive(false);
        }

        OnLoaderSequenceComplete(_filled);
    }

    public void UpdateMissionButtonStatus(bool pValue)
    {
        if (pValue)
        {
            _missionButton.interactable = true;
            _badgesParent.gameObject.SetActive(true);
        }
        else
        {
            _missionButton.interactable = false;
            _badgesParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches menus by whether a GameManager instance exists, the same split GotoWorkshop uses.
    /// </summary>
    public void OnMissionButtonPressed()
    {
        if (GameManager.Instance != null)
        {
            MenusController.Instance.ChangeToMenus("MissionsMenuState");
        }
        else
        {
            MenusController.Instance.ChangeState("MissionsMenuState");
        }
    }
}
