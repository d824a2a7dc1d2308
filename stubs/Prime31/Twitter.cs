// Stand-in for the prime31 Twitter plug-in for Android (TwitterAndroid, TwitterAndroidManager): no network; a login succeeds when a user name is set.
using System;
using System.Collections.Generic;

public static class TwitterAndroid
{
    private static string loggedInUser;
    private static readonly List<string> posts = new List<string>();

    static TwitterAndroid()
    {
        Username = Environment.GetEnvironmentVariable("TWITTER_USERNAME");
    }

    // The user a login dialog signs in; none (null or empty) makes every login fail.
    public static string Username { get; set; }

    public static string ConsumerKey { get; private set; }

    public static string ConsumerSecret { get; private set; }

    // Updates posted while logged in, oldest first.
    public static List<string> Posts
    {
        get { return posts; }
    }

    public static void init(string consumerKey, string consumerSecret)
    {
        ConsumerKey = consumerKey;
        ConsumerSecret = consumerSecret;
    }

    public static bool isLoggedIn()
    {
        return loggedInUser != null;
    }

    public static void logout()
    {
        loggedInUser = null;
    }

    public static void showLoginDialog()
    {
        if (string.IsNullOrEmpty(Username))
        {
            loggedInUser = null;
            TwitterAndroidManager.OnLoginDidFail("No Twitter user is set (TWITTER_USERNAME).");
            return;
        }

        loggedInUser = Username;
        TwitterAndroidManager.OnLoginDidSucceed(loggedInUser);
    }

    public static void postUpdate(string update)
    {
        if (isLoggedIn())
        {
            posts.Add(update);
        }
    }
}

public static class TwitterAndroidManager
{
    public static event Action<string> loginDidSucceedEvent;

    public static event Action<string> loginDidFailEvent;

    internal static void OnLoginDidSucceed(string username)
    {
        if (loginDidSucceedEvent != null)
        {
            loginDidSucceedEvent(username);
        }
    }

    internal static void OnLoginDidFail(string error)
    {
        if (loginDidFailEvent != null)
        {
            loginDidFailEvent(error);
        }
    }
}
