/*
 * Fills one row of the news list from a NewsData and shares its text. SetInfo writes title and
 * text, turns on the icon for the news type and shows the unread marker; the stored data lets
 * OnEnable repeat this and lets the share buttons build their message.
 */
using System;

using UnityEngine;

public class NewsListItem : UIListItemContainer
{
    public SpriteText newsText;

    public SpriteText newsTitle;

    public GameObject iconUpdate;
    public GameObject iconInfo;
    public GameObject iconNews;

    public GameObject isReadIcon;

    private NewsData newsData;

    public void FacebookShare()
    {
        string fbMessage = CreateShareMessage();
        FacebookUtility.PostMessageWithLinkAndImage(fbMessage, "https://images.example/news-share.png");
        SoundPlayer.PlaySound(SoundPlayer.SoundID.ButtonClick);
    }

    public void TwitterShare()
    {
        string tweetText = CreateShareMessage();
        TwitterUtility.PostMessage(tweetText);
        SoundPlayer.PlaySound(SoundPlayer.SoundID.ButtonClick);
    }

    private string CreateShareMessage()
    {
        // The message is the title, a line break, the text, a line break, then the game name.
        return String.Format("{0} \n {1} \nBattle For Niria", newsData.Title, newsData.Text);
    }

    public void SetInfo(NewsData data)
    {
        this.newsData = data;
        this.newsTitle.Text = data.Title;
        this.newsText.Text = data.Text;

        // One of the three icons is turned on and the others off; a type outside these cases
        // leaves the icons as they were.
        switch (data.Type)
        {
            case NewsType.Info:

                this.iconInfo.active = true;
                this.iconNews.active = false;
                this.iconUpdate.active = false;

                break;
            case NewsType.Promotion:

                this.iconInfo.active = false;
                this.iconNews.active = true;
                this.iconUpdate.active = false;

                break;
            case NewsType.Update:

                this.iconInfo.active = false;
                this.iconNews.active = false;
                this.iconUpdate.active = true;

                break;
        }

        this.isReadIcon.active = !data.IsRead;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Reapplies the stored data so the row reflects later changes; NewsView marks each item
        // read after filling its row, so the unread marker disappears the next time the row is
        // enabled.
        if (this.newsData != null)
        {
            this.SetInfo(this.newsData);
        }
    }
}
