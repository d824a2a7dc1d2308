/*
 * A per-day score cache kept in the offline cache. Points are added to the entry for today's UTC
 * date, or to a new entry if none exists. Popping returns all entries and empties the cache, and
 * both methods save the cache after changing it.
 */
using System;
using System.Collections.Generic;

public class LabMinigameScores
{
    public LabMinigameScores()
    {
    }

    public static void AddTodaysPoints(int points)
    {
        for (var i = 0; i < OfflineCache.CacheData.MyDayScores.Count; i++)
        {
            // Only the day part of each entry's Date is compared with today's UTC date, and the
            // first match wins.
            if (OfflineCache.CacheData.MyDayScores[i].Date.Date == DateTime.UtcNow.Date)
            {
                OfflineCache.CacheData.MyDayScores[i].Points += points;
                OfflineCache.SaveToCache();
                return;
            }
        }

        OfflineCache.CacheData.MyDayScores.Add(new MyScoreItem(points));
        OfflineCache.SaveToCache();
    }

    public static List<MyScoreItem> PopCachedScores()
    {
        var retval = new MyScoreItem[OfflineCache.CacheData.MyDayScores.Count];
        OfflineCache.CacheData.MyDayScores.CopyTo(retval);
        var res = new List<MyScoreItem>(retval);
        OfflineCache.CacheData.MyDayScores.Clear();
        OfflineCache.SaveToCache();

        return res;
    }
}
