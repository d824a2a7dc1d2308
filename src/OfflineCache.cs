/*
 * Keeps CacheData in memory, loading it lazily as JSON from PlayerPrefs on first access. The whole
 * object is written back after every change.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public static class OfflineCache 
{
    private static CacheData cacheData = null;
    public static CacheData CacheData
    {
        get
        {
            if(cacheData == null)
            {
                // The first read loads the saved data, or starts an empty CacheData when the key
                // is absent.
                LoadFromCache();
            }
            return cacheData; 
        }
        private set { cacheData = value; }
    }
    
    public static void AddMyScoreItem(MyScoreItem item)
    {
        CacheData.MyDayScores.Add(item);
        SaveToCache();
    }
    public static void SetOthersScores(List<FriendScoreItem> otherDayScore, List<FriendScoreItem> otherMonthScore)
    {
        // Replaces the lists rather than merging them, so the lists passed in become the cached
        // ones.
        CacheData.OtherDayScore = otherDayScore;
        CacheData.OtherMonthScore = otherMonthScore;
        SaveToCache();
    }

    public static void SaveToCache()
    {
        PlayerPrefs.SetString("CacheData", JsonWriter.Serialize(CacheData));
        PlayerPrefs.Save();
    }

    public static void LoadFromCache()
    { 
        if (PlayerPrefs.HasKey("CacheData"))
        {
            cacheData = JsonReader.Deserialize<CacheData>(PlayerPrefs.GetString("CacheData"));
        }
        else
        {
            cacheData = new CacheData();
        } 
    }
}
