/*
 * Declares interfaces under the Android Play services namespaces. A Result exposes a Status, and a
 * ResultCallback receives a Result subtype. A Stats loader returns a pending player-stats result.
 * ReportProgress carries an id, a progress value and a bool callback.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}

	public interface ResultCallback<R>
		where R : Result
	{
		void onResult(R result);
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient apiClient, bool forceReload);
	}

	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		PlayerStats getPlayerStats();
	}
}

namespace GooglePlayGames {
	internal delegate void ReportProgress (string id, double progress, System.Action<bool> callback);
}
