// Stand-in for the Facebook SDK for Unity (Facebook.Unity, not available here): one local user, named by the FB_USER_NAME setting; its login is kept under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }

		internal AccessToken(string pTokenString, string pUserId)
		{
			TokenString = pTokenString;
			UserId = pUserId;
		}
	}

	// The one local Facebook user; the PlayFab stand-in resolves its tokens through TryResolveToken.
	internal static class FacebookLocalUser
	{
		const string TOKEN_PREFIX = "standin-fb-token-";

		public static string Name
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("FB_USER_NAME");
				return string.IsNullOrEmpty(name) ? "Local Player" : name;
			}
		}

		// A 15-digit id from a stable (FNV-1a) hash of the name, so the same name always gives the same id.
		public static string Id
		{
			get
			{
				ulong hash = 14695981039346656037UL;
				foreach (char c in Name)
				{
					hash ^= c;
					hash *= 1099511628211UL;
				}
				return (100000000000000UL + hash % 900000000000000UL).ToString();
			}
		}

		public static string Token { get { return TOKEN_PREFIX + Id; } }

		public static bool TryResolveToken(string pToken, out string pId, out string pName)
		{
			pId = null;
			pName = null;
			if (pToken == null || pToken != Token)
				return false;
			pId = Id;
			pName = Name;
			return true;
		}
	}

	class FacebookResult : ILoginResult, IGraphResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }

		public static FacebookResult Success(Dictionary<string, object> pData, AccessToken pToken = null)
		{
			return new FacebookResult { RawResult = JsonSerializer.Serialize(pData), ResultDictionary = pData, AccessToken = pToken };
		}

		public static FacebookResult Failure(string pError)
		{
			return new FacebookResult { Error = pError, RawResult = string.Empty, ResultDictionary = new Dictionary<string, object>() };
		}
	}

	public static class FB
	{
		const string LOGIN_FILE = "FacebookStandIn.txt";

		public static bool IsInitialized { get; private set; }
		static string _initPath;

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		static string LoginFilePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return string.IsNullOrEmpty(dir) ? null : Path.Combine(dir, LOGIN_FILE);
			}
		}

		/// <summary>
		/// Here onHideUnity is never called and authResponse is ignored, since no Facebook screen
		/// is shown; the SDK calls onHideUnity when its screens cover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			// Another data folder is another device: its own saved login, or none.
			if (!IsInitialized || _initPath != LoginFilePath)
			{
				IsInitialized = true;
				string path = _initPath = LoginFilePath;
				AccessToken.CurrentAccessToken = path != null && File.Exists(path) && File.ReadAllText(path).Trim() == FacebookLocalUser.Id
					? new AccessToken(FacebookLocalUser.Token, FacebookLocalUser.Id) : null;
			}
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Sends nothing here, while the SDK logs an app activation event.
		/// </summary>
		public static void ActivateApp()
		{
		}

		/// <summary>
		/// Unlike the SDK, no login dialog opens: once initialized, login always succeeds, is never
		/// cancelled and grants every asked permission.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			FacebookResult result;
			if (!IsInitialized)
			{
				result = FacebookResult.Failure("FB.Init has not been called");
			}
			else
			{
				List<string> granted = permissions == null ? new List<string>() : new List<string>(permissions);
				AccessToken token = new AccessToken(FacebookLocalUser.Token, FacebookLocalUser.Id);
				AccessToken.CurrentAccessToken = token;
				string path = LoginFilePath;
				if (path != null)
					File.WriteAllText(path, FacebookLocalUser.Id);
				result = FacebookResult.Success(new Dictionary<string, object>
				{
					{ "access_token", token.TokenString },
					{ "user_id", token.UserId },
					{ "granted_permissions", string.Join(",", granted) }
				}, token);
			}
			if (callback != null)
				callback(result);
		}

		// Answers "/me" with the local user's name and id; other paths fail.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			FacebookResult result;
			string path = query == null ? string.Empty : query.Split('?')[0].TrimEnd('/');
			if (!IsLoggedIn)
				result = FacebookResult.Failure("An active access token must be used to query information about the current user.");
			else if (method == HttpMethod.GET && path == "/me")
				result = FacebookResult.Success(new Dictionary<string, object> { { "name", FacebookLocalUser.Name }, { "id", FacebookLocalUser.Id } });
			else
				result = FacebookResult.Failure("Unsupported graph request: " + method + " " + query);
			if (callback != null)
				callback(result);
		}
	}
}
