// Stand-in for PlayFab.PlayFabClientAPI (PlayFab SDK, not available here): the client calls the game makes, answered at once by the in-process stand-in backend through the same callbacks.
using System;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		public static bool IsClientLoggedIn()
		{
			return StandInBackend.LoggedIn;
		}

		// Runs the call on the backend, then hands its result or its error to the matching callback.
		static void Answer<TResult>(Func<TResult> pCall, Action<TResult> pResultCallback, Action<PlayFabError> pErrorCallback)
		{
			TResult result;
			try
			{
				// The call and its callback both run before the API method returns, unlike the
				// SDK, which answers on a later frame once the HTTP reply arrives.
				result = pCall();
			}
			catch (StandInBackend.Failure failure)
			{
				// HttpStatus here comes only from the code: 400 gives BadRequest, 401 Unauthorized
				// and any other, such as 404, NotFound.
				PlayFabError error = new PlayFabError { HttpCode = failure.HttpCode, HttpStatus = failure.HttpCode == 400 ? "BadRequest" : failure.HttpCode == 401 ? "Unauthorized" : "NotFound", Error = failure.Code, ErrorMessage = failure.Message };
				if (pErrorCallback != null)
					pErrorCallback(error);
				else
					Debug.LogError("[PlayFab stand-in] " + error.GenerateErrorReport());
				return;
			}
			if (pResultCallback != null)
				pResultCallback(result);
		}

		/// <summary>
		/// The SDK's optional customData and extraHeaders parameters are absent from every call
		/// here.
		/// </summary>
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.LoginWithCustomID(request), resultCallback, errorCallback);
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.LoginWithFacebook(request), resultCallback, errorCallback);
		}

		public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.LoginWithPlayFab(request), resultCallback, errorCallback);
		}

		public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.RegisterPlayFabUser(request), resultCallback, errorCallback);
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.LinkFacebookAccount(request), resultCallback, errorCallback);
		}

		public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.UnlinkAndroidDeviceID(request), resultCallback, errorCallback);
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetAccountInfo(request), resultCallback, errorCallback);
		}

		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.UpdateUserTitleDisplayName(request), resultCallback, errorCallback);
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetTitleData(request), resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetUserData(request), resultCallback, errorCallback);
		}

		public static void GetUserPublisherData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetUserPublisherData(request), resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.UpdateUserData(request), resultCallback, errorCallback);
		}

		public static void UpdateUserPublisherData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.UpdateUserPublisherData(request), resultCallback, errorCallback);
		}

		public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetCatalogItems(request), resultCallback, errorCallback);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetUserInventory(), resultCallback, errorCallback);
		}

		public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.PurchaseItem(request), resultCallback, errorCallback);
		}

		public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.UpdatePlayerStatistics(request), resultCallback, errorCallback);
		}

		public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetPlayerStatistics(request), resultCallback, errorCallback);
		}

		public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetLeaderboard(request), resultCallback, errorCallback);
		}

		public static void GetFriendLeaderboard(GetFriendLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetFriendLeaderboard(request), resultCallback, errorCallback);
		}

		public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetLeaderboardAroundPlayer(request), resultCallback, errorCallback);
		}

		public static void GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest request, Action<GetFriendLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetFriendLeaderboardAroundPlayer(request), resultCallback, errorCallback);
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.GetTime(), resultCallback, errorCallback);
		}

		public static void AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest request, Action<AndroidDevicePushNotificationRegistrationResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			Answer(() => StandInBackend.AndroidDevicePushNotificationRegistration(request), resultCallback, errorCallback);
		}
	}
}
