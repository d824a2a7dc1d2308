/*
 * Keeps recent news entries in a static list, newest first, and persists it together with the
 * latest news creation date in PlayerPrefs. The static constructor loads both on first use.
 * AddNews inserts entries at the front, dropping the last one whenever the list holds three, and
 * the list overload raises the stored latest date when an entry is newer. The list reaches
 * PlayerPrefs only when SaveNewsData is called, which NewsController and NewsView do after
 * showing.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

using UnityEngine;

public class NewsStack
{
    private const int Size = 3;
    private static DateTime latestNewsCreationDate;

    static NewsStack()
    {
        NewsData[] news = null;

        try
        {
            // A missing key reads as the JSON text null; that, like a caught parse error, leaves
            // news null and gives an empty list below.
            news = JsonReader.Deserialize<NewsData[]>(PlayerPrefs.GetString(DeviceStoragePreferences.NewsData, "null"));
        }
        catch (ArgumentException)
        {
            // Unreadable stored data is removed so the next load starts from an empty list.
            PlayerPrefs.DeleteKey(DeviceStoragePreferences.NewsData);
        }

        if (news == null)
        {
            News = new List<NewsData>();
        }
        else
        {
            News = new List<NewsData>(news);
        }

        InitializeLastRecievedNewsCreationDate();
    }

    public static List<NewsData> News { get; private set; }

    public static DateTime LatestNewsCreationDate
    {
        get
        {
            return NewsStack.latestNewsCreationDate;
        }
        private set
        {
            NewsStack.latestNewsCreationDate = value;
            SaveNewsCreationDate(value);
        }
    }

    public static int GetNewEntriesCount()
    {
        int count = 0;

        foreach (var newsData in NewsStack.News)
        {
            if (!newsData.IsRead)
            {
                ++count;
            }
        }

        return count;
    }

    public static void AddNews(NewsData newsData)
    {
        AssertUtils.NotNull(newsData, "newsData");

        // At capacity the entry at the end is dropped before inserting: with [A, B, C], adding D
        // gives [D, A, B].
        if (NewsStack.News.Count == Size)
        {
            NewsStack.News.RemoveAt(Size-1);
        }

        NewsStack.News.Insert(0, newsData);
    }

    public static void AddNews(IList<NewsData> newsData)
    {
        AssertUtils.NotNull(newsData, "newsData");

        var latestTimestamp = DateTime.MinValue;

        // Entries are inserted one by one at the front, so the last entry of the input ends up
        // first.
        foreach (var newsItem in newsData)
        {
            if (newsItem.DateNewsAppeared > latestTimestamp)
            {
                latestTimestamp = newsItem.DateNewsAppeared;
            }

            AddNews(newsItem);
        }

        // The stored date only moves forward; an empty input leaves latestTimestamp at MinValue,
        // which never passes this test.
        if (latestTimestamp > NewsStack.LatestNewsCreationDate)
        {
            NewsStack.LatestNewsCreationDate = latestTimestamp;
        }
    }

    public static void SaveNewsData()
    {        
        PlayerPrefs.SetString(DeviceStoragePreferences.NewsData, JsonWriter.Serialize(NewsStack.News));
    }

    private static void SaveNewsCreationDate(DateTime timeStamp)
    {
        PlayerPrefs.SetString(DeviceStoragePreferences.LatestNewsRecievedCreationDate, timeStamp.ToString());
    }

    private static void InitializeLastRecievedNewsCreationDate()
    {
        if (PlayerPrefs.HasKey(DeviceStoragePreferences.LatestNewsRecievedCreationDate))
        {
            string tmp = PlayerPrefs.GetString(DeviceStoragePreferences.LatestNewsRecievedCreationDate, DateTime.MinValue.ToString());            
            // Assigns the field directly so the value just read is not written back; the else
            // branch goes through the setter and saves MinValue.
            NewsStack.latestNewsCreationDate = DateTime.Parse(tmp);
        }
        else
        {
            NewsStack.LatestNewsCreationDate = DateTime.MinValue;
        }
    }
}
