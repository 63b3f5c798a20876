// Stand-in for PlayFab.ClientModels (PlayFab SDK request/result models, not available here): the fields the game reads and writes; [Serializable] as in the SDK, since the save file holds UserAccountInfo.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public enum ContinentCode { AF, AN, AS, EU, NA, OC, SA }

	// Only the country the stand-in answers with.
	public enum CountryCode { US }

	public enum UserDataPermission { Private, Public }

	[Serializable]
	public class PlayerProfileViewConstraints
	{
		public bool ShowAvatarUrl;
		public bool ShowDisplayName;
		public bool ShowLocations;
		public bool ShowOrigination;
		public bool ShowStatistics;
	}

	[Serializable]
	public class GetPlayerCombinedInfoRequestParams
	{
		public bool GetUserAccountInfo;
		public bool GetPlayerProfile;
		public bool GetUserData;
		public bool GetUserReadOnlyData;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	[Serializable]
	public class GetPlayerCombinedInfoResultPayload
	{
		public UserAccountInfo AccountInfo;
		public PlayerProfileModel PlayerProfile;
		public Dictionary<string, UserDataRecord> UserData;
		public uint UserDataVersion;
		public Dictionary<string, UserDataRecord> UserReadOnlyData;
		public uint UserReadOnlyDataVersion;
	}

	[Serializable]
	public class UserTitleInfo
	{
		public string DisplayName;
		public DateTime Created;
		public DateTime? LastLogin;
	}

	[Serializable]
	public class UserPrivateAccountInfo
	{
		public string Email;
	}

	[Serializable]
	public class UserFacebookInfo
	{
		public string FacebookId;
		public string FullName;
	}

	[Serializable]
	public class UserCustomIdInfo
	{
		public string CustomId;
	}

	[Serializable]
	public class UserAndroidDeviceInfo
	{
		public string AndroidDeviceId;
	}

	[Serializable]
	public class UserAccountInfo
	{
		public string PlayFabId;
		public DateTime Created;
		public string Username;
		public UserTitleInfo TitleInfo;
		public UserPrivateAccountInfo PrivateInfo;
		public UserFacebookInfo FacebookInfo;
		public UserCustomIdInfo CustomIdInfo;
		public UserAndroidDeviceInfo AndroidDeviceInfo;
	}

	[Serializable]
	public class LocationModel
	{
		public ContinentCode? ContinentCode;
		public CountryCode? CountryCode;
	}

	[Serializable]
	public class StatisticModel
	{
		public string Name;
		public int Value;
		public int Version;
	}

	[Serializable]
	public class PlayerProfileModel
	{
		public string PlayerId;
		public string DisplayName;
		public string AvatarUrl;
		public List<LocationModel> Locations;
		public List<StatisticModel> Statistics;
	}

	[Serializable]
	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
		public UserDataPermission? Permission;
	}

	[Serializable]
	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	[Serializable]
	public class LoginWithFacebookRequest
	{
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	[Serializable]
	public class LoginWithPlayFabRequest
	{
		public string TitleId;
		public string Username;
		public string Password;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	[Serializable]
	public class LoginResult
	{
		public string PlayFabId;
		public string SessionTicket;
		public bool NewlyCreated;
		public DateTime? LastLoginTime;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	[Serializable]
	public class RegisterPlayFabUserRequest
	{
		public string TitleId;
		public string Username;
		public string Password;
		public string Email;
	}

	[Serializable]
	public class RegisterPlayFabUserResult
	{
		public string PlayFabId;
		public string SessionTicket;
		public string Username;
	}

	[Serializable]
	public class LinkFacebookAccountRequest
	{
		public string AccessToken;
		public bool? ForceLink;
	}

	[Serializable]
	public class LinkFacebookAccountResult
	{
	}

	[Serializable]
	public class UnlinkAndroidDeviceIDRequest
	{
		public string AndroidDeviceId;
	}

	[Serializable]
	public class UnlinkAndroidDeviceIDResult
	{
	}

	[Serializable]
	public class UnlinkIOSDeviceIDResult
	{
	}

	[Serializable]
	public class UnlinkCustomIDResult
	{
	}

	[Serializable]
	public class GetAccountInfoRequest
	{
		public string PlayFabId;
	}

	[Serializable]
	public class GetAccountInfoResult
	{
		public UserAccountInfo AccountInfo;
	}

	[Serializable]
	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	[Serializable]
	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}

	[Serializable]
	public class GetCatalogItemsRequest
	{
		public string CatalogVersion;
	}

	[Serializable]
	public class CatalogItem
	{
		public string ItemId;
		public string ItemClass;
		public string CatalogVersion;
		public string DisplayName;
		public string Description;
		public Dictionary<string, uint> VirtualCurrencyPrices;
	}

	[Serializable]
	public class GetCatalogItemsResult
	{
		public List<CatalogItem> Catalog;
	}

	[Serializable]
	public class ItemInstance
	{
		public string ItemId;
		public string ItemInstanceId;
		public string ItemClass;
		public string CatalogVersion;
		public string DisplayName;
		public DateTime? PurchaseDate;
		public string UnitCurrency;
		public uint UnitPrice;
	}

	[Serializable]
	public class GetUserInventoryRequest
	{
	}

	[Serializable]
	public class GetUserInventoryResult
	{
		public List<ItemInstance> Inventory;
		public Dictionary<string, int> VirtualCurrency;
	}

	[Serializable]
	public class PurchaseItemRequest
	{
		public string ItemId;
		public string VirtualCurrency;
		public int Price;
		public string CatalogVersion;
	}

	[Serializable]
	public class PurchaseItemResult
	{
		public List<ItemInstance> Items;
	}

	[Serializable]
	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
		public uint? IfChangedFromDataVersion;
	}

	[Serializable]
	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
		public uint DataVersion;
	}

	[Serializable]
	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
		public List<string> KeysToRemove;
		public UserDataPermission? Permission;
	}

	[Serializable]
	public class UpdateUserDataResult
	{
		public uint DataVersion;
	}

	[Serializable]
	public class UpdateUserTitleDisplayNameRequest
	{
		public string DisplayName;
	}

	[Serializable]
	public class UpdateUserTitleDisplayNameResult
	{
		public string DisplayName;
	}

	[Serializable]
	public class PlayerLeaderboardEntry
	{
		public string PlayFabId;
		public string DisplayName;
		public int StatValue;
		public int Position;
		public PlayerProfileModel Profile;
	}

	[Serializable]
	public class GetLeaderboardRequest
	{
		public string StatisticName;
		public int StartPosition;
		public int? MaxResultsCount;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	[Serializable]
	public class GetFriendLeaderboardRequest
	{
		public string StatisticName;
		public int StartPosition;
		public int? MaxResultsCount;
		public bool? IncludeFacebookFriends;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	[Serializable]
	public class GetLeaderboardResult
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	[Serializable]
	public class GetLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
		public string PlayFabId;
		public int? MaxResultsCount;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	[Serializable]
	public class GetLeaderboardAroundPlayerResult
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	[Serializable]
	public class GetFriendLeaderboardAroundPlayerRequest
	{
		public string StatisticName;
		public string PlayFabId;
		public int? MaxResultsCount;
		public bool? IncludeFacebookFriends;
		public PlayerProfileViewConstraints ProfileConstraints;
	}

	[Serializable]
	public class GetFriendLeaderboardAroundPlayerResult
	{
		public List<PlayerLeaderboardEntry> Leaderboard;
	}

	[Serializable]
	public class StatisticUpdate
	{
		public string StatisticName;
		public int Value;
	}

	[Serializable]
	public class UpdatePlayerStatisticsRequest
	{
		public List<StatisticUpdate> Statistics;
	}

	[Serializable]
	public class UpdatePlayerStatisticsResult
	{
	}

	[Serializable]
	public class GetPlayerStatisticsRequest
	{
		public List<string> StatisticNames;
	}

	[Serializable]
	public class StatisticValue
	{
		public string StatisticName;
		public int Value;
		public uint Version;
	}

	[Serializable]
	public class GetPlayerStatisticsResult
	{
		public List<StatisticValue> Statistics;
	}

	[Serializable]
	public class GetTimeRequest
	{
	}

	[Serializable]
	public class GetTimeResult
	{
		public DateTime Time;
	}

	[Serializable]
	public class AndroidDevicePushNotificationRegistrationRequest
	{
		public string DeviceToken;
	}

	[Serializable]
	public class AndroidDevicePushNotificationRegistrationResult
	{
	}

	[Serializable]
	public class RegisterForIOSPushNotificationResult
	{
	}
}
