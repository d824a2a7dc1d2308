/*
 * Drives the shop screen. On Start it asks the shop strategy for the available item ids. When they
 * arrive, it sorts them into rig items and per-category chest items and shows the rig group. Group
 * buttons call SelectGroup to refill the scroll list from one of those lists. A tap on an item
 * calls ShowItemInfo to fill the name, description and effect icons and highlight its slot.
 * BuyItem hands the selected item to the purchase manager. Shop strategy events report success as
 * a hint with a sound and failure as a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class ShopController : MonoBehaviour
{
    public ShopGroupButton[] Buttons;
    public UIScrollList ShopList;
    /// <summary>
    /// Minimum number of slots put into the list even when a group has fewer items. The extra slots
    /// stay empty.
    /// </summary>
    public int SlotsCount = 10;
    #region Items
    /// <summary>
    /// Null means nothing is selected, and BuyItem then only plays the click sound.
    /// </summary>
    private Item selectedItem;
    private List<Item> rigItems = new List<Item>();
    private List<Item> foodItems = new List<Item>();
    private List<Item> resourcesItems = new List<Item>();
    private List<Item> mountItems = new List<Item>();
    private List<Item> recipeItems = new List<Item>();
    private List<Item> elixirItems = new List<Item>();
    #endregion
    
    /// <summary>
    /// Slot views built by the last FillShopList, used to move the highlight and to find the
    /// selected item's slot.
    /// </summary>
    private List<ShopItemView> itemViews = new List<ShopItemView>();

    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private SpriteText descriptionLabel;
    [SerializeField]
    private SpriteText nameLabel;
    [SerializeField]
    private ItemIconDetails iconsDetails;
    [SerializeField]
    private Transform textHintStartPosition;
    private void Start()
    {
        BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<ShopStrategy>().GetAvailableItems();
        HideItemInfo();
        HighlightCategory(ShopGroupType.RigItems);
    }

    private void OnEnable()
    {
        // Subscriptions follow the enabled state, so a disabled controller gets no shop events.
        ShopStrategy.ShopItemsReceived += this.ShopStrategy_ShopItemsReceived;
        ShopStrategy.ItemBought += this.ShopStrategy_ItemBought;
        ShopStrategy.ImpossibleBuyItem += this.ShopStrategy_ImpossibleBuyItem;
    }
    
    private void OnDisable()
    {
        ShopStrategy.ShopItemsReceived -= this.ShopStrategy_ShopItemsReceived;
        ShopStrategy.ItemBought -= this.ShopStrategy_ItemBought;
        ShopStrategy.ImpossibleBuyItem -= this.ShopStrategy_ImpossibleBuyItem;
    }

    public void SelectGroup(ShopGroupType groupType)
    {
        // An unhandled group type leaves this empty list, so only empty slots are shown.
        IList<Item> resultList = new List<Item>();
        switch (groupType)
        {
            case ShopGroupType.RigItems:
            resultList = rigItems;
            break;
            case ShopGroupType.FoodItems:
            resultList = foodItems;
            break;
            case ShopGroupType.ResoursesItems:
            resultList = resourcesItems;
            break;
            case ShopGroupType.ElixirItems:
            resultList = elixirItems;
            break;
            case ShopGroupType.RecepiesItems:
            resultList = recipeItems;
            break;
            case ShopGroupType.MountItems:
            resultList = mountItems;
            break;
        }
        this.HighlightCategory(groupType);
        FillShopList(resultList);
        this.HideItemInfo();
    }

    public void BuyItem()
    {
        if(selectedItem != null)
        {
            Purchase item = new ItemPurchase(selectedItem.Cost, selectedItem.Name, selectedItem.Id);
            BaseGenericSingleton<PurchaseManager>.Instance.BuyProduct(item, Game.MyPet.Balance, true);
        }
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void ShowItemInfo(Item item, bool moveList)
    {
        AssertUtils.NotNull(item, "item");
        this.iconsDetails.ShowIcons(item);
        this.selectedItem = item;
        // The tap handler sets moveList when the tapped view is clipped, so the list scrolls its
        // container into view.
        if (moveList)
        {
            this.MakeSelectedItemVisible(this.GetItemView(item).transform.parent.GetComponent<UIListItemContainer>());
        }
        this.descriptionLabel.Text = item.Description;
        this.nameLabel.Text = item.Name;
        this.HighlightActiveSlot();
    }

    public void HideItemInfo()
    {
        this.selectedItem = null;
        this.descriptionLabel.Text = string.Empty;
        this.nameLabel.Text = string.Empty;
        this.iconsDetails.HideIcons();
    }

    /// <summary>
    /// Needs a selection. Each slot's item id is compared with the selected id, and only matching
    /// slots are lit.
    /// </summary>
    private void HighlightActiveSlot()
    {
        foreach (ShopItemView itemView in this.itemViews)
        {
            if (itemView.Item.Id == selectedItem.Id)
            {
                itemView.Highlight(true);
            }
            else
            {
                itemView.Highlight(false);
            }
        }
    }

    private void HighlightCategory(ShopGroupType groupType)
    {
        foreach (ShopGroupButton button in this.Buttons)
        {
            button.Toggle(button.type == groupType);
        }
    }

    private void ShopStrategy_ShopItemsReceived(object sender, ShopItemsReceivedEventArgs e)
    {
        // The group lists are not cleared here, so every received id is appended to what they
        // already hold.
        foreach (string itemId in e.ItemIds)
        {
            Item item = ItemsFactory.GetItemByID(itemId);
            // Rig items go to one list. Chest items are split by category, and any other category
            // or item type is dropped.
            if (item is RigItem)
            {
                rigItems.Add(item);
            }
            else if (item is ChestItem)
            {
                ChestItem chestItem = (ChestItem)item;
                switch (chestItem.Category)
                {
                    case ChestCategory.Resources:
                    resourcesItems.Add(item);
                    break;
                    case ChestCategory.Food:
                    foodItems.Add(item);
                    break;
                    case ChestCategory.Recepies:
                    recipeItems.Add(item);
                    break;
                    case ChestCategory.Mounts:
                    mountItems.Add(item);
                    break;
                    case ChestCategory.Elixirs:
                    elixirItems.Add(item);
                    break;
                    default:
                    break;
                }
            }
        }
        this.HighlightCategory(ShopGroupType.RigItems);
        this.FillShopList(rigItems);
    }

    private void FillShopList(IList<Item> items)
    {
        this.ShopList.ClearList(true);
        this.itemViews.Clear();

        int i = 0;
        // i counts slots, not prefabs, and each prefab can hold several slots. For example, with
        // 10 slots, a 2-slot prefab and 3 items, five prefabs are added and the last seven slots
        // stay empty.
        while (i < SlotsCount || i < items.Count)
        {
            GameObject newContainer = Instantiate(itemPrefab) as GameObject;
            ShopItemView[] containters = newContainer.GetComponentsInChildren<ShopItemView>();
            for (int j = 0; j < containters.Length; j++)
            {
                if (i < items.Count)
                {
                    // The icon prefab is loaded from Resources at "Items/" plus the item id and
                    // placed at z -1 under the slot pivot.
                    GameObject itemObject = (GameObject)Instantiate(Resources.Load("Items/" + items[i].Id));
                    itemObject.transform.parent = containters[j].iconPivot;
                    itemObject.transform.localPosition = new Vector3(0f, 0f, -1f);
                    ItemView itemView = itemObject.GetComponent<ItemView>();
                    // The view gets a new item from the factory by id, not the list entry itself.
                    itemView.Item = ItemsFactory.GetItemByID(items[i].Id);
                    containters[j].Item = itemView.Item;
                    if (i == 0)
                    {
                        this.HighlightActiveSlot();
                    }
                    itemView.ScrollListContainer = this.ShopList;
                    itemView.IncludeTextInAutoCollider = false;
                    itemView.IsDraggable = false;
                    // Dragging is off, and taps go through ShopItemStrategy, which calls back into
                    // ShowItemInfo.
                    itemView.DropStrategy = new ShopItemStrategy(this);
                    containters[j].Setup();
                    this.itemViews.Add(containters[j]);
                    i++;
                }
                else
                {
                    i++;
                }
            }
            this.ShopList.AddItem(newContainer);
        }
    }

    private void ShopStrategy_ItemBought(object sender, games.BattleForNiria.Client.Networking.ItemBoughtEventArgs e)
    {
        // The localized format gets the item name as {0} and its cost as {1}.
        string message = string.Format(LocalizedData.GetString("Code.ShopController.ItemBought"), e.Item.Name, e.Item.Cost);
 
		GoogleAnalyticsHelper.Instance.LogPage("Shop.Buy." + e.Item.Id);
        TextHint.ShowHint(message, this.textHintStartPosition.position, HintType.Message, Color.white, true);
        SoundPlayer.PlaySound("BuyInShop");
    }	

    private void ShopStrategy_ImpossibleBuyItem(object sender, System.EventArgs e)
    {
        MessageBoxInfo messageBoxInfo = new MessageBoxInfo(LocalizedData.GetString("Code.ShopController.CantBuyItem"), false, null);
        MessageBox.Show(messageBoxInfo, false);
    }

    /// <summary>
    /// Slots are matched against the current selection's id, which is why ShowItemInfo sets
    /// selectedItem before calling this.
    /// </summary>
    private ShopItemView GetItemView(Item item)
    {
        foreach (ShopItemView itemView in this.itemViews)
        {
            if (itemView.Item.Id == selectedItem.Id)
            {
                return itemView;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the container's index in the list and scrolls near it with a time argument of 0.7. It
    /// scrolls to index+2 when the container is first, or when the next container is unclipped and
    /// active; otherwise it scrolls to index-1, which includes the last one. For example, index 4
    /// with a clipped next neighbour scrolls to 3. A container that is not found leaves the index
    /// at 0 and scrolls to 2.
    /// </summary>
    private void MakeSelectedItemVisible(IUIListObject listObject)
    {
        int currentItemIndex = 0;
        IUIObject previousObj = null;
        IUIObject nextObj = null;
        for (int i = 0; i < this.ShopList.Count; i++)
        {
            if (listObject == this.ShopList.GetItem(i))
            {
                currentItemIndex = i;
                if (currentItemIndex > 0)
                {
                    previousObj = this.ShopList.GetItem(i - 1);
                }
                if (currentItemIndex < this.ShopList.Count - 1)
                {
                    nextObj = this.ShopList.GetItem(i + 1);
                }
                break;
            }
        }
        if (previousObj == null)
        {
            this.ShopList.ScrollToItem(currentItemIndex + 2, 0.7f);
        }
        else if (nextObj == null)
        {
            this.ShopList.ScrollToItem(currentItemIndex - 1, 0.7f);
        }
        else if (!((UIListItemContainer)nextObj).Clipped && nextObj.gameObject.active)
        {
            this.ShopList.ScrollToItem(currentItemIndex + 2, 0.7f);
        }
        else
        {
            this.ShopList.ScrollToItem(currentItemIndex - 1, 0.7f);
        }
    }
}
