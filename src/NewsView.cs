/*
 * Shows the stored news in a scroll list and refreshes it when the server strategy reports new
 * news. SetInfo rebuilds the rows from NewsStack.News, marks each entry read after its row is
 * filled and saves the list; Hide clears the controller's ViewIsActive flag, unsubscribes and
 * destroys the view.
 */
using System.Collections.Generic;

using UnityEngine;

public class NewsView : MonoBehaviour
{
    public NewsListItem listItemPrefab;

    public UIScrollList scrollList;

    public GameObject noNewsLabel;

    private void Awake()
    {
        // Subscribed to a static event; Hide and OnDestroy unsubscribe.
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.NewsReceived +=
            this.OnNewsReceived;
    }

    private void OnDestroy()
    {
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.NewsReceived -= this.OnNewsReceived;
    }

    public void Show()
    {
        this.SetInfo(NewsStack.News);
    }

    public void Hide()
    {
        NewsController.Instance.ViewIsActive = false;

        // Removing the handler again in OnDestroy is harmless, since removing a delegate that is
        // not subscribed does nothing.
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.NewsReceived -= this.OnNewsReceived;

        if (GlobalBottomMenuView.Instance != null)
        {
            GlobalBottomMenuView.Instance.ShowPanel();
        }

        Destroy(this.gameObject);
    }

    private void SetInfo(List<NewsData> news)
    {
        if (news == null || news.Count == 0)
        {
            this.noNewsLabel.active = true;
        }
        else
        {
            this.noNewsLabel.active = false;
            this.Clear();

            foreach (var newsData in news)
            {
                var listItem = Instantiate(this.listItemPrefab) as NewsListItem;

                listItem.SetInfo(newsData);
                this.scrollList.AddItem(listItem.gameObject);

                // Set after the row is filled, so rows show the unread marker for entries that
                // were new on this showing.
                newsData.IsRead = true;
            }

            NewsStack.SaveNewsData();
        }
    }

    private void Clear()
    {
        this.scrollList.ClearList(true);
    }

    private void OnNewsReceived(object sender, games.BattleForNiria.Client.Networking.NewsReceivedEventArgs evtArgs)
    {
        // Rebuilds from NewsStack.News rather than from the event arguments.
        SetInfo(NewsStack.News);
    }
}
