// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init succeeds; login and share answer cancelled unless a test set a token.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		static AccessToken testToken;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		/// <summary>
		/// Calls onInitComplete before Init returns and never calls onHideUnity, while the Facebook
		/// SDK finishes init later and calls back then.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void Init(string appId) => IsInitialized = true;

		public static void ActivateApp() { }

		/// <summary>Test hook: later logins answer with this token (null clears it). Only tests call it.</summary>
		public static void TestSetToken(string token, string userId)
			=> testToken = token == null ? null : new AccessToken(token, userId);

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.CurrentAccessToken = testToken;
			// Answers before the call returns, where the Facebook SDK calls back only after its
			// login dialog closes.
			callback?.Invoke(new LoginResult { Cancelled = testToken == null, AccessToken = testToken });
		}

		public static void LogOut() => AccessToken.CurrentAccessToken = null;

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
			=> callback?.Invoke(new ShareResult { Cancelled = true });

		class LoginResult : ILoginResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public AccessToken AccessToken { get; set; }
		}

		class ShareResult : IShareResult
		{
			public string Error { get; set; }
			public bool Cancelled { get; set; }
			public string PostId { get; set; }
		}
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; }
		public string UserId { get; }

		internal AccessToken(string tokenString, string userId)
		{
			TokenString = tokenString;
			UserId = userId;
		}
	}
}
