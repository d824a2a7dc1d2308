/*
 * Wraps the Android Twitter plugin for login and posting. PostMessage posts at once when logged
 * in. Otherwise it queues the text and starts Login, and the plugin's login success event,
 * subscribed in OnEnable, raises LoginSuccessful and then posts the queued messages.
 * TwitterLogining is true from Login until the plugin reports success or failure. The plugin is
 * initialised in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class TwitterUtility : BaseGenericSingleton<TwitterUtility>
{
	public static event EventHandler LoginSuccessful;
	public static event EventHandler LoginFailed;

	/// <summary>
	/// Messages stay queued through a failed login; only a successful login empties the queue.
	/// </summary>
	private static Queue<string> messageQueue = new Queue<string>();

	public static bool TwitterLogining { get; set; }

	protected void Start()
	{
		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY",
		                    "YOUR_TWITTER_CONSUMER_SECRET");
	}
	
	protected void OnEnable()
	{
		TwitterAndroidManager.loginDidSucceedEvent += TwitterControler_LoginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent += TwitterControler_LoginDidFailEvent;
	}
	
	protected void OnDisable()
	{
		TwitterAndroidManager.loginDidSucceedEvent -= TwitterControler_LoginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent -= TwitterControler_LoginDidFailEvent;
	}

	public static void Login()
	{
		// An existing session is logged out first, so Login always shows the dialog for a new
		// sign-in.
		if (TwitterAndroid.isLoggedIn())
		{
			TwitterAndroid.logout();
		}

		TwitterLogining = true;
		TwitterAndroid.showLoginDialog();
	}

	public static void Logout()
	{
		if (TwitterAndroid.isLoggedIn())
		{
			iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter: logout");

			TwitterAndroid.logout();
		}
	}

	public static void PostMessage(string message)
	{
		if (TwitterAndroid.isLoggedIn())
			Post(message);
		else
		{
			messageQueue.Enqueue(message);
			Login();
		}
	}

	private static void Post(string message)
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter: posting message");

		TextHint.ShowHint(LocalizedData.GetString("Code.TwitterUtility.Post"), 2f);
		// This suffix is appended to every posted message, whether it was queued or posted
		// directly.
		message += " via @examplestudio #examplestudio";

		TwitterAndroid.postUpdate(message);
	}

	private void TwitterControler_LoginDidFailEvent(string obj)
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter login failed. Error: " + obj);
		LoginFail();
	}
	
	private void TwitterControler_LoginDidSucceedEvent(string obj)
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter login successful");
		LoginSuccess();
	}

	private void TwitterControler_LoginDidFailEventIos(string obj)
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter login failed. Error: " + obj);
		LoginFail();
	}
	
	private void TwitterControler_LoginDidSucceedEventIos()
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter login successful");
		LoginSuccess();
	}

	private void TiwitterManager_TwitterPost()
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter post message successful");
	}

	private void TiwitterManager_TwitterPostFailed(string error)
	{
		iPetLogger.LogWarning(iPetLogger.LogTypes.Social, "Twitter post message failed: {0}", error);
	}

	private void LoginSuccess()
	{
		TwitterLogining = false;
		
		// Listeners are notified before the queued messages are posted.
		if (LoginSuccessful != null)
			LoginSuccessful(this, EventArgs.Empty);

		while (messageQueue.Count > 0)
		{
			Post(messageQueue.Dequeue());
		}
	}

	private void LoginFail()
	{
		TwitterLogining = false;
		
		if (LoginFailed != null)
			LoginFailed(this, EventArgs.Empty);
	}
}
