// Stand-in for UnityEngine.Social (Unity's social API front, not available here): forwards to the active platform, the local one unless another is set.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform _active;

		public static ISocialPlatform Active
		{
			get
			{
				if (_active == null)
					_active = new Local();
				return _active;
			}
			set { _active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			Active.LoadScores(leaderboardID, callback);
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return Active.CreateLeaderboard();
		}
	}
}
