/*
 * Shows a leaderboard from either Unity's Social API or the PlayFab back end. LoadLeaderboard
 * picks the path by social type, login state and filter, and shows a connect button when a needed
 * connection is missing. Back-end results arrive through callbacks that first compare against
 * _requestedFilter, so a response for a filter no longer selected is dropped. Each page is parsed
 * into PelratraScoreUser rows for _grid. When the current user is not in that page, a second
 * request around the player fills _gridMe in the middle panel. The connect callbacks reuse
 * _loadedLeaderboard, so LoadLeaderboard must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Rays;
using AssetBundles;
using PlayFab.ClientModels;
using PlayFab;

public class LeaderboardComponent : MonoBehaviour
{
    [SerializeField]
    private Button _connectButton;

    [SerializeField]
    private LeaderboardGrid _grid;

    [SerializeField]
    private LeaderboardGrid _gridMe;

    [SerializeField]
    private GameObject _gridParent;

    [SerializeField]
    private GameObject _middlePanel;

    [SerializeField]
    private LocalizedText loadingText;

    /// <summary>
    /// Leaderboard id from the last LoadLeaderboard call; the connect callbacks and the
    /// around-player requests reload this id.
    /// </summary>
    private string _loadedLeaderboard;

    /// <summary>
    /// Filter from the last LoadLeaderboard call; each back-end success callback compares against
    /// it and ignores results for any other filter.
    /// </summary>
    private LeaderboardFilter _requestedFilter;

	private const string NO_USERS_ON_LEADERBOARDS = "NO_USERS_ON_LEADERBOARDS";

	private const string LOADING_LEADERBOARDS = "LOADING_LEADERBOARDS";

	private const string ERROR_LOADING_LEADERBOARDS = "ERROR_LOADING_LEADERBOARDS";
	
	private const string ERROR_CONNECTING_WITH_SOCIAL = "ERROR_CONNECTING_WITH_SOCIAL";

    /// <summary>
    /// Chooses which profile statistics supply the character and star count: score statistics for
    /// LeaderboardType.Score, distance statistics for any other type.
    /// </summary>
    private LeaderboardType _selectedType;

    private ConnectWithUnitySocial _unitySocialConnection = new ConnectWithUnitySocial();
    private ConnectToFacebook _facebookSocialConnection = new ConnectToFacebook();

    /// <summary>
    /// Resets the view and stores the id, type and filter, then either starts one load or shows the
    /// connect button or a message instead. pRegion is not read here.
    /// </summary>
    public void LoadLeaderboard(string pLeaderboardId, LeaderboardType pLeaderboardType, SocialType pSocialType, LeaderboardFilter pFilter, LeaderboardPanelType pRegion)
    {
        _selectedType = pLeaderboardType;
        _requestedFilter = pFilter;
        // Hiding the grid first keeps rows from a previous leaderboard off screen while the new
        // one loads.
        _gridParent.SetActive(false);
		_grid.HideGrid();

		_loadedLeaderboard = pLeaderboardId;
        gameObject.SetActive(true);
        _connectButton.gameObject.SetActive(false);

        if (pSocialType == SocialType.Unity)
		{
            if (_unitySocialConnection.IsConnected())
			{
                loadingText.gameObject.SetActive(true);
                loadingText.TextKey = LOADING_LEADERBOARDS;
                Social.LoadScores(pLeaderboardId, OnSocialLeaderboardLoaded);
            }
			else
			{
				loadingText.gameObject.SetActive(false);
                _connectButton.gameObject.SetActive(true);
                // Listeners are cleared before adding so repeated loads do not stack handlers and
                // start several connects from one click.
                _connectButton.onClick.RemoveAllListeners();
                _connectButton.onClick.AddListener(ConnectWithSocialUnity);
            }
        }
		else
		{
			// The back-end path needs both a PlayFab user id and the logged-in flag; without them
			// the no-users message is shown and no request is made.
			if (GameData.currentGameData.PlayfabUserId != string.Empty && LoadingBackEndMenuState.loogedInToPlayfab)
			{
				if (pFilter == LeaderboardFilter.Friends)
				{
					// Friends rankings need a Facebook link with a non-null, non-empty token;
					// otherwise the Facebook connect button is offered.
					if (GameData.currentGameData.LinkedToFacebook && GameData.currentGameData.FacebookAuthenticationToken != string.Empty && GameData.currentGameData.FacebookAuthenticationToken != null)
					{
						loadingText.gameObject.SetActive(true);
						loadingText.TextKey = LOADING_LEADERBOARDS;
						// Requests 30 entries from position 0 with the friends flag set; the
						// result goes to the friends callback.
						PelratraBackEndManager.LoadLeaderboard(pLeaderboardId, 0, 30, true, GetFriendsLeaderboardSucessCallback, OnLeaderboardLoadFailed);
					}
					else
					{
						loadingText.gameObject.SetActive(false);
                        _connectButton.gameObject.SetActive(true);
                        _connectButton.onClick.RemoveAllListeners();
                        _connectButton.onClick.AddListener(ConnectWithFacebook);
					}
				}
				else
				{
					loadingText.gameObject.SetActive(true);
					loadingText.TextKey = LOADING_LEADERBOARDS;
					PelratraBackEndManager.LoadLeaderboard(pLeaderboardId, 0, 30, false, GetGeneralLeaderboardSucessCallback, OnLeaderboardLoadFailed);
				}
			}
			else
			{
				loadingText.TextKey = NO_USERS_ON_LEADERBOARDS;
				loadingText.gameObject.SetActive(true);
			}
        }
    }

    /// <summary>
    /// Hides the button and shows the loading text while the Facebook connection runs;
    /// OnFacebookSocialConnection continues from there.
    /// </summary>
    private void ConnectWithFacebook()
	{
        _connectButton.gameObject.SetActive(false);
        loadingText.gameObject.SetActive(true);
        loadingText.TextKey = LOADING_LEADERBOARDS;
        _facebookSocialConnection.Connect(OnFacebookSocialConnection, true);
	}

	private void OnFacebookSocialConnection(bool pResult, string pMessage)
	{
		if (pResult)
		{
			loadingText.gameObject.SetActive(true);
			loadingText.TextKey = LOADING_LEADERBOARDS;
            _connectButton.gameObject.SetActive(false);
            // Once connected, requests the friends page for the stored id, the same request
            // LoadLeaderboard makes when the account is already linked.
            PelratraBackEndManager.LoadLeaderboard(_loadedLeaderboard, 0, 30, true, GetFriendsLeaderboardSucessCallback, OnLeaderboardLoadFailed);
		}
		else
		{
            _connectButton.gameObject.SetActive(false);
			loadingText.gameObject.SetActive(true);
			loadingText.TextKey = ERROR_CONNECTING_WITH_SOCIAL;
		}
	}

    private void ConnectWithSocialUnity()
    {
        // OnUnitySocialConnection receives the result and loads the scores on success.
        _unitySocialConnection.Connect(OnUnitySocialConnection);
    }

    private void OnUnitySocialConnection(bool pResult)
    {
        if (pResult)
        {
            loadingText.gameObject.SetActive(true);
			loadingText.TextKey = LOADING_LEADERBOARDS;
			_connectButton.gameObject.SetActive(false);
            Social.LoadScores(_loadedLeaderboard, OnSocialLeaderboardLoaded);
        }
        else
        {
            _connectButton.gameObject.SetActive(false);
			// The loading text object is shown with the connection error key.
			loadingText.gameObject.SetActive(true);
			loadingText.TextKey = ERROR_CONNECTING_WITH_SOCIAL;
        }
    }


    /// <summary>
    /// Handles the general top page. If the user is missing from it, an around-player request for
    /// the same id, with 4 as its count argument, fills _gridMe. If the user is present, the middle
    /// panel stays hidden because the main grid already shows them.
    /// </summary>
    private void GetGeneralLeaderboardSucessCallback(GetLeaderboardResult result)
    {
        if (_requestedFilter == LeaderboardFilter.All)
        {
            if (!GetLeaderboardSucessCallback(result))
            {
                _middlePanel.SetActive(true);
                _gridMe.gameObject.SetActive(true);
                PelratraBackEndManager.LoadLeaderboardAroundPlayer(_loadedLeaderboard, 4, GetLeaderboardAroundMeSucessCallback, OnLeaderboardLoadFailed);
            }
            else
            {
                _middlePanel.SetActive(false);
                _gridMe.HideGrid();
            }
        }
    }

    /// <summary>
    /// Follows the same flow as the general callback but for friends. The middle panel and _gridMe
    /// are hidden before parsing so an old around-me view does not stay up during the update.
    /// </summary>
    private void GetFriendsLeaderboardSucessCallback(GetLeaderboardResult result)
    {
        if (_requestedFilter == LeaderboardFilter.Friends)
        {
            _middlePanel.SetActive(false);
            _gridMe.HideGrid();
            if (!GetLeaderboardSucessCallback(result))
            {
                _middlePanel.SetActive(true);
                _gridMe.gameObject.SetActive(true);
                PelratraBackEndManager.LoadFriendsLeaderboardAroundPlayer(_loadedLeaderboard, 4, GetFriendsLeaderboardAroundMeSucessCallback, OnLeaderboardLoadFailed);
            }
            else
            {
                _middlePanel.SetActive(false);
                _gridMe.HideGrid();
            }
        }
    }

    /// <summary>
    /// Converts each entry into a row, takes the character and stars from the entry's profile
    /// statistics, and fills _grid. Returns whether the current PlayFab user appears. A null result
    /// or leaderboard returns false and leaves the grid untouched.
    /// </summary>
    private bool GetLeaderboardSucessCallback(GetLeaderboardResult result)
    {
        bool _containsUserOnLeaderboard = false;
        if (result != null && result.Leaderboard != null)
        {
            List<PelratraScoreUser> _parsedResult = new List<PelratraScoreUser>();

            float _myIndex = -1;
            float _index = 0;
            foreach (var item in result.Leaderboard)
            {
                PelratraScoreUser _user = new PelratraScoreUser();
                _user.rank = item.Position.ToString();
                _user.score = item.StatValue.ToString();
                _user.userId = item.PlayFabId;
                _user.displayName = item.DisplayName;
                _user.userType = SocialType.Playfab;
                _user.stars = 0;

                // Records the user's index in the page; it drives both the return value and the
                // scroll position.
                if (_user.userId == GameData.currentGameData.PlayfabUserId)
                {
                    _myIndex = _index;
                    _containsUserOnLeaderboard = true;
                }
                _index++;
                if (item.Profile != null && item.Profile.Statistics != null)
				{
					for (int i = 0; i < item.Profile.Statistics.Count; i++)
					{
						if (_selectedType == LeaderboardType.Score)
						{
							if (item.Profile.Statistics[i].Name == "MAX_SCORE_CHARACTER_STAT")
							{
								var _character = CharactersDataSet.Instance.GetCharacter(item.Profile.Statistics[i].Value);
								if (_character != null)
								{
									_user.characterId = _character.id;
								}
								else
								{
									// The character lookup by statistic value failed, so the row
									// falls back to the base character. If no matching statistic
									// exists at all, characterId stays unset and the row applies
									// its own fallback.
									_user.characterId = "base";
								}
							}

							if (item.Profile.Statistics[i].Name == "SCORE_FIRST_PLACE_STARS_COUNT")
							{
								_user.stars = item.Profile.Statistics[i].Value;
							}
						}
						else
						{
							if (item.Profile.Statistics[i].Name == "MAX_DISTANCE_CHARACTER_STAT")
							{
								var _character = CharactersDataSet.Instance.GetCharacter(item.Profile.Statistics[i].Value);
								if (_character != null)
								{
									_user.characterId = _character.id;
								}
								else
								{
									_user.characterId = "base";
								}
							}

							if (item.Profile.Statistics[i].Name == "DISTANCE_FIRST_PLACE_STARS_COUNT")
							{
								_user.stars = item.Profile.Statistics[i].Value;
							}
						}
					}
                }

                _parsedResult.Add(_user);
            }

            _gridParent.SetActive(true);
            // Turns the user's index into a 0..1 scroll fraction. A missing user or one in the
            // first 4 rows gives 0 (top); one in the last 4 rows gives Count, so 1 (bottom).
            // Example: with 30 entries, index 10 gives 10/30, about 0.33; index 27 is above 26,
            // becomes 30 and gives 1.
            if (_myIndex == -1)
            {
                _myIndex = 0;
            }
            else if (_myIndex < 4)
            {
                _myIndex = 0;
            }
            else if (_myIndex > result.Leaderboard.Count - 4)
            {
                _myIndex = result.Leaderboard.Count;
            }

			// The Count > 0 check avoids dividing by zero on an empty page.
			_grid.FillComponent(_parsedResult, result.Leaderboard.Count > 0 ? _myIndex / result.Leaderboard.Count : 0);
        }

        return _containsUserOnLeaderboard;
    }

    /// <summary>
    /// Shows the around-player page only if it has more than one entry and contains the current
    /// user with a score above zero; otherwise _gridMe and the middle panel are hidden.
    /// </summary>
    private void GetLeaderboardAroundMeSucessCallback(GetLeaderboardAroundPlayerResult result)
    {
        if (_requestedFilter == LeaderboardFilter.All)
        {
            if (result != null && result.Leaderboard != null && result.Leaderboard.Count > 1 && HasScoreOnList(result.Leaderboard))
            {
                _middlePanel.SetActive(true);
                _gridMe.gameObject.SetActive(true);
                ParseLeaderboardAroundMe(result.Leaderboard);
            }
            else
            {
                _gridMe.HideGrid();
                _middlePanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True only when the current user's entry exists with a StatValue above zero; a zero score
    /// counts as no score.
    /// </summary>
    private bool HasScoreOnList(List<PlayerLeaderboardEntry> pLeaderboards)
    {
        for (int i = 0; i < pLeaderboards.Count; i++)
        {
            if (pLeaderboards[i].PlayFabId == GameData.currentGameData.PlayfabUserId)
            {
                if (pLeaderboards[i].StatValue > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Friends variant: it needs more than one entry but, unlike the general case, does not check
    /// the user's score.
    /// </summary>
    private void GetFriendsLeaderboardAroundMeSucessCallback(GetFriendLeaderboardAroundPlayerResult result)
    {
        if (_requestedFilter == LeaderboardFilter.Friends)
        {
            if (result != null && result.Leaderboard != null && result.Leaderboard.Count > 1)
            {
                _middlePanel.SetActive(true);
                _gridMe.gameObject.SetActive(true);
                ParseLeaderboardAroundMe(result.Leaderboard);
            }
            else
            {
                _middlePanel.SetActive(false);
                _gridMe.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Builds rows without character or star data and fills _gridMe scrolled to the user. Callers
    /// pass lists with more than one entry, so the division below never sees zero.
    /// </summary>
    private void ParseLeaderboardAroundMe(List<PlayerLeaderboardEntry> pList)
    {
        List<PelratraScoreUser> _parsedResult = new List<PelratraScoreUser>();
        float _myIndex = -1;
        float _index = 0;
        foreach (var item in pList)
        {
            PelratraScoreUser _user = new PelratraScoreUser();
            _user.rank = item.Position.ToString();
            _user.score = item.StatValue.ToString();
            _user.userId = item.PlayFabId;
            _user.displayName = item.DisplayName;
            _user.userType = SocialType.Playfab;
            _parsedResult.Add(_user);

            if (_user.userId == GameData.currentGameData.PlayfabUserId)
            {
                _myIndex = _index;
            }

            _index++;
        }

        // A missing user scrolls to the top, and the last entry maps to Count so the fraction is
        // exactly 1. Example: with 5 entries, index 2 gives 0.4 and index 4 gives 5/5 = 1.
        if (_myIndex == -1)
        {
            _myIndex = 0;
        }
        else if (_myIndex == pList.Count - 1)
        {
            _myIndex = pList.Count;
        }

        _gridParent.SetActive(true);
        _gridMe.FillComponent(_parsedResult, _myIndex / pList.Count);
    }

    /// <summary>
    /// Unity Social scores carry no display name, so each row shows the user-id form of the name;
    /// the grid is always scrolled to the top.
    /// </summary>
    public void OnSocialLeaderboardLoaded(IScore[] pScores)
    {
		List<PelratraScoreUser> _parsedResult = new List<PelratraScoreUser>();
        for (int i = 0; i != pScores.Length; i++)
        {
            PelratraScoreUser _user = new PelratraScoreUser();
            _user.rank = pScores[i].rank.ToString();
            _user.score = pScores[i].value.ToString();
            _user.userId = pScores[i].userID;
            _user.userType = SocialType.Unity;
            _parsedResult.Add(_user);
        }

        _gridParent.SetActive(true);
		_grid.FillComponent(_parsedResult, 0);
	}

	/// <summary>
	/// Shows the error key and leaves any grids already visible as they are.
	/// </summary>
	private void OnLeaderboardLoadFailed(PlayFabError pError)
	{
		loadingText.gameObject.SetActive(true);
		loadingText.TextKey = ERROR_LOADING_LEADERBOARDS;
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateToFacebookLeaderboard()
    {

    }

    public void UpdateToUnitySocialLeaderboards()
    {
        
    }
}
