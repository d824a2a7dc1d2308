/*
 * Holds the score lists that OfflineCache saves as one JSON value. The constructor starts every
 * list empty, so adding to a list never meets null.
 */
using System.Collections.Generic;

public class CacheData
{
    public CacheData()
    {
        MyDayScores = new List<MyScoreItem>();
        OtherDayScore = new List<FriendScoreItem>();
        OtherMonthScore = new List<FriendScoreItem>();
    }
    public List<MyScoreItem> MyDayScores {get; set;}
    public List<FriendScoreItem> OtherDayScore { get; set; }
    public List<FriendScoreItem> OtherMonthScore { get; set; }
}
