// Stand-in for the Prime31 Facebook Android plugin: no Facebook here, sign-in is refused and
// requests, posts, dialogs and reauthorization fail; only a test's call opens a session. Answers
// come on the next frame, through FacebookManager's events or the callers' completion handlers.
using System;
using System.Collections.Generic;
using Prime31;

/// <summary>The audience of posts that a publish permission asks for.</summary>
public enum FacebookSessionDefaultAudience
{
	None,
	OnlyMe,
	Friends,
	Everyone
}

/// <summary>The result of a friends request.</summary>
public class FacebookFriendsResult
{
}

/// <summary>The session: sign-in, sign-out, permissions and the native dialogs.</summary>
public static class FacebookAndroid
{
	private const string NO_FACEBOOK = "No Facebook here";

	private static bool sSessionValid;
	/// <summary>The token a test signs in with; null while sign-in is refused.</summary>
	private static string sTestAccessToken;

	/// <summary>
	/// Only tests call this; nothing in the program or host does. Opens a session with the token
	/// (sessionOpenedEvent follows on the next frame), and later login() calls open it again with
	/// the same token. Null or empty closes the session and refuses sign-in again.
	/// </summary>
	public static void TestOpenSession(string accessToken)
	{
		sTestAccessToken = string.IsNullOrEmpty(accessToken) ? null : accessToken;
		sSessionValid = false;
		if (sTestAccessToken != null)
		{
			OpenSession();
		}
	}

	private static void OpenSession()
	{
		sSessionValid = true;
		PluginCallbacks.NextFrame(FacebookManager.OnSessionOpened);
	}

	/// <summary>There is no SDK to start; the session begins closed.</summary>
	public static void init(bool printKeyHash)
	{
	}

	public static void login()
	{
		if (sTestAccessToken != null)
		{
			OpenSession();
			return;
		}
		PluginCallbacks.NextFrame(() => FacebookManager.OnLoginFailed(new P31Error(NO_FACEBOOK + ": sign-in is not possible")));
	}

	public static void logout()
	{
		sSessionValid = false;
	}

	public static bool isSessionValid()
	{
		return sSessionValid;
	}

	public static string getAccessToken()
	{
		return sSessionValid ? sTestAccessToken : string.Empty;
	}

	/// <summary>No permission is granted here.</summary>
	public static List<object> getSessionPermissions()
	{
		return new List<object>();
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
	{
		PluginCallbacks.NextFrame(() => FacebookManager.OnReauthorizationFailed(new P31Error(NO_FACEBOOK + ": no permission was granted")));
	}

	public static void showDialog(string dialogType, Dictionary<string, string> options)
	{
		PluginCallbacks.NextFrame(() => FacebookManager.OnDialogFailed(new P31Error(NO_FACEBOOK + ": the " + dialogType + " dialog cannot open")));
	}
}

/// <summary>Graph requests and posts; each one completes with an error and no result.</summary>
public class Facebook
{
	private static Facebook sInstance;

	public static Facebook instance
	{
		get
		{
			if (sInstance == null)
				sInstance = new Facebook();
			return sInstance;
		}
	}

	private static void Fail<T>(Action<string, T> completionHandler, string what) where T : class
	{
		PluginCallbacks.NextFrame(() => completionHandler("No Facebook here: " + what + " was not sent", null));
	}

	public void graphRequest(string graphPath, Action<string, object> completionHandler)
	{
		Fail(completionHandler, "the graph request " + graphPath);
	}

	public void postMessage(string message, Action<string, object> completionHandler)
	{
		Fail(completionHandler, "the message");
	}

	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
	{
		Fail(completionHandler, "the message");
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Fail(completionHandler, "the image");
	}

	public void getFriends(Action<string, FacebookFriendsResult> completionHandler)
	{
		Fail(completionHandler, "the friends request");
	}
}

#pragma warning disable 0067 // events the stand-in never raises (no Facebook to raise them)
/// <summary>The events through which the session and the dialogs answer.</summary>
public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<P31Error> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<P31Error> dialogFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<P31Error> graphRequestFailedEvent;
	public static event Action<bool> facebookComposerCompletedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action<P31Error> reauthorizationFailedEvent;
	public static event Action<Dictionary<string, object>> shareDialogSucceededEvent;
	public static event Action<P31Error> shareDialogFailedEvent;

	internal static void OnSessionOpened()
	{
		if (sessionOpenedEvent != null)
			sessionOpenedEvent();
	}

	internal static void OnLoginFailed(P31Error error)
	{
		if (loginFailedEvent != null)
			loginFailedEvent(error);
	}

	internal static void OnDialogFailed(P31Error error)
	{
		if (dialogFailedEvent != null)
			dialogFailedEvent(error);
	}

	internal static void OnReauthorizationFailed(P31Error error)
	{
		if (reauthorizationFailedEvent != null)
			reauthorizationFailedEvent(error);
	}
}
#pragma warning restore 0067
