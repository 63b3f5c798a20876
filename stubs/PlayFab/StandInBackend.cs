// Stand-in for the PlayFab title backend (PlayFab service, not available here): players, data, statistics and inventory kept in a JSON file under persistentDataPath; title data and catalog read from PlayFabTitleData.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Facebook.Unity;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	internal static class StandInBackend
	{
		internal class Failure : Exception
		{
			public readonly PlayFabErrorCode Code;
			public readonly int HttpCode;

			public Failure(PlayFabErrorCode pCode, string pMessage, int pHttpCode = 400) : base(pMessage)
			{
				Code = pCode;
				HttpCode = pHttpCode;
			}
		}

		internal class StoredRecord
		{
			public string Value;
			public DateTime LastUpdated;
			public UserDataPermission Permission;
		}

		internal class StoredStatistic
		{
			public int Value;
			public DateTime Updated;
		}

		internal class StoredPlayer
		{
			public string PlayFabId;
			public DateTime Created;
			public DateTime? LastLogin;
			public string CustomId;
			public string FacebookId;
			public string FacebookName;
			public string Username;
			public string PasswordHash;
			public string Email;
			public string DisplayName;
			public string AndroidDeviceId;
			public string PushDeviceToken;
			public Dictionary<string, StoredRecord> UserData = new Dictionary<string, StoredRecord>();
			public uint UserDataVersion;
			public Dictionary<string, StoredRecord> PublisherData = new Dictionary<string, StoredRecord>();
			public uint PublisherDataVersion;
			public Dictionary<string, StoredRecord> ReadOnlyData = new Dictionary<string, StoredRecord>();
			public uint ReadOnlyDataVersion;
			public Dictionary<string, StoredStatistic> Statistics = new Dictionary<string, StoredStatistic>();
			public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
			public List<ItemInstance> Inventory = new List<ItemInstance>();
		}

		internal class StoredState
		{
			public List<StoredPlayer> Players = new List<StoredPlayer>();
		}

		internal class TitleFile
		{
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public List<CatalogItem> Catalog = new List<CatalogItem>();
			public Dictionary<string, string> StatisticAggregation = new Dictionary<string, string>();
		}

		const string STORE_FILE = "PlayFabStandIn.json";
		const string TITLE_FILE = "PlayFabTitleData.json";
		const string CATALOG_KEY = "Catalog";
		const string AGGREGATION_KEY = "StatisticAggregation";

		static readonly JsonSerializerOptions _json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, PropertyNameCaseInsensitive = true };

		static StoredState _state;
		static string _loadedPath;
		static string _sessionPlayerId;

		// ---- storage ----

		static string StorePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, STORE_FILE);
			}
		}

		// A new persistentDataPath (another test, another device) means another backend: reload and drop the session.
		static StoredState State
		{
			get
			{
				string path = StorePath;
				if (_state == null || path != _loadedPath)
				{
					_loadedPath = path;
					_sessionPlayerId = null;
					_state = new StoredState();
					if (path != null && File.Exists(path))
					{
						try
						{
							_state = JsonSerializer.Deserialize<StoredState>(File.ReadAllText(path), _json) ?? new StoredState();
						}
						catch (JsonException e)
						{
							Debug.LogWarning("[PlayFab stand-in] unreadable " + path + ", starting empty: " + e.Message);
						}
					}
				}
				return _state;
			}
		}

		static void Save()
		{
			if (_loadedPath == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(_loadedPath));
			File.WriteAllText(_loadedPath, JsonSerializer.Serialize(_state, _json));
		}

		internal static TitleFile ReadTitleFile()
		{
			TitleFile title = new TitleFile();
			string path = AppContext.BaseDirectory + "/" + TITLE_FILE;
			if (!File.Exists(path))
				return title;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty property in doc.RootElement.EnumerateObject())
				{
					if (property.Name == CATALOG_KEY)
						title.Catalog = JsonSerializer.Deserialize<List<CatalogItem>>(property.Value.GetRawText(), _json) ?? new List<CatalogItem>();
					else if (property.Name == AGGREGATION_KEY)
						title.StatisticAggregation = JsonSerializer.Deserialize<Dictionary<string, string>>(property.Value.GetRawText(), _json);
					else
						title.Data[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
				}
			}
			foreach (CatalogItem item in title.Catalog)
			{
				if (item.VirtualCurrencyPrices == null)
					item.VirtualCurrencyPrices = new Dictionary<string, uint>();
			}
			return title;
		}

		// ---- players and session ----

		internal static bool LoggedIn
		{
			get { return State != null && _sessionPlayerId != null; }
		}

		// The signed-in player; every call but the logins needs one.
		static StoredPlayer Current()
		{
			StoredPlayer player = _sessionPlayerId == null ? null : Find(p => p.PlayFabId == _sessionPlayerId);
			if (player == null)
				throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method", 401);
			return player;
		}

		static StoredPlayer Find(Func<StoredPlayer, bool> pMatch)
		{
			return State.Players.FirstOrDefault(pMatch);
		}

		static StoredPlayer Target(string pPlayFabId)
		{
			StoredPlayer current = Current();
			if (string.IsNullOrEmpty(pPlayFabId) || pPlayFabId == current.PlayFabId)
				return current;
			StoredPlayer player = Find(p => p.PlayFabId == pPlayFabId);
			if (player == null)
				throw new Failure(PlayFabErrorCode.AccountNotFound, "Account not found", 404);
			return player;
		}

		static StoredPlayer NewPlayer()
		{
			StoredPlayer player = new StoredPlayer { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), Created = DateTime.UtcNow };
			State.Players.Add(player);
			return player;
		}

		static string Hash(string pPassword)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(pPassword ?? string.Empty)));
		}

		static LoginResult StartSession(StoredPlayer pPlayer, bool pCreated, GetPlayerCombinedInfoRequestParams pInfo)
		{
			DateTime? previous = pPlayer.LastLogin;
			pPlayer.LastLogin = DateTime.UtcNow;
			_sessionPlayerId = pPlayer.PlayFabId;
			Save();
			return new LoginResult
			{
				PlayFabId = pPlayer.PlayFabId,
				SessionTicket = pPlayer.PlayFabId + "-" + Guid.NewGuid().ToString("N").ToUpperInvariant(),
				NewlyCreated = pCreated,
				LastLoginTime = previous,
				InfoResultPayload = Payload(pPlayer, pInfo)
			};
		}

		static string ResolveFacebook(string pAccessToken, out string pName)
		{
			string id;
			if (!FacebookLocalUser.TryResolveToken(pAccessToken, out id, out pName))
				throw new Failure(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token");
			return id;
		}

		/// <summary>
		/// TitleId in this and the other login requests is ignored here; the service keeps a
		/// separate set of players for each title.
		/// </summary>
		internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest pRequest)
		{
			if (string.IsNullOrEmpty(pRequest.CustomId))
				throw new Failure(PlayFabErrorCode.InvalidParams, "CustomId is required");
			StoredPlayer player = Find(p => p.CustomId == pRequest.CustomId);
			bool created = player == null;
			if (created)
			{
				if (pRequest.CreateAccount != true)
					throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found", 404);
				player = NewPlayer();
				player.CustomId = pRequest.CustomId;
			}
			return StartSession(player, created, pRequest.InfoRequestParameters);
		}

		internal static LoginResult LoginWithFacebook(LoginWithFacebookRequest pRequest)
		{
			string name;
			string facebookId = ResolveFacebook(pRequest.AccessToken, out name);
			StoredPlayer player = Find(p => p.FacebookId == facebookId);
			bool created = player == null;
			if (created)
			{
				if (pRequest.CreateAccount != true)
					throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found", 404);
				player = NewPlayer();
				player.FacebookId = facebookId;
			}
			player.FacebookName = name;
			return StartSession(player, created, pRequest.InfoRequestParameters);
		}

		internal static LoginResult LoginWithPlayFab(LoginWithPlayFabRequest pRequest)
		{
			StoredPlayer player = Find(p => p.Username != null && string.Equals(p.Username, pRequest.Username, StringComparison.OrdinalIgnoreCase));
			if (player == null)
				throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found", 404);
			if (player.PasswordHash != Hash(pRequest.Password))
				throw new Failure(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password", 401);
			return StartSession(player, false, pRequest.InfoRequestParameters);
		}

		internal static RegisterPlayFabUserResult RegisterPlayFabUser(RegisterPlayFabUserRequest pRequest)
		{
			// Only emptiness is checked here; the service also limits usernames to 3 to 20
			// characters and passwords to 6 to 100.
			if (string.IsNullOrEmpty(pRequest.Username) || string.IsNullOrEmpty(pRequest.Password))
				throw new Failure(PlayFabErrorCode.InvalidParams, "Username and Password are required");
			if (Find(p => p.Username != null && string.Equals(p.Username, pRequest.Username, StringComparison.OrdinalIgnoreCase)) != null)
				throw new Failure(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
			StoredPlayer player = NewPlayer();
			player.Username = pRequest.Username;
			player.PasswordHash = Hash(pRequest.Password);
			player.Email = pRequest.Email;
			LoginResult login = StartSession(player, true, null);
			return new RegisterPlayFabUserResult { PlayFabId = login.PlayFabId, SessionTicket = login.SessionTicket, Username = player.Username };
		}

		internal static LinkFacebookAccountResult LinkFacebookAccount(LinkFacebookAccountRequest pRequest)
		{
			StoredPlayer player = Current();
			string name;
			string facebookId = ResolveFacebook(pRequest.AccessToken, out name);
			if (player.FacebookId != null && player.FacebookId != facebookId)
				throw new Failure(PlayFabErrorCode.AccountAlreadyLinked, "This player is already linked to another Facebook account");
			StoredPlayer owner = Find(p => p.FacebookId == facebookId && p != player);
			if (owner != null)
			{
				if (pRequest.ForceLink != true)
					throw new Failure(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is already linked to another player");
				owner.FacebookId = null;
				owner.FacebookName = null;
			}
			player.FacebookId = facebookId;
			player.FacebookName = name;
			Save();
			return new LinkFacebookAccountResult();
		}

		internal static UnlinkAndroidDeviceIDResult UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest pRequest)
		{
			StoredPlayer player = Current();
			if (player.AndroidDeviceId == null || (pRequest.AndroidDeviceId != null && pRequest.AndroidDeviceId != player.AndroidDeviceId))
				throw new Failure(PlayFabErrorCode.AccountNotLinked, "No Android device of that id is linked to this player");
			player.AndroidDeviceId = null;
			Save();
			return new UnlinkAndroidDeviceIDResult();
		}

		// ---- account and profile ----

		static UserAccountInfo AccountInfo(StoredPlayer pPlayer)
		{
			return new UserAccountInfo
			{
				PlayFabId = pPlayer.PlayFabId,
				Created = pPlayer.Created,
				Username = pPlayer.Username,
				TitleInfo = new UserTitleInfo { DisplayName = pPlayer.DisplayName, Created = pPlayer.Created, LastLogin = pPlayer.LastLogin },
				PrivateInfo = pPlayer.Email == null ? null : new UserPrivateAccountInfo { Email = pPlayer.Email },
				FacebookInfo = pPlayer.FacebookId == null ? null : new UserFacebookInfo { FacebookId = pPlayer.FacebookId, FullName = pPlayer.FacebookName },
				CustomIdInfo = pPlayer.CustomId == null ? null : new UserCustomIdInfo { CustomId = pPlayer.CustomId },
				AndroidDeviceInfo = pPlayer.AndroidDeviceId == null ? null : new UserAndroidDeviceInfo { AndroidDeviceId = pPlayer.AndroidDeviceId }
			};
		}

		// Without constraints a profile shows the player id and display name only.
		static PlayerProfileModel Profile(StoredPlayer pPlayer, PlayerProfileViewConstraints pShow)
		{
			PlayerProfileModel profile = new PlayerProfileModel { PlayerId = pPlayer.PlayFabId, DisplayName = pPlayer.DisplayName };
			if (pShow == null)
				return profile;
			if (!pShow.ShowDisplayName)
				profile.DisplayName = null;
			// ShowAvatarUrl and ShowOrigination have no effect here, and ShowLocations always
			// gives North America and the United States, where the service reports the player's
			// last login location.
			if (pShow.ShowLocations)
				profile.Locations = new List<LocationModel> { new LocationModel { ContinentCode = ContinentCode.NA, CountryCode = CountryCode.US } };
			if (pShow.ShowStatistics)
				profile.Statistics = pPlayer.Statistics.Select(s => new StatisticModel { Name = s.Key, Value = s.Value.Value, Version = 0 }).ToList();
			return profile;
		}

		static GetPlayerCombinedInfoResultPayload Payload(StoredPlayer pPlayer, GetPlayerCombinedInfoRequestParams pInfo)
		{
			if (pInfo == null)
				return null;
			GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
			if (pInfo.GetUserAccountInfo)
				payload.AccountInfo = AccountInfo(pPlayer);
			if (pInfo.GetPlayerProfile)
				payload.PlayerProfile = Profile(pPlayer, pInfo.ProfileConstraints);
			if (pInfo.GetUserData)
			{
				payload.UserData = Records(pPlayer.UserData, null, false);
				payload.UserDataVersion = pPlayer.UserDataVersion;
			}
			if (pInfo.GetUserReadOnlyData)
			{
				payload.UserReadOnlyData = Records(pPlayer.ReadOnlyData, null, false);
				payload.UserReadOnlyDataVersion = pPlayer.ReadOnlyDataVersion;
			}
			return payload;
		}

		internal static GetAccountInfoResult GetAccountInfo(GetAccountInfoRequest pRequest)
		{
			return new GetAccountInfoResult { AccountInfo = AccountInfo(Target(pRequest.PlayFabId)) };
		}

		internal static UpdateUserTitleDisplayNameResult UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest pRequest)
		{
			StoredPlayer player = Current();
			// Only emptiness is checked here; the service also requires 3 to 25 characters and, by
			// default, a name that no other player of the title holds.
			if (string.IsNullOrEmpty(pRequest.DisplayName))
				throw new Failure(PlayFabErrorCode.InvalidParams, "DisplayName is required");
			player.DisplayName = pRequest.DisplayName;
			Save();
			return new UpdateUserTitleDisplayNameResult { DisplayName = player.DisplayName };
		}

		internal static AndroidDevicePushNotificationRegistrationResult AndroidDevicePushNotificationRegistration(AndroidDevicePushNotificationRegistrationRequest pRequest)
		{
			StoredPlayer player = Current();
			if (string.IsNullOrEmpty(pRequest.DeviceToken))
				throw new Failure(PlayFabErrorCode.InvalidParams, "DeviceToken is required");
			player.PushDeviceToken = pRequest.DeviceToken;
			Save();
			return new AndroidDevicePushNotificationRegistrationResult();
		}

		internal static GetTimeResult GetTime()
		{
			Current();
			return new GetTimeResult { Time = DateTime.UtcNow };
		}

		// ---- user and publisher data ----

		static Dictionary<string, UserDataRecord> Records(Dictionary<string, StoredRecord> pData, List<string> pKeys, bool pPublicOnly)
		{
			Dictionary<string, UserDataRecord> records = new Dictionary<string, UserDataRecord>();
			foreach (KeyValuePair<string, StoredRecord> pair in pData)
			{
				if ((pKeys != null && !pKeys.Contains(pair.Key)) || (pPublicOnly && pair.Value.Permission != UserDataPermission.Public))
					continue;
				records[pair.Key] = new UserDataRecord { Value = pair.Value.Value, LastUpdated = pair.Value.LastUpdated, Permission = pair.Value.Permission };
			}
			return records;
		}

		// Data comes back only when the stored version is newer than IfChangedFromDataVersion; another player's data shows only its public keys.
		static GetUserDataResult ReadData(GetUserDataRequest pRequest, bool pPublisher)
		{
			StoredPlayer player = Target(pRequest.PlayFabId);
			Dictionary<string, StoredRecord> data = pPublisher ? player.PublisherData : player.UserData;
			uint version = pPublisher ? player.PublisherDataVersion : player.UserDataVersion;
			bool unchanged = pRequest.IfChangedFromDataVersion.HasValue && version <= pRequest.IfChangedFromDataVersion.Value;
			return new GetUserDataResult
			{
				Data = unchanged ? new Dictionary<string, UserDataRecord>() : Records(data, pRequest.Keys, player.PlayFabId != _sessionPlayerId),
				DataVersion = version
			};
		}

		// A null value removes its key, as KeysToRemove does.
		static UpdateUserDataResult WriteData(UpdateUserDataRequest pRequest, bool pPublisher)
		{
			StoredPlayer player = Current();
			Dictionary<string, StoredRecord> data = pPublisher ? player.PublisherData : player.UserData;
			if (pRequest.Data != null)
			{
				foreach (KeyValuePair<string, string> pair in pRequest.Data)
				{
					if (pair.Value == null)
						data.Remove(pair.Key);
					else
						data[pair.Key] = new StoredRecord { Value = pair.Value, LastUpdated = DateTime.UtcNow, Permission = pRequest.Permission ?? UserDataPermission.Private };
				}
			}
			if (pRequest.KeysToRemove != null)
			{
				foreach (string key in pRequest.KeysToRemove)
					data.Remove(key);
			}
			uint version = pPublisher ? ++player.PublisherDataVersion : ++player.UserDataVersion;
			Save();
			return new UpdateUserDataResult { DataVersion = version };
		}

		internal static GetUserDataResult GetUserData(GetUserDataRequest pRequest) { return ReadData(pRequest, false); }
		internal static GetUserDataResult GetUserPublisherData(GetUserDataRequest pRequest) { return ReadData(pRequest, true); }
		internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest pRequest) { return WriteData(pRequest, false); }
		internal static UpdateUserDataResult UpdateUserPublisherData(UpdateUserDataRequest pRequest) { return WriteData(pRequest, true); }

		internal static GetTitleDataResult GetTitleData(GetTitleDataRequest pRequest)
		{
			// Unlike the other calls made after login, this needs no session here; the service
			// rejects a client GetTitleData that carries no session ticket.
			Dictionary<string, string> data = ReadTitleFile().Data;
			if (pRequest.Keys != null)
				data = data.Where(pair => pRequest.Keys.Contains(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
			return new GetTitleDataResult { Data = data };
		}

		// ---- catalog, inventory, virtual currency ----

		internal static GetCatalogItemsResult GetCatalogItems(GetCatalogItemsRequest pRequest)
		{
			Current();
			List<CatalogItem> catalog = ReadTitleFile().Catalog;
			// Every item in the title file comes back, with a missing CatalogVersion filled from
			// the request, where the service returns only the named catalog's items.
			foreach (CatalogItem item in catalog)
				item.CatalogVersion = item.CatalogVersion ?? pRequest.CatalogVersion;
			return new GetCatalogItemsResult { Catalog = catalog };
		}

		internal static GetUserInventoryResult GetUserInventory()
		{
			StoredPlayer player = Current();
			return new GetUserInventoryResult { Inventory = new List<ItemInstance>(player.Inventory), VirtualCurrency = new Dictionary<string, int>(player.VirtualCurrency) };
		}

		internal static PurchaseItemResult PurchaseItem(PurchaseItemRequest pRequest)
		{
			StoredPlayer player = Current();
			// The item is looked up in the one catalog of the title file whatever the request's
			// CatalogVersion, where the service searches the named catalog, or the primary one
			// when none is named.
			CatalogItem item = ReadTitleFile().Catalog.FirstOrDefault(i => i.ItemId == pRequest.ItemId);
			if (item == null)
				throw new Failure(PlayFabErrorCode.ItemNotFound, "Item " + pRequest.ItemId + " not found in the catalog");
			uint price;
			if (pRequest.VirtualCurrency == null || !item.VirtualCurrencyPrices.TryGetValue(pRequest.VirtualCurrency, out price))
				throw new Failure(PlayFabErrorCode.WrongVirtualCurrency, "Item " + item.ItemId + " is not sold for " + pRequest.VirtualCurrency);
			if (price != pRequest.Price)
				throw new Failure(PlayFabErrorCode.WrongPrice, "Item " + item.ItemId + " costs " + price + " " + pRequest.VirtualCurrency);
			int balance;
			// A currency the player has never held reads as 0 here; the service starts each player
			// with the initial deposit set for each of the title's currencies.
			player.VirtualCurrency.TryGetValue(pRequest.VirtualCurrency, out balance);
			if (balance < price)
				throw new Failure(PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + balance + " " + pRequest.VirtualCurrency + ", price " + price);
			player.VirtualCurrency[pRequest.VirtualCurrency] = balance - (int)price;
			ItemInstance instance = new ItemInstance
			{
				ItemId = item.ItemId,
				ItemInstanceId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
				ItemClass = item.ItemClass,
				CatalogVersion = item.CatalogVersion,
				DisplayName = item.DisplayName,
				PurchaseDate = DateTime.UtcNow,
				UnitCurrency = pRequest.VirtualCurrency,
				UnitPrice = price
			};
			player.Inventory.Add(instance);
			Save();
			return new PurchaseItemResult { Items = new List<ItemInstance> { instance } };
		}

		// ---- statistics and leaderboards ----

		// How a statistic combines updates ("Last", "Max", "Min", "Sum"), from the title file; a name ending in '*' is a prefix.
		static string Aggregation(Dictionary<string, string> pRules, string pName)
		{
			foreach (KeyValuePair<string, string> rule in pRules)
			{
				if (rule.Key == pName || (rule.Key.EndsWith("*") && pName.StartsWith(rule.Key.TrimEnd('*'))))
					return rule.Value;
			}
			return "Last";
		}

		internal static UpdatePlayerStatisticsResult UpdatePlayerStatistics(UpdatePlayerStatisticsRequest pRequest)
		{
			// Accepted from any signed-in player here; the service refuses client statistic
			// updates unless the title allows clients to post them.
			StoredPlayer player = Current();
			Dictionary<string, string> rules = ReadTitleFile().StatisticAggregation;
			foreach (StatisticUpdate update in pRequest.Statistics ?? new List<StatisticUpdate>())
			{
				if (string.IsNullOrEmpty(update.StatisticName))
					throw new Failure(PlayFabErrorCode.InvalidParams, "StatisticName is required");
				StoredStatistic old;
				int value = update.Value;
				if (player.Statistics.TryGetValue(update.StatisticName, out old))
				{
					switch (Aggregation(rules, update.StatisticName))
					{
						case "Max": value = Math.Max(old.Value, value); break;
						case "Min": value = Math.Min(old.Value, value); break;
						case "Sum": value = old.Value + value; break;
					}
					if (value == old.Value)
						continue;
				}
				player.Statistics[update.StatisticName] = new StoredStatistic { Value = value, Updated = DateTime.UtcNow };
			}
			Save();
			return new UpdatePlayerStatisticsResult();
		}

		internal static GetPlayerStatisticsResult GetPlayerStatistics(GetPlayerStatisticsRequest pRequest)
		{
			StoredPlayer player = Current();
			return new GetPlayerStatisticsResult
			{
				Statistics = player.Statistics
					.Where(s => pRequest.StatisticNames == null || pRequest.StatisticNames.Contains(s.Key))
					.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value.Value, Version = 0 }).ToList()
			};
		}

		// Every stored player holding the statistic, best first; equal values keep the order they were reached in.
		static List<PlayerLeaderboardEntry> Ranked(string pStatistic, PlayerProfileViewConstraints pShow)
		{
			Current();
			List<StoredPlayer> players = State.Players.Where(p => pStatistic != null && p.Statistics.ContainsKey(pStatistic))
				.OrderByDescending(p => p.Statistics[pStatistic].Value).ThenBy(p => p.Statistics[pStatistic].Updated).ToList();
			List<PlayerLeaderboardEntry> entries = new List<PlayerLeaderboardEntry>();
			for (int i = 0; i < players.Count; i++)
			{
				entries.Add(new PlayerLeaderboardEntry
				{
					PlayFabId = players[i].PlayFabId,
					DisplayName = players[i].DisplayName,
					StatValue = players[i].Statistics[pStatistic].Value,
					Position = i,
					Profile = Profile(players[i], pShow)
				});
			}
			return entries;
		}

		static int Count(int? pMaxResultsCount)
		{
			return Math.Max(1, Math.Min(100, pMaxResultsCount ?? 10));
		}

		static List<PlayerLeaderboardEntry> Around(List<PlayerLeaderboardEntry> pRanked, string pPlayFabId, int pCount)
		{
			int index = pRanked.FindIndex(e => e.PlayFabId == pPlayFabId);
			int start = index < 0 ? pRanked.Count - pCount : index - pCount / 2;
			start = Math.Max(0, Math.Min(start, pRanked.Count - pCount));
			return pRanked.Skip(start).Take(pCount).ToList();
		}

		internal static GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest pRequest)
		{
			return new GetLeaderboardResult { Leaderboard = Ranked(pRequest.StatisticName, pRequest.ProfileConstraints).Skip(Math.Max(0, pRequest.StartPosition)).Take(Count(pRequest.MaxResultsCount)).ToList() };
		}

		// The store holds only this device's players, so "friends" are all of them, as on the global board.
		internal static GetLeaderboardResult GetFriendLeaderboard(GetFriendLeaderboardRequest pRequest)
		{
			return new GetLeaderboardResult { Leaderboard = Ranked(pRequest.StatisticName, pRequest.ProfileConstraints).Skip(Math.Max(0, pRequest.StartPosition)).Take(Count(pRequest.MaxResultsCount)).ToList() };
		}

		internal static GetLeaderboardAroundPlayerResult GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest pRequest)
		{
			StoredPlayer player = Target(pRequest.PlayFabId);
			return new GetLeaderboardAroundPlayerResult { Leaderboard = Around(Ranked(pRequest.StatisticName, pRequest.ProfileConstraints), player.PlayFabId, Count(pRequest.MaxResultsCount)) };
		}

		internal static GetFriendLeaderboardAroundPlayerResult GetFriendLeaderboardAroundPlayer(GetFriendLeaderboardAroundPlayerRequest pRequest)
		{
			StoredPlayer player = Target(pRequest.PlayFabId);
			return new GetFriendLeaderboardAroundPlayerResult { Leaderboard = Around(Ranked(pRequest.StatisticName, pRequest.ProfileConstraints), player.PlayFabId, Count(pRequest.MaxResultsCount)) };
		}
	}
}
