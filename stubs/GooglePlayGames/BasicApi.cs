// Stand-in for GooglePlayGames.BasicApi (Google Play Games plug-in, not available here): client configuration and the plain types the game's files name.
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardTimeSpan
	{
		Daily = 1,
		Weekly = 2,
		AllTime = 3
	}

	public enum UIStatus
	{
		Valid = 1,
		NotAuthorized = -3
	}

	public enum CommonStatusCodes
	{
		SuccessCached = -1,
		Success = 0,
		SignInRequired = 4,
		InternalError = 8
	}

	// Player statistics as the plug-in reports them; nothing is measured here.
	public class PlayerStats
	{
	}

	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		public bool IsRequestingIdToken { get; private set; }

		public class Builder
		{
			bool _idToken;

			public Builder RequestIdToken()
			{
				_idToken = true;
				return this;
			}

			public Builder RequestServerAuthCode(bool forceRefresh)
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { IsRequestingIdToken = _idToken };
			}
		}
	}
}

namespace GooglePlayGames
{
	// Token source of the plug-in's native client; no token service runs here.
	public interface TokenClient
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	// Native platform configuration of the plug-in; holds nothing here.
	public class PlatformConfiguration
	{
	}
}
