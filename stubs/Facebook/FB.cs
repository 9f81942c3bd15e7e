// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod): the SDK initialises at
// once; nobody is signed in, so Login answers with an error and Graph API calls answer "not signed in".
using System;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	private const string NotSignedIn = "not signed in";

	public static bool IsInitialized { get; private set; }
	/// <summary>
	/// No session ever starts here, so there is no user id or access token either.
	/// </summary>
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return string.Empty; } }
	public static string AccessToken { get { return string.Empty; } }

	public static void Init(Action onInitComplete, Action<bool> onHideUnity)
	{
		IsInitialized = true;
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	/// <summary>
	/// No Facebook account is reachable, so the login dialog is answered as not signed in.
	/// </summary>
	public static void Login(string scope, Action<FBResult> callback)
	{
		if (callback != null)
		{
			callback(new FBResult(string.Empty, NotSignedIn));
		}
	}

	public static void Logout()
	{
	}

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
	{
		if (callback != null)
		{
			callback(new FBResult(string.Empty, NotSignedIn));
		}
	}
}
