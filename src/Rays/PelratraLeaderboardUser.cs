/*
 * Plain data records. PelratraScoreUser is one leaderboard row, with rank and score kept as
 * strings that rows parse back to integers.
 */
using UnityEngine;

namespace Rays
{
	public class PelratraLeaderboardUser
	{
		public string userId;

		public string displayName;

		public Texture2D avatarImage;

		public SocialType userType;
	}

	public class PelratraScoreUser
	{
		public string userId;

		public string displayName;

		public string score;

		public string rank;

		public SocialType userType;

		public string characterId;

		public int stars;
	}
}
