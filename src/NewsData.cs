/*
 * Holds one news entry with title, text, category, appearance date and read flag; NewsStack stores
 * these as JSON and NewsView sets IsRead once shown.
 */
using System;

public class NewsData
{
    public NewsData()
    {
    }

    public NewsData(string title, string text, NewsType type, DateTime dateAppeared)
    {
        this.Text = text;
        this.Title = title;
        this.Type = type;
		this.DateNewsAppeared = dateAppeared;        
    }

    public string Text { get; set; }

    public string Title { get; set; }

    public NewsType Type { get; set; }

    public bool IsRead { get; set; }

    public DateTime DateNewsAppeared { get; set; }
}
