// Stand-in for the Com.Google.Android.Gms Java wrappers of the Google Play Games plug-in (not available here): plain types for the names the game's plug-in files use.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
