// Stand-in for the PlayFab SDK (game server): settings, the error answer and its codes.
using System.Collections.Generic;

namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId { get; set; }
	}

	/// <summary>
	/// These codes are numbered from zero here, so casting one to int does not give the SDK's
	/// numbers.
	/// </summary>
	public enum PlayFabErrorCode
	{
		Unknown,
		ConnectionError,
		NotAuthenticated,
		AccountNotFound,
		InvalidFacebookToken,
		LinkedAccountAlreadyClaimed,
		AccountAlreadyLinked,
		ContentNotFound,
		InvalidParams,
		InvalidReceipt,
	}

	public class PlayFabError
	{
		public PlayFabError(PlayFabErrorCode error, int httpCode, string errorMessage) {
			Error = error;
			HttpCode = httpCode;
			ErrorMessage = errorMessage;
		}

		public PlayFabErrorCode Error { get; }
		public int HttpCode { get; }
		public string ErrorMessage { get; }
		public Dictionary<string, List<string>> ErrorDetails { get; } = new Dictionary<string, List<string>>();

		public override string ToString() { return Error + ": " + ErrorMessage; }
	}
}
