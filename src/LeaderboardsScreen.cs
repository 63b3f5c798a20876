/*
 * Drives the leaderboard screen. Two toggles switch between score and distance boards, and three
 * buttons switch between global, friends and regional views; each change asks LeaderboardComponent
 * to load the matching Playfab board. _selectedType, _currentFilter and _currentPanelType hold the
 * current choice and are combined on every load. Show reruns Init, shows the container and loads
 * the board. The first Show without a Playfab username also opens the Unity native leaderboards.
 * Escape or the close button hides the screen and calls the registered close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rays;

public class LeaderboardsScreen : MonoBehaviour
{
    [SerializeField]
    private Button _globalButton;

    [SerializeField]
    private Button _regionalButton;

    [SerializeField]
    private Button _friendsButton;

    [SerializeField]
    private Sprite _selectedSprite;

    [SerializeField]
    private Sprite _unselectedSprite;

    [SerializeField]
    private Text _regionalText;

    [SerializeField]
    private Text _title;

    [SerializeField]
    private GameObject _container;

    [SerializeField]
    private LeaderboardComponent _leaderbordComponent;

    [SerializeField]
    private ToggleGroup _categoriesToggleGroup;

    [SerializeField]
    private Toggle _bestScoreToggle;

    [SerializeField]
    private Toggle _longestDistanceToggle;

    private bool _visible;
    private System.Action _onCloseLeaderboard;
    /// <summary>
    /// Because this is static, the native leaderboards open automatically at most once across all
    /// instances while the program runs.
    /// </summary>
    private static bool HasShownNativeLeaderboards = false;

    private const string REGION_LOC_KEY = "REGION";
    private LeaderboardType _selectedType;
    private const string SCORE_TITLE_KEY = "LEADERBOARDS_TITLE_KEY";
    private const string DISTANCE_TITLE_KEY = "DISTANCE_COLON";
    private LeaderboardFilter _currentFilter = LeaderboardFilter.All;
    private LeaderboardPanelType _currentPanelType = LeaderboardPanelType.Global;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Runs on Awake and again on every Show; each listener is removed before it is added, so it
    /// stays registered once.
    /// </summary>
    private void Init()
    {
        _globalButton.onClick.RemoveListener(OnGlobalButtonPressed);
        _globalButton.onClick.AddListener(OnGlobalButtonPressed);
        _regionalButton.onClick.RemoveListener(OnRegionalButtonPressed);
        _regionalButton.onClick.AddListener(OnRegionalButtonPressed);
        _friendsButton.onClick.RemoveListener(OnFriendsButtonPressed);
        _friendsButton.onClick.AddListener(OnFriendsButtonPressed);
        // Resetting the label here stops the region suffix below from stacking up when Init runs
        // again on each Show.
        _regionalText.text = LocalizationManager.Instance.GetTranslation(REGION_LOC_KEY);
        _bestScoreToggle.onValueChanged.RemoveListener(OnBestScoreValueChanged);
        _bestScoreToggle.onValueChanged.AddListener(OnBestScoreValueChanged);
        _longestDistanceToggle.onValueChanged.RemoveListener(OnLongestDistanceValueChanged);
        _longestDistanceToggle.onValueChanged.AddListener(OnLongestDistanceValueChanged);

        // Without a valid region, the regional button is disabled and the label shows no zone.
        if (SocialManager.HasValidRegion())
        {
            _regionalButton.interactable = true;
            _regionalText.text += "(" + GameData.currentGameData.ContinentZone + ")";
        }
        else
        {
            _regionalButton.interactable = false;
        }
    }

    /// <summary>
    /// Acts only when the toggle turns on and the type really changes. SelectInitialLeaderboard
    /// sets _selectedType before isOn, so it triggers no reload.
    /// </summary>
    private void OnBestScoreValueChanged(bool pNewValue)
    {
        if (pNewValue && _selectedType != LeaderboardType.Score)
        {
            Show(LeaderboardType.Score);
        }
    }

    private void OnLongestDistanceValueChanged(bool pNewValue)
    {
        if (pNewValue && _selectedType != LeaderboardType.Distance)
        {
            Show(LeaderboardType.Distance);
        }
    }

    public void Show(LeaderboardType pType)
    {
        _visible = true;
        Init();
        if (pType == LeaderboardType.Score)
        {
            _title.GetComponent<LocalizedText>().TextKey = SCORE_TITLE_KEY;
        }
        else
        {
            _title.GetComponent<LocalizedText>().TextKey = DISTANCE_TITLE_KEY;
        }
        _container.SetActive(true);
        _selectedType = pType;

        // The regional flag passed to GetLeaderboardId follows the current panel, so reopening the
        // screen or switching type keeps the view last chosen.
        _leaderbordComponent.LoadLeaderboard(SocialManager.GetLeaderboardId(_selectedType, SocialType.Playfab, _currentPanelType == LeaderboardPanelType.Regional), _selectedType, SocialType.Playfab, _currentFilter, _currentPanelType);

        if(!HasShownNativeLeaderboards && !SocialManager.Instance.HasSetupPlayfabUsername())
        {
            HasShownNativeLeaderboards = true;
            SocialManager.Instance.ShowLeaderboards(true, LeaderboardType.Score, SocialType.Unity);
        }
    }

    private void OnGlobalButtonPressed()
    {
        UnSelectAllOptions();
        _globalButton.transform.SetAsLastSibling();
        _globalButton.image.sprite = _selectedSprite;
        _currentFilter = LeaderboardFilter.All;
        _currentPanelType = LeaderboardPanelType.Global;

        _leaderbordComponent.LoadLeaderboard(SocialManager.GetLeaderboardId(_selectedType, SocialType.Playfab, false), _selectedType, SocialType.Playfab, _currentFilter, _currentPanelType);
    }

    /// <summary>
    /// The friends view differs from global only by its filter; both use the non-regional board id.
    /// </summary>
    private void OnFriendsButtonPressed()
    {
        UnSelectAllOptions();
        _friendsButton.transform.SetAsLastSibling();
        _friendsButton.image.sprite = _selectedSprite;
        _currentFilter = LeaderboardFilter.Friends;
        _currentPanelType = LeaderboardPanelType.Global;

        _leaderbordComponent.LoadLeaderboard(SocialManager.GetLeaderboardId(_selectedType, SocialType.Playfab, false), _selectedType, SocialType.Playfab, _currentFilter, _currentPanelType);
    }

    private void OnRegionalButtonPressed()
    {
        UnSelectAllOptions();
        _regionalButton.transform.SetAsLastSibling();
        _regionalButton.image.sprite = _selectedSprite;
        // Unlike the other two buttons, this one deactivates the leaderboard component before the
        // load call.
        _leaderbordComponent.gameObject.SetActive(false);
        _currentFilter = LeaderboardFilter.All;
        _currentPanelType = LeaderboardPanelType.Regional;

        _leaderbordComponent.LoadLeaderboard(SocialManager.GetLeaderboardId(_selectedType, SocialType.Playfab, true), _selectedType, SocialType.Playfab, _currentFilter, _currentPanelType);
    }

    public void ShowNativeLeaderboards()
    {
        SocialManager.Instance.ShowLeaderboards(true, LeaderboardType.Score, SocialType.Unity);
    }

    private void UnSelectAllOptions()
    {
        _globalButton.image.sprite = _unselectedSprite;
        // The selected button is moved to last sibling and the others to first, so the selected
        // tab draws on top of its neighbours.
        _globalButton.transform.SetAsFirstSibling();
        _regionalButton.image.sprite = _unselectedSprite;
        _regionalButton.transform.SetAsFirstSibling();
        _friendsButton.image.sprite = _unselectedSprite;
        _friendsButton.transform.SetAsFirstSibling();
    }

    public System.Action OnCloseLeaderboard
    {
        set { _onCloseLeaderboard = value; }
    }

    public void OnCloseButtonPressed()
    {
        _visible = false;
        Hide();
        if (_onCloseLeaderboard != null)
        {
            _onCloseLeaderboard();
        }
    }

    private void Update()
    {
        if (_visible && Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonPressed();
        }
    }

    public void Hide()
    {
        _container.SetActive(false);
    }

    /// <summary>
    /// Resets the choice to the global best-score board without loading it; the next Show does the
    /// load.
    /// </summary>
    public void SelectInitialLeaderboard()
    {
        _selectedType = LeaderboardType.Score;
        _bestScoreToggle.isOn = true;
        _longestDistanceToggle.isOn = false;

        UnSelectAllOptions();
        _globalButton.transform.SetAsLastSibling();
        _globalButton.image.sprite = _selectedSprite;
        _currentFilter = LeaderboardFilter.All;
        _currentPanelType = LeaderboardPanelType.Global;
    }
}
