// Stand-in for PlayFab.PlayFabError, PlayFabErrorCode and PlayFabSettings (PlayFab SDK, not available here): the error the stand-in backend reports, with the codes it uses.
using System;
using System.Collections.Generic;
using System.Text;

namespace PlayFab
{
	/// <summary>
	/// Values run from zero in declaration order here, unlike the SDK's explicitly numbered codes,
	/// so only the names carry over.
	/// </summary>
	public enum PlayFabErrorCode
	{
		Success,
		InvalidParams,
		AccountNotFound,
		InvalidUsernameOrPassword,
		InvalidFacebookToken,
		AccountNotLinked,
		UsernameNotAvailable,
		InsufficientFunds,
		WrongVirtualCurrency,
		WrongPrice,
		NotAuthenticated,
		LinkedAccountAlreadyClaimed,
		AccountAlreadyLinked,
		ItemNotFound
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public Dictionary<string, List<string>> ErrorDetails;

		public string GenerateErrorReport()
		{
			StringBuilder report = new StringBuilder(ErrorMessage);
			if (ErrorDetails != null)
			{
				foreach (KeyValuePair<string, List<string>> pair in ErrorDetails)
					report.Append('\n').Append(pair.Key).Append(": ").Append(string.Join(", ", pair.Value));
			}
			return report.ToString();
		}

		public override string ToString()
		{
			return "PlayFabError(" + Error + ", " + ErrorMessage + ", " + HttpCode + " " + HttpStatus + ")";
		}
	}

	public static class PlayFabSettings
	{
		public static string TitleId;
	}
}
