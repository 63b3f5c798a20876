/*
 * Wraps the PlayFab client API behind one persistent Unity component. Awake registers the first
 * instance as the shared Instance, copies playFabTitleId into PlayFabSettings and keeps the object
 * alive across scenes. Callers then go through Instance, and nearly every method builds a
 * ClientModels request from its arguments and hands the caller's success and error callbacks to
 * the matching PlayFabClientAPI call, so results arrive asynchronously and nothing is stored here.
 * The data, leaderboard and statistics calls act for the logged-in player, so a login must succeed
 * first. PurchaseItem is the one call that handles its own outcome: it logs success and routes
 * failures to OnApiCallError.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

namespace PlayFabPelratra
{
    public class PlayfabManager : MonoBehaviour
    {
        /// <summary>
        /// Static and public, so code can reassign it before Awake runs; Awake copies it into
        /// PlayFabSettings.TitleId, and the login and register requests also pass it directly as
        /// TitleId.
        /// </summary>
        public static string playFabTitleId = "YOUR_PLAYFAB_TITLE_ID";
        public static string developmentFacebookAppId = "YOUR_DEVELOPMENT_FACEBOOK_APP_ID";
        public static string productionFacebookAppId = "YOUR_PRODUCTION_FACEBOOK_APP_ID";

        /// <summary>
        /// Set by the first instance to run Awake and never cleared here, so Instance is null until
        /// that Awake has run.
        /// </summary>
        private static PlayfabManager _instance;
        public static PlayfabManager Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
            // A second copy, for example from reloading the scene that holds this object, destroys
            // itself at once and returns before it can overwrite _instance or the title id.
            if (_instance != null)
            {
                DestroyImmediate(this.gameObject);
                return;
            }

            _instance = this;

            PlayFabSettings.TitleId = playFabTitleId;

            // The default value is non-empty, so this warning fires only if playFabTitleId was set
            // to null or empty before Awake.
            if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
            {
                Debug.LogWarning("Title Id was not set. To continue, enter your title id in the inspector.");
            }

            // Keeps the singleton's GameObject across scene loads so Instance stays valid.
            DontDestroyOnLoad(this.gameObject);
        }

        public void AuthenticateWithPlayFabAnounymous(Action<LoginResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            Debug.Log("Logging into PlayFab...");
            // The id from GameData.GetCustomId is only a fallback: a non-null, non-empty CustomId
            // already held in GameData.currentGameData replaces it.
            string customId = GameData.GetCustomId();

            if (GameData.currentGameData.CustomId != null && GameData.currentGameData.CustomId != string.Empty)
            {
                customId = GameData.currentGameData.CustomId;
            }

            // Asks PlayFab to return account info, user data, read-only user data and a profile
            // with locations, origination, display name, avatar URL and statistics inside the
            // LoginResult, so these need no separate calls after login.
            GetPlayerCombinedInfoRequestParams parameters = new GetPlayerCombinedInfoRequestParams();
            parameters.GetUserAccountInfo = true;
            parameters.GetPlayerProfile = true;
            parameters.GetUserData = true;
            parameters.GetUserReadOnlyData = true;
            parameters.ProfileConstraints = new PlayerProfileViewConstraints();
            parameters.ProfileConstraints.ShowLocations = true;
            parameters.ProfileConstraints.ShowOrigination = true;
            parameters.ProfileConstraints.ShowDisplayName = true;
            parameters.ProfileConstraints.ShowAvatarUrl = true;
            parameters.ProfileConstraints.ShowStatistics = true;

            // CreateAccount is true, so an unknown custom id creates a new PlayFab account instead
            // of failing.
            var request = new LoginWithCustomIDRequest() { TitleId = playFabTitleId, CustomId = customId, CreateAccount = true, InfoRequestParameters = parameters };
            PlayFabClientAPI.LoginWithCustomID(request, pSuccessCallback, pErrorCallback);
        }

        public void LoginWithFacebook(string pAccessToken, bool pCreateAccount, Action<LoginResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            Debug.Log("Logging into Facebook...");
            GetPlayerCombinedInfoRequestParams parameters = new GetPlayerCombinedInfoRequestParams();
            parameters.GetUserAccountInfo = true;
            parameters.GetPlayerProfile = true;
            parameters.GetUserData = true;
            parameters.GetUserReadOnlyData = true;
            parameters.ProfileConstraints = new PlayerProfileViewConstraints();
            parameters.ProfileConstraints.ShowLocations = true;
            parameters.ProfileConstraints.ShowOrigination = true;
            parameters.ProfileConstraints.ShowAvatarUrl = true;
            parameters.ProfileConstraints.ShowStatistics = true;

            // Unlike the custom-id login, the caller decides through pCreateAccount whether a new
            // account may be created for this Facebook token.
            var request = new LoginWithFacebookRequest() { TitleId = playFabTitleId, AccessToken = pAccessToken, CreateAccount = pCreateAccount, InfoRequestParameters = parameters};

            PlayFabClientAPI.LoginWithFacebook(request, pSuccessCallback, pErrorCallback);
        }

        public void UnlinkCustomId(Action<UnlinkCustomIDResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {

        }

        public void UnlinkDeviceiOS(Action<UnlinkIOSDeviceIDResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {

        }

        public void UnlinkDeviceAndroid(Action<UnlinkAndroidDeviceIDResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // Uses Unity's SystemInfo.deviceUniqueIdentifier as the device id, so this only
            // unlinks the id that this device reports.
            var request = new UnlinkAndroidDeviceIDRequest()
            {
                AndroidDeviceId = SystemInfo.deviceUniqueIdentifier
            };

            PlayFabClientAPI.UnlinkAndroidDeviceID(request, pSuccessCallback, pErrorCallback);
        }

        public void LinkWithFacebook(string pAccessToken, bool pForceLink, Action<LinkFacebookAccountResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            Debug.Log("Linking Facebook...");
            // pForceLink is passed through as ForceLink, which decides whether PlayFab may move a
            // Facebook account already linked to another player.
            LinkFacebookAccountRequest request = new LinkFacebookAccountRequest() { AccessToken = pAccessToken,  ForceLink = pForceLink};
            PlayFabClientAPI.LinkFacebookAccount(request, pSuccessCallback, pErrorCallback);
        }

        public void AuthenticateWithPlayFab(string pUserName, string pPassword, Action<LoginResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // Plain username and password login; unlike the other logins it sends no
            // InfoRequestParameters, so it requests no combined player info.
            var request = new LoginWithPlayFabRequest() { TitleId = playFabTitleId, Username = pUserName, Password = pPassword };
            PlayFabClientAPI.LoginWithPlayFab(request, pSuccessCallback, pErrorCallback);
        }

        public void ReadTitleData(Action<GetTitleDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // Keys is null, so no key filter is sent and the request covers the title data as a
            // whole.
            PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = null }, pSuccessCallback, pErrorCallback);
        }

        public void CreatePlayfabAccount(string pUserName, string pPassword, string pEmail, Action<RegisterPlayFabUserResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            var registerrequest = new RegisterPlayFabUserRequest() { TitleId = playFabTitleId, Username = pUserName, Password = pPassword, Email = pEmail };
            PlayFabClientAPI.RegisterPlayFabUser(registerrequest, pSuccessCallback, pErrorCallback);
        }

        public void GetAccountInfo(string pPlayFabId, Action<GetAccountInfoResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest { PlayFabId = pPlayFabId }, pSuccessCallback, pErrorCallback);
        }

        public void GetCatalogItems(int pCatalogVersion, Action<GetCatalogItemsResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // The numeric version is sent as text, so 3 is sent as "3".
            PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest { CatalogVersion = pCatalogVersion.ToString() }, pSuccessCallback, pErrorCallback);
        }

        public void GetUserData(string pPlayFabId, int pDataVersion, Action<GetUserDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // A pDataVersion of -1 means no version filter. Any other value becomes
            // IfChangedFromDataVersion, so 5 asks only for data changed since version 5. Other
            // negative values are cast unchecked by default, so -2 would become 4294967294.
            GetUserDataRequest request;
            if (pDataVersion == -1)
            {
                request = new GetUserDataRequest() { PlayFabId = pPlayFabId};
            }
            else
            {
                request = new GetUserDataRequest() { PlayFabId = pPlayFabId, IfChangedFromDataVersion = (uint)pDataVersion};
            }

            PlayFabClientAPI.GetUserData(request, pSuccessCallback, pErrorCallback);
        }

        public void GetUserPublisherData(string pPlayFabId, int pDataVersion, Action<GetUserDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // Uses the same -1 convention as GetUserData, but reads publisher-scoped data.
            GetUserDataRequest request;
            if (pDataVersion == -1)
            {
                request = new GetUserDataRequest() { PlayFabId = pPlayFabId };
            }
            else
            {
                request = new GetUserDataRequest() { PlayFabId = pPlayFabId, IfChangedFromDataVersion = (uint)pDataVersion };
            }

            PlayFabClientAPI.GetUserPublisherData(request, pSuccessCallback, pErrorCallback);
        }

        public void SetUserData(Dictionary<string, string> pData, Action<UpdateUserDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // Writes the keys in pData for the logged-in player; other keys are not part of the
            // request.
            var request = new UpdateUserDataRequest { Data = pData };
            PlayFabClientAPI.UpdateUserData(request, pSuccessCallback, pErrorCallback);
        }

        public void SetUserPublisherData(Dictionary<string, string> pData, Action<UpdateUserDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            var request = new UpdateUserDataRequest { Data = pData };
            PlayFabClientAPI.UpdateUserPublisherData(request, pSuccessCallback, pErrorCallback);
        }

        /// <summary>
        /// Buys pName with the fixed currency code "AA" and the fixed price 200 for every item. The
        /// caller gets no callback: success is only logged in OnPurchaseCompleted and failure is
        /// logged by OnApiCallError.
        /// </summary>
        public void PurchaseItem(string pName)
        {
            var request = new PurchaseItemRequest()
            {
                ItemId = pName,
                VirtualCurrency = "AA",
                Price = 200
            };

            PlayFabClientAPI.PurchaseItem(request, result => OnPurchaseCompleted(result), OnApiCallError);
        }

        void OnPurchaseCompleted(PurchaseItemResult result)
        {
            Debug.Log("Purchase succesfully completed");
        }

        public void UpdateUserTitleDisplayName(string pUserName, Action<UpdateUserTitleDisplayNameResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            // Sets the logged-in player's title-specific display name to pUserName.
            UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest()
            {
                DisplayName = pUserName
            };

            PlayFabClientAPI.UpdateUserTitleDisplayName(request, pSuccessCallback, pErrorCallback);
        }

        /// <summary>
        /// Both branches send pStartPosition as the StartPosition of the request.
        /// </summary>
        public void LoadLeaderboard(string pLeaderboardId, int pStartPosition, int pNumberOfUsers, bool pOnlyFriends, Action<GetLeaderboardResult> pResultCallback, Action<PlayFabError> pErrorCallback)
        {
            // The friends branch also includes Facebook friends. Both branches request avatar URL,
            // display name and statistics for each entry's profile.
            if(pOnlyFriends)
            {
                GetFriendLeaderboardRequest request = new GetFriendLeaderboardRequest()
                {
                    MaxResultsCount = pNumberOfUsers,
                    StartPosition = pStartPosition,
                    StatisticName = pLeaderboardId,
                    IncludeFacebookFriends = true,
                    ProfileConstraints =  new PlayerProfileViewConstraints
                    {
                        ShowAvatarUrl = true,
                        ShowDisplayName = true,
                        ShowStatistics = true
                    }
                };

                PlayFabClientAPI.GetFriendLeaderboard(request, pResultCallback, pErrorCallback);

            }
            else
            {
                GetLeaderboardRequest request = new GetLeaderboardRequest()
                {
                    MaxResultsCount = pNumberOfUsers,
                    StartPosition = pStartPosition,
                    StatisticName = pLeaderboardId,
                    ProfileConstraints = new PlayerProfileViewConstraints
                    {
                        ShowAvatarUrl = true,
                        ShowDisplayName = true,
                        ShowStatistics = true
                    }
                };

                PlayFabClientAPI.GetLeaderboard(request, pResultCallback, pErrorCallback);
            }
        }

        public void LoadLeaderboardAroundPlayer(string pLeaderboardId, int pNumberOfUsers, Action<GetLeaderboardAroundPlayerResult> pResultCallback, Action<PlayFabError> pErrorCallback)
        {
            // Centers the result window on the logged-in player. Unlike LoadLeaderboard, it sets
            // no ProfileConstraints.
            GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest()
            {
                MaxResultsCount = pNumberOfUsers,
                StatisticName = pLeaderboardId
            };
            PlayFabClientAPI.GetLeaderboardAroundPlayer(request, pResultCallback, pErrorCallback);
        }

        public void LoadFriendsLeaderboardAroundPlayer(string pLeaderboardId, int pNumberOfUsers, Action<GetFriendLeaderboardAroundPlayerResult> pResultCallback, Action<PlayFabError> pErrorCallback)
        {
            // Works like LoadLeaderboardAroundPlayer but limits the list to friends, Facebook
            // friends included.
            GetFriendLeaderboardAroundPlayerRequest request = new GetFriendLeaderboardAroundPlayerRequest()
            {
                MaxResultsCount = pNumberOfUsers,
                StatisticName = pLeaderboardId,
                IncludeFacebookFriends = true
            };

            PlayFabClientAPI.GetFriendLeaderboardAroundPlayer(request, pResultCallback, pErrorCallback);     
        }

        public void SubmitScore(string pLeaderboard, int pValue, Action<UpdatePlayerStatisticsResult> pResultCallback, Action<PlayFabError> pErrorCallback)
        {
            // Sends a single statistic update. pLeaderboard is used as the statistic name, just as
            // LoadLeaderboard passes its leaderboard id as StatisticName.
            var requestList = new List<StatisticUpdate>();
            var newStat = new StatisticUpdate();
            newStat.StatisticName = pLeaderboard;
            newStat.Value = pValue;
            requestList.Add(newStat);
            PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest() { Statistics = requestList }, pResultCallback, pErrorCallback);
        }

        public void UpdateHighScoresCharacters(int pScoreCharactersId, int pDistanceCharactersId, Action<UpdatePlayerStatisticsResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
        {
            UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest();

            // Both values go in one request under fixed statistic names, so the two updates travel
            // together and the callback fires once. The values are character ids stored as
            // statistics.
            var scoreStat = new StatisticUpdate();
            scoreStat.StatisticName = "MAX_SCORE_CHARACTER_STAT";
            scoreStat.Value = pScoreCharactersId;

            var distanceStat = new StatisticUpdate();
            distanceStat.StatisticName = "MAX_DISTANCE_CHARACTER_STAT";
            distanceStat.Value = pDistanceCharactersId;

            request.Statistics = new List<StatisticUpdate>();
            request.Statistics.Add(scoreStat);
            request.Statistics.Add(distanceStat);

            PlayFabClientAPI.UpdatePlayerStatistics(request, pSuccessCallback, pErrorCallback);
        }

        public void GetPlayerStatistics(Action<GetPlayerStatisticsResult> pResult, Action<PlayFabError> pErrorCallback)
        {
            GetPlayerStatisticsRequest requestStats = new GetPlayerStatisticsRequest();

            List<string> statList = new List<string>();
            statList.Add("MAX_DISTANCE_LEADERBOARDAF");
            statList.Add("MAX_DISTANCE_LEADERBOARDAN");
            statList.Add("MAX_DISTANCE_LEADERBOARDAS");
            statList.Add("MAX_DISTANCE_LEADERBOARDEU");
            statList.Add("MAX_DISTANCE_LEADERBOARDNA");
            statList.Add("MAX_DISTANCE_LEADERBOARDOC");
            statList.Add("MAX_DISTANCE_LEADERBOARDSA");
            statList.Add("MAX_SCORE_LEADERBOARDAF");
            statList.Add("MAX_SCORE_LEADERBOARDAN");
            statList.Add("MAX_SCORE_LEADERBOARDAS");
            statList.Add("MAX_SCORE_LEADERBOARDEU");
            statList.Add("MAX_SCORE_LEADERBOARDNA");
            statList.Add("MAX_SCORE_LEADERBOARDOC");
            statList.Add("MAX_SCORE_LEADERBOARDSA");
            statList.Add("MAX_DISTANCE_CHARACTER_STAT");
            statList.Add("MAX_SCORE_CHARACTER_STAT");
            statList.Add("SCORE_FIRST_PLACE_STARS_COUNT");
            statList.Add("DISTANCE_FIRST_PLACE_STARS_COUNT");

            PlayFabClientAPI.GetPlayerStatistics(requestStats, pResult, pErrorCallback);
        }

        public void GetServerTime(Action<GetTimeResult> pResult, Action<PlayFabError> pErrorCallback)
        {
            // The request has no fields; the result carries the server's current time.
            GetTimeRequest request = new GetTimeRequest();
            PlayFabClientAPI.GetTime(request, pResult, pErrorCallback);
        }

        /// <summary>
        /// Failure handler for PurchaseItem. It builds one error log in three parts: "HTTP:" with
        /// the code, "ERROR:" with the error and its message, and one line per ErrorDetails entry
        /// when any are present.
        /// </summary>
        static void OnApiCallError(PlayFabError err)
        {
            string title = String.Format("HTTP:{0}",err.HttpCode);
            string message = String.Format("ERROR:{0} -- {1}",err.Error, err.ErrorMessage);
            string errorDetails = string.Empty;
            if (err.ErrorDetails != null)
            {
                foreach (KeyValuePair<string, List<string>> entry in err.ErrorDetails)
                {
                    errorDetails += string.Format("{0} \n", entry.ToString());
                }
            }
            Debug.LogError(string.Format("{0}\n {1}\n {2}\n", title,message,errorDetails));
        }
    }
}
