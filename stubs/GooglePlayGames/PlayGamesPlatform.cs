// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plug-in, not available here): the one local user of the Social stand-in; scores and achievements are recorded.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform _instance;

		readonly Local _local = new Local();
		readonly PlayGamesLocalUser _localUser;

		PlayGamesPlatform(PlayGamesClientConfiguration pConfiguration)
		{
			_localUser = new PlayGamesLocalUser(pConfiguration.IsRequestingIdToken);
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
					_instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
				return _instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			_instance = new PlayGamesPlatform(configuration);
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return _localUser; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			_local.ReportScore(score, board, callback);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			_local.ReportProgress(achievementID, progress, callback);
		}

		public void UnlockAchievement(string achievementID, Action<bool> callback)
		{
			ReportProgress(achievementID, 100.0, callback);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			_local.LoadScores(leaderboardID, callback);
		}

		public ILeaderboard CreateLeaderboard()
		{
			return _local.CreateLeaderboard();
		}

		/// <summary>
		/// Only logs, and only with DebugLogEnabled; no achievements screen opens, unlike the
		/// plug-in.
		/// </summary>
		public void ShowAchievementsUI()
		{
			if (DebugLogEnabled)
				Debug.Log("[Play Games stand-in] achievements UI");
		}

		public void ShowLeaderboardUI()
		{
			if (DebugLogEnabled)
				Debug.Log("[Play Games stand-in] leaderboards UI");
		}

		/// <summary>
		/// No screen opens here; the callback comes at once, Valid when signed in, else
		/// NotAuthorized.
		/// </summary>
		public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
		{
			if (DebugLogEnabled)
				Debug.Log("[Play Games stand-in] leaderboard UI " + leaderboardId + " " + span);
			if (callback != null)
				callback(localUser.authenticated ? UIStatus.Valid : UIStatus.NotAuthorized);
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly bool _requestIdToken;

		internal PlayGamesLocalUser(bool pRequestIdToken)
		{
			_requestIdToken = pRequestIdToken;
		}

		public string userName { get { return Local.SharedUser.userName; } }
		public string id { get { return Local.SharedUser.id; } }
		public bool authenticated { get { return Local.SharedUser.authenticated; } }

		public void Authenticate(Action<bool> callback)
		{
			Local.SharedUser.Authenticate(callback);
		}

		public string GetIdToken()
		{
			return authenticated && _requestIdToken ? "standin-id-token-" + id : string.Empty;
		}
	}
}
