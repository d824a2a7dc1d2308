// Stand-in for the prime31 Facebook plug-in for Android (FacebookAndroid, FacebookManager, Facebook): no network; a session exists when an access token is set.
using System;
using System.Collections.Generic;

public static class FacebookAndroid
{
    private static string sessionToken;

    static FacebookAndroid()
    {
        LoginAccessToken = Environment.GetEnvironmentVariable("FACEBOOK_ACCESS_TOKEN");
    }

    // The token a login hands out; none (null or empty) makes every login fail.
    public static string LoginAccessToken { get; set; }

    public static string AppId { get; private set; }

    public static void init(string appId)
    {
        AppId = appId;
    }

    /// <summary>
    /// Permissions are ignored and no dialog appears: the result comes from LoginAccessToken alone
    /// and its event fires before this returns, where the real plug-in asks the user through
    /// Facebook's login.
    /// </summary>
    public static void loginWithRequestedPermissions(string[] permissions)
    {
        if (string.IsNullOrEmpty(LoginAccessToken))
        {
            sessionToken = null;
            FacebookManager.OnLoginFailed("No Facebook access token is set (FACEBOOK_ACCESS_TOKEN).");
            return;
        }

        sessionToken = LoginAccessToken;
        FacebookManager.OnLoginSucceeded();
    }

    public static bool isSessionValid()
    {
        return sessionToken != null;
    }

    public static string getAccessToken()
    {
        return sessionToken;
    }

    public static void logout()
    {
        sessionToken = null;
    }
}

public static class FacebookManager
{
    public static event Action loginSucceededEvent;

    public static event Action<string> loginFailedEvent;

    internal static void OnLoginSucceeded()
    {
        if (loginSucceededEvent != null)
        {
            loginSucceededEvent();
        }
    }

    internal static void OnLoginFailed(string error)
    {
        if (loginFailedEvent != null)
        {
            loginFailedEvent(error);
        }
    }
}

public class Facebook
{
    private static readonly Facebook facebook = new Facebook();

    private Facebook()
    {
        Posts = new List<Post>();
    }

    public static Facebook instance
    {
        get { return facebook; }
    }

    // Posts made while logged in, oldest first.
    public List<Post> Posts { get; private set; }

    /// <summary>
    /// Nothing reaches Facebook here: a logged-in post is only added to Posts.
    /// </summary>
    public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
    {
        if (!FacebookAndroid.isSessionValid())
        {
            if (completionHandler != null)
            {
                completionHandler("Not logged in to Facebook.", null);
            }
            return;
        }

        var post = new Post
        {
            Message = message,
            Link = link,
            LinkName = linkName,
            LinkToImage = linkToImage,
            Caption = caption
        };
        Posts.Add(post);

        if (completionHandler != null)
        {
            var result = new Dictionary<string, object>();
            result["id"] = "post_" + Posts.Count;
            completionHandler(null, result);
        }
    }

    public class Post
    {
        public string Message { get; set; }
        public string Link { get; set; }
        public string LinkName { get; set; }
        public string LinkToImage { get; set; }
        public string Caption { get; set; }
    }
}
