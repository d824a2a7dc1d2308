/*
 * Schedules and persists periodic news requests and opens the news window. Start restores the last
 * request time from PlayerPrefs, then starts a coroutine that wakes every 60 seconds and calls
 * RequestNews once more than 60 minutes have passed since that time. RequestNews asks the
 * authorised server strategy for news newer than NewsStack.LatestNewsCreationDate and stamps the
 * current UTC time, which the LastNewsRequest setter writes back to PlayerPrefs. Show instantiates
 * the news view prefab and sets ViewIsActive, which NewsView.Hide clears.
 */
using System;
using System.Collections;

using games.BattleForNiria.Client.Networking;

using UnityEngine;

public class NewsController : BaseGenericSingleton<NewsController>
{
    #region Constants

    /// <summary>
    /// Seconds between checks in TryRequestNews, not the gap between requests.
    /// </summary>
    private const float CheckNewsRecievedTimeFrequency = 60f;

    /// <summary>
    /// Minimum gap in minutes between requests, compared strictly in TryRequestNews.
    /// </summary>
    private const int NewsRequestMinutesInterval = 60;

    #endregion Constants

    #region Inspector fields

    public GameObject newsViewPrefab;

    #endregion Inspector fields

    #region Fields

    private DateTime lastNewsRequest;
    private Vector3 showPosition;

    #endregion Fields

    #region Properties

    public bool ViewIsActive { get; set; }

    /// <summary>
    /// Writing through this property also persists the value; InitializeLastRequestTime writes the
    /// field directly when it has just read the stored value, so nothing is saved back.
    /// </summary>
    private DateTime LastNewsRequest
    {
        get
        {
            return this.lastNewsRequest;
        }
        set
        {
            this.lastNewsRequest = value;
            SaveLastRequestTime(value);
        }
    }

    #endregion Properties
    
    #region Unity methods

    private void Start()
    {
        this.InitializeLastRequestTime();

        // The first check runs only after the first 60 second wait, so no request is sent during
        // Start itself.
        StartCoroutine(this.TryRequestNews(CheckNewsRecievedTimeFrequency));
    }

    #endregion Unity methods

    public static void Show()
    {
        NewsController.Instance.ViewIsActive = true;

        var go = Instantiate(NewsController.Instance.newsViewPrefab) as GameObject;
        var newsView = go.GetComponent<NewsView>();
        newsView.Show();

        // Persists the news list after the view has filled its rows, which includes the IsRead
        // flags NewsView sets.
        NewsStack.SaveNewsData();
    }

    private IEnumerator TryRequestNews(float timeInterval)
    {
        while (true)
        {
            yield return new WaitForSeconds(timeInterval);
            // With the default of DateTime.MinValue the difference is huge, so the first check
            // requests news; after a request at 12:00 UTC, a check at exactly 13:00 gives 60
            // minutes, which is not greater, and the next check sends the request.
            var delta = DateTime.UtcNow.Subtract(this.LastNewsRequest);
            if (delta.TotalMinutes > NewsController.NewsRequestMinutesInterval)
            {
                this.RequestNews();
            }
        }
    }

    private void InitializeLastRequestTime()
    {
        if (PlayerPrefs.HasKey(DeviceStoragePreferences.NewsRequestTimeStamp))
        {
            string tmp = PlayerPrefs.GetString(DeviceStoragePreferences.NewsRequestTimeStamp, DateTime.MinValue.ToString());            
            // Stored as text from DateTime.ToString and read back with DateTime.Parse; a value
            // that does not parse throws here, before Start reaches the coroutine.
            this.lastNewsRequest = DateTime.Parse(tmp);
        }
        else
        {
            // No stored value: the setter records MinValue and saves it, so the first check in
            // TryRequestNews requests news.
            this.LastNewsRequest = DateTime.MinValue;
        }
    }

    private void SaveLastRequestTime(DateTime timeStamp)
    {
        PlayerPrefs.SetString(DeviceStoragePreferences.NewsRequestTimeStamp, timeStamp.ToString());
    }

    private void RequestNews()
    {
        if (PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>() != null)
        {
            // Passes the current language and the creation date of the newest stored news; no
            // request is sent when no CommonAuthorisedStrategy is available.
            PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().RequestNews(Game.Settings.Language.ToString(), NewsStack.LatestNewsCreationDate);
        }

        // The timestamp moves forward whether or not a request was sent, so the next attempt waits
        // another full interval.
        this.LastNewsRequest = DateTime.UtcNow;
    }
}
