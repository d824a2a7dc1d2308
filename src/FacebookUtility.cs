/*
 * Wraps the Android Facebook plugin for login, account linking and wall posts. Every static entry
 * point calls Init first, which initialises the plugin once per process through the static inited
 * flag. A post made without a valid session is queued and triggers LoginWithLinking. When the
 * plugin reports a successful login, FbOnLoginSuccessful links the account to the server if that
 * was requested, replays the queued posts, and then raises LoginSuccessful with the access token.
 * Login failures are logged and raised again as LoginFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using games.BattleForNiria.Client.Networking;

public class FBTokenEventArgs : EventArgs
{
	private readonly string token;

	public FBTokenEventArgs(string token)
	{
		this.token = token;
	}

	public string Token
	{
		get { return token; }
	}
}

public class FacebookUtility : BaseGenericSingleton<FacebookUtility>
{
	/// <summary>
	/// Each queued entry holds the message at index 0 and the icon path at index 1.
	/// </summary>
	private static Queue<List<string>> messageQueue = new Queue<List<string>>();

	private static bool inited = false;

	/// <summary>
	/// Set by LoginWithLinking and cleared only after a successful login links the account, so it
	/// stays set through a failed login.
	/// </summary>
	private static bool makeLinking;
	
	public static event EventHandler<FBTokenEventArgs> LoginSuccessful;
	public static event EventHandler LoginFailed;
	
	private static void Init()
	{
		if (!inited)
		{
			FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
			inited = true;
		}
	}
	
	protected void OnEnable()
	{
		FacebookManager.loginSucceededEvent += FbOnLoginSuccessful;
		FacebookManager.loginFailedEvent += FbOnLoginFailed;
	}

	protected void OnDisable()
	{
		FacebookManager.loginSucceededEvent -= FbOnLoginSuccessful;
		FacebookManager.loginFailedEvent -= FbOnLoginFailed;
	}

	public static void Login()
	{
		Init();

		// Any existing session is logged out before permissions are requested, so every Login
		// starts a new session.
		if (IsSessionValid())
		{
			Logout();
		}
		
		FacebookAndroid.loginWithRequestedPermissions(Constants.SocialVariables.Facebook.Permissions);
	}

	public static void LoginWithLinking()
	{
		makeLinking = true;
		Login();
	}
	
	public static void Logout()
	{
		Init();

		FacebookAndroid.logout();
	}

	public static bool IsSessionValid()
	{
		Init();

		return FacebookAndroid.isSessionValid();	
	}

	public static string GetFacebookToken()
	{
		Init();

		return FacebookAndroid.getAccessToken();
	}

	public static void PostMessageWithLinkAndImage(string message, string iconPath)
	{
		Init();

		if (IsSessionValid())
        {
            //Если текущий игрок не привязан к фейсбуку и он отправил пост
            //то привяжется аккаунт.
            if (Game.UserInfo != null && Game.UserInfo.FacebookId == null)
            {
                string token = GetFacebookToken();
                PhotonServer.Instance.GetStrategy<PetUpdateStrategy>().LinkFacebookAccount(token);
            }

            Facebook.instance.postMessageWithLinkAndLinkToImage(message, "https://twitter.com/examplestudio", "Follow us on twitter", iconPath, "Battle For Niria! Online PvP Game!", CompletionHandler);
			// The hint appears as soon as the post is sent; CompletionHandler only logs an error
			// if one comes back.
			TextHint.ShowHint(LocalizedData.GetString("Code.FacebookUtility.WallPostSoon"), 2f);
        }
        else
        {
            // Without a session, the post waits in the queue until a login succeeds.
            messageQueue.Enqueue(new List<string> { message, iconPath });
            LoginWithLinking();
        }
	}

	private static void CompletionHandler(string error, object result)
	{
		if (error != null)
			iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Facebook error: {0}", error);
	}
	
	private void FbOnLoginSuccessful()
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Facebook login successful");

		string token = GetFacebookToken();

		if (makeLinking)
		{
			PhotonServer.Instance.GetStrategy<PetUpdateStrategy>().LinkFacebookAccount(token);
			makeLinking = false;
		}

		// Queued posts go back through PostMessageWithLinkAndImage, so each one checks the session
		// again before posting.
		while (messageQueue.Count > 0)
		{
			List<string> msg = messageQueue.Dequeue();
			PostMessageWithLinkAndImage(msg[0],msg[1]);
		}

		// LoginSuccessful is raised only after linking and the queued posts have been handled.
		OnUserLoginSuccessful(new FBTokenEventArgs(token));
	}

	private void FbOnLoginFailed(string error)
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Facebook login failed with error: {0}", error);

		OnUserLoginFailed(EventArgs.Empty);
	}
	
	protected virtual void OnUserLoginSuccessful(FBTokenEventArgs args)
	{
		if (LoginSuccessful != null)
			LoginSuccessful(this, args);
	}
	
	protected virtual void OnUserLoginFailed(EventArgs args)
	{
		if (LoginFailed != null)
			LoginFailed(this, args);
	}
}
