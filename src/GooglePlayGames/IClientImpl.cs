/*
 * Internal interface for platform-specific client work. It builds a platform configuration from
 * client settings and creates a token client. It also delivers player stats through a status-code
 * callback and sets popup gravity on a native client pointer.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames {

	internal interface IClientImpl {
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);
		TokenClient CreateTokenClient(bool reset);
		void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
		void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
  }
}
