/*
 * Adds an inventory view to recipe screens. ShowInventory records the pet's bag and rigging lists,
 * builds the view from a prefab once, moves it into place, raises RiggingShow and moves the panel
 * out. CloseInventory compares the current lists with those records and sends an inventory update
 * only if they differ. It then pushes the view away, redresses the pet in its idle pose and moves
 * the panel back in. CloseInventory reads the records, so ShowInventory must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using games.BattleForNiria.Client.Networking;
using Debug = iPetLogger;

public class UIRiggingViewController : UIRecipesController
{
    public static event EventHandler RiggingShow;

    public static event EventHandler RiggingClose;

    public GameObject riggingViewPrefab;

    private RiggingView riggingView;

    private List<ItemInSlot> oldBag;

    private List<ItemInSlot> oldRig;
    
    public virtual void ShowInventory()
    {   
    	if (Game.MyPet != null)
        {
            Game.MyPet.RecalculateEffects();
            this.RememberOldRigging();  
        }
        
        // The view is created on the first open and reused afterwards; closing only moves it away.
        if (riggingView == null)
        {
	        GameObject go = (GameObject)GameObject.Instantiate(riggingViewPrefab);
	        this.riggingView = go.GetComponent<RiggingView>();
        }

        riggingView.transform.position = new Vector3(0,0,-25);

        this.OnRiggingShow(new EventArgs());
        this.MoveOutPanel();
        GoogleAnalyticsHelper.Instance.LogPage("Location.Rig");
        SoundPlayer.PlaySound("ButtonClick");
    }

    protected virtual void CloseInventory()
    {
		if(UIRiggingViewController.ItemsInSlotsAreChanged(this.oldBag, Game.MyPet.Bag.ItemsInSlots) ||
            UIRiggingViewController.ItemsInSlotsAreChanged(this.oldRig, Game.MyPet.Rigging.ItemsInSlots))
        {
            PhotonServer.Instance.GetStrategy<PetUpdateStrategy>().UpdateInventoryRig(Game.MyPet.Bag, Game.MyPet.Rigging);
        }

        // The view is moved 100000 units along z rather than destroyed, so the next ShowInventory
        // only has to set its position again.
        riggingView.transform.Translate(new Vector3 (0 , 0, 100000));

		if (Game.MyPet.PetView != null)
		{
			Game.MyPet.PetView.UndressAll();
        	Game.MyPet.PetView.DressAll("Idle001"); //стартовая поза
        }

        this.OnRiggingClose(new EventArgs());
        this.MoveInPanel();
        SoundPlayer.PlaySound("ButtonClick");
    }

    protected virtual void OnRiggingShow(EventArgs args)
    {
        if (RiggingShow != null)
        {
            RiggingShow(this, args);
        }
    }

    protected virtual void OnRiggingClose(EventArgs args)
    {
        if (RiggingClose != null)
        {
            RiggingClose(this, args);
        }
    }

    /// <summary>
    /// Returns true when the counts differ, when an old slot index has no match in the new list, or
    /// when it matches an entry with a different item ID; the order of entries does not matter.
    /// Example: old {0:A, 1:B}, new {1:B, 0:C}: for index 0, j=0 misses, j=1 matches with ID C, so
    /// the result is true.
    /// </summary>
    private static bool ItemsInSlotsAreChanged(List<ItemInSlot> oldItemsInSlots, List<ItemInSlot> newItemsInSlots)
    {
        if(oldItemsInSlots.Count != newItemsInSlots.Count)
        {
        	UnityEngine.Debug.Log("Different amount.");
            return true;
        }

        for(int i = 0; i < oldItemsInSlots.Count; i++)
        {
            ItemInSlot oldItemInSlot = oldItemsInSlots[i];

            for(int j = 0; j < newItemsInSlots.Count; j++)
            {
                ItemInSlot newItemInSlot = newItemsInSlots[j];

                if(oldItemInSlot.Index == newItemInSlot.Index)
                {
                    if(oldItemInSlot.ID != newItemInSlot.ID)
					{
						return true;
					}

					break;//equal so we check other
                }
                else if(j == newItemsInSlots.Count - 1)
				{
					return true;
				}
            }
        }

        return false;
    }
    
    private void RememberOldRigging()
    {
		this.oldRig = Game.MyPet.Rigging.ItemsInSlots;
		this.oldBag = Game.MyPet.Bag.ItemsInSlots;
	}
}
