/*
 * One score, tagged with the current UTC date when it is created.
 */
using System;

public class MyScoreItem
{
    public MyScoreItem(int points)
    {
        Date = DateTime.UtcNow.Date;
        Points = points;
    }
    public DateTime Date { get; set; }
    public int Points { get; set; }
}
