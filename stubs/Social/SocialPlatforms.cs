// Stand-in for UnityEngine.SocialPlatforms (Unity's social API, not available here): one local user; scores and achievement progress are recorded in memory and read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		string userID { get; }
		DateTime date { get; }
		string formattedValue { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadScores(string leaderboardID, Action<IScore[]> callback);
		ILeaderboard CreateLeaderboard();
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// Unity's default platform: the one local user, with what was reported kept for this run.
	public class Local : ISocialPlatform
	{
		internal class LocalUser : ILocalUser
		{
			public const string LocalId = "local-player";
			public const string LocalName = "Local Player";
			// Signed in on the device (data folder) where Authenticate ran; another data folder is another device.
			string _authenticatedOn;
			/// <summary>
			/// Comparing against the data folder on each read is this stub's own rule; Unity's
			/// Local platform ties sign-in to no folder and stays authenticated for the rest of the
			/// run once Authenticate has run.
			/// </summary>
			bool _authenticated { get { return _authenticatedOn != null && _authenticatedOn == Application.persistentDataPath; } set { _authenticatedOn = value ? Application.persistentDataPath : null; } }
			public string userName { get { return _authenticated ? LocalName : string.Empty; } }
			public string id { get { return _authenticated ? LocalId : string.Empty; } }
			public bool authenticated { get { return _authenticated; } }
			public void Authenticate(Action<bool> callback)
			{
				_authenticated = true;
				if (callback != null)
					callback(true);
			}
		}

		internal class Score : IScore
		{
			public string leaderboardID { get; set; }
			public long value { get; set; }
			public string userID { get; set; }
			public DateTime date { get; set; }
			public string formattedValue { get { return value.ToString(); } }
			public int rank { get; set; }
		}

		class Leaderboard : ILeaderboard
		{
			readonly Local _platform;
			public Leaderboard(Local pPlatform) { _platform = pPlatform; scores = new IScore[0]; }
			public string id { get; set; }
			public IScore[] scores { get; private set; }
			public void LoadScores(Action<bool> callback)
			{
				scores = _platform.RankedScores(id);
				if (callback != null)
					callback(true);
			}
		}

		internal static readonly LocalUser SharedUser = new LocalUser();
		static readonly Dictionary<string, Score> _bestScores = new Dictionary<string, Score>();
		static readonly Dictionary<string, double> _achievementProgress = new Dictionary<string, double>();

		public ILocalUser localUser { get { return SharedUser; } }

		// Keeps the best score per board for the local user, as the platform's all-time board does.
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = SharedUser.authenticated && !string.IsNullOrEmpty(board);
			if (ok)
			{
				Score old;
				if (!_bestScores.TryGetValue(board, out old) || score > old.value)
					_bestScores[board] = new Score { leaderboardID = board, value = score, userID = SharedUser.id, date = DateTime.UtcNow, rank = 1 };
			}
			if (callback != null)
				callback(ok);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = SharedUser.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				double old;
				_achievementProgress.TryGetValue(achievementID, out old);
				_achievementProgress[achievementID] = Math.Max(old, progress);
			}
			if (callback != null)
				callback(ok);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			if (callback != null)
				callback(RankedScores(leaderboardID));
		}

		internal IScore[] RankedScores(string pBoard)
		{
			List<Score> list = _bestScores.Values.Where(s => s.leaderboardID == pBoard).OrderByDescending(s => s.value).ToList();
			for (int i = 0; i < list.Count; i++)
				list[i].rank = i + 1;
			return list.Cast<IScore>().ToArray();
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard(this);
		}

		public void ShowAchievementsUI()
		{
		}

		public void ShowLeaderboardUI()
		{
		}
	}
}
