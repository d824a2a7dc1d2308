/*
 * Runs crafting in the lab by moving item views between the pet's chest and the CraftTable.
 * CraftItem looks up a crafting rule for two items and, if the pet has enough energy, sends the
 * request through the server's LabStrategy. The two source views and the energy cost are kept
 * until the LabStrategy.CraftingItem event returns. The handler then deducts the energy, adds the
 * item and any recipe, saves the pet, removes the sources from the table and shows a message. That
 * subscription exists only while enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LabCraftingController : BaseItemController
{        
    public CraftTable Table;
    public CraftNotification Notification;

    public Vector2 ItemSize;

    public DateTime? SaveTime;

    public CraftRecipesController CraftRecipesController;

    // Private members

    private ItemView craftingItem1;
    private ItemView craftingItem2;
    private int resultEnergy;

    private void OnEnable()
    {
        LabStrategy.CraftingItem += this.LabStrategy_CraftingItem;
    }

    private void OnDisable()
    {
        LabStrategy.CraftingItem -= this.LabStrategy_CraftingItem;
    }

	private void Start ()
	{
        InventoryView.Instance.Initialize(Game.MyPet.Chest, new CraftItemStrategy(this));
	}

    public bool CraftItem(ItemView items1, ItemView items2)
    {
        // Clearing first means a failed attempt cannot leave behind state from an earlier request.
        this.ClearCraftingData();
        return this.TryCraftItem(items1, items2);        
    }
    
    public void MoveItemFromTableToInventory(ItemView craftItem)
    {
        var item = (ChestItem)craftItem.Item;
        craftItem.IsDraggable = false;
        // The chest gets back one unit of the item, and the view is then destroyed by RemoveItem.
        Game.MyPet.Chest.AddItem(item, 1);  
        this.Table.RemoveItem(craftItem);
    }

    public void MoveItemFromInventoryToTable(ItemView craftItem)
    {
        var item = (ChestItem)craftItem.Item;
        // The chest entry is removed before the view joins the table, so the item is counted in
        // only one place.
        Game.MyPet.Chest.RemoveItem(item);
        this.Table.AddItem(craftItem);
    }

    public void ReturnAllItemFromTableToInventory()
    {
        // Always takes index 0 because RemoveItem shrinks the table's list. The loop ends when the
        // table is empty.
        while(this.Table.ItemsCount > 0)
        {
            ItemView itemView = this.Table[0];
            Game.MyPet.Chest.AddItem((ChestItem)itemView.Item, 1);
            this.Table.RemoveItem(itemView);
        }
    }

    private void ClearCraftingData()
    {
        this.craftingItem1 = null;
        this.craftingItem2 = null;
        this.resultEnergy = 0;
    }

    private bool TryCraftItem(ItemView item1, ItemView item2)
    {
        var sourceItems = new List<string>() { item1.Item.Id, item2.Item.Id };
        CraftingRule rule = Game.Configuration.CraftingConfig.FindRule(sourceItems);
        if (rule != null)
        {
            // The comparison is strict, so energy equal to the cost is not enough. With energy 10
            // and cost 10, the energy purchase and the phrase run instead.
            if (Game.MyPet.Energy > rule.Energy)
            {
                // With no LabStrategy, nothing is sent, no prompt appears and false is returned.
                if (BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<LabStrategy>() != null)
                {
                    BaseGenericSingleton<PhotonServer>.Instance.GetStrategy<LabStrategy>().TryCraftItem(sourceItems, rule.ResultItemId);
                    this.craftingItem1 = item1;
                    this.craftingItem2 = item2;
                    this.resultEnergy = rule.Energy;

                    return true;
                }
            }
            else
            {
                BaseGenericSingleton<PurchaseManager>.Instance.BuyEnergy();
                PetPhrasesController.EnqeuePhrase(PhraseType.NotEnoughEnergy);     
            }
        }
        return false;
    }

    private void LabStrategy_CraftingItem(object sender, CraftItemReceivedEventArgs e)
    {               
        Item item = e.Item;
        // If the result is not a ChestItem, only the pending state is cleared. Energy, items and
        // the table are left unchanged.
        if (item is ChestItem)
        {           
            // Uses the cost stored when the request was sent, not a fresh rule lookup.
            Game.MyPet.Energy -= this.resultEnergy;            
            Game.MyPet.AddItem(item);

            if (e.Recipe != null)
            {
                Game.MyPet.AddRecipe(e.Recipe);
            }

            SavesManager.SavePet(e.ServerTimestamp);

            // The source views leave the table only once the server reply arrives, and removing
            // them destroys them.
            this.Table.RemoveItem(this.craftingItem1);
            this.Table.RemoveItem(this.craftingItem2);            
            MessageBoxShare msgBoxShare = new MessageBoxShare(LocalizedData.GetString("Code.LabCraftingController.Crafted"), string.Empty, e.Item, 0, 0, false);
            MessageBox.Show(msgBoxShare, true);
            PetPhrasesController.EnqeuePhrase(PhraseType.ItemCreated);
        }   

        this.ClearCraftingData();
    }
}
