/*
 * A scroll list showing either the daily or the overall top players, switched by two tab handlers.
 * InitializeLists stores both lists and enables rendering; before that, tab presses only record
 * the tab and play the click sound. Each refresh clears the list and adds one wrapped row per
 * entry, using a separate prefab for the player's own pet.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopTenView : UIScrollList
{
    [SerializeField]
    private GameObject listItemPrefab;

    [SerializeField]
    private GameObject myListItemPrefab;

    /// <summary>
    /// 0 shows the daily list and 1 the overall list; any other value leaves the list empty after a
    /// refresh.
    /// </summary>
    public int activeTab;

    private bool isInitialized;

    private List<FriendScoreItem> topDay = new List<FriendScoreItem>();
    private List<FriendScoreItem> topOveral = new List<FriendScoreItem>();

    protected void DayTabButtonPressed()
    {
        this.activeTab = 0;
        if (this.isInitialized)
        {
            this.RefreshListView();
        }

        SoundPlayer.PlaySound("ButtonClick");
    }

    protected void OveralTabButtonPressed()
    {
        this.activeTab = 1;

        if (this.isInitialized)
        {
            this.RefreshListView();
        }

        SoundPlayer.PlaySound("ButtonClick");
    }

    public void InitializeLists(List<FriendScoreItem> dayScores, List<FriendScoreItem> monthScores)
    {
        this.topDay = dayScores;
        // The second argument becomes the data for the overall tab.
        this.topOveral = monthScores;

        this.isInitialized = true;
        this.RefreshListView();
    }

    private void RefreshListView()
    {
        this.ClearList(true);
        if (this.activeTab == 0)
        {
            this.FillActiveTab(this.topDay);
        }
        else if (this.activeTab == 1)
        {
            this.FillActiveTab(this.topOveral);
        }
    }

    private void FillActiveTab(IEnumerable<FriendScoreItem> category)
    {
        // A null list adds no rows.
        if (category != null)
        {
            foreach (var topItem in category)
            {
                GameObject prefab;

                if (topItem.PetId != Game.MyPet.Id)
                {
                    prefab = Instantiate(this.listItemPrefab) as GameObject;
                }
                else
                {
                    prefab = Instantiate(this.myListItemPrefab) as GameObject;
                }
                
                // Each row prefab is placed inside a new container on the UI layer that carries
                // UIListItemContainer, and the container is what gets added to the list.
                var container = new GameObject();
                container.AddComponent<UIListItemContainer>();
                container.layer = LayerMask.NameToLayer("UI");

                prefab.transform.parent = container.transform;
                prefab.transform.localPosition = Vector3.zero;

                TopTenItemView itemView = prefab.GetComponent<TopTenItemView>();

                itemView.SetText(topItem.PetPosition, topItem.PetLevel, topItem.PetName, topItem.PetScore);

                this.AddItem(container);
            }
        }
    }
}
