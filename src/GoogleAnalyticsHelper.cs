using UnityEngine;

/// <summary>
/// Records the pages the player visits. The analytics service is not part of the game, so pages
/// only go to the log.
/// </summary>
public class GoogleAnalyticsHelper
{
    private static GoogleAnalyticsHelper instance;

    public static GoogleAnalyticsHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GoogleAnalyticsHelper();
            }

            return instance;
        }
    }

    public void LogPage(string page)
    {
        Debug.Log("Analytics page: " + page);
    }
}
