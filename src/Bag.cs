using System;
using System.Collections.Generic;
using System.Linq;
using games.BattleForNiria.Client;

/// <summary>
/// represents a player bag content slots
/// </summary>
public class Bag
{
    /// <summary>
    /// Each slot's Index equals its position in this list, and AddRig(rig, index) relies on that.
    /// </summary>
    List<BagSlot> bagSlots;
    
    public Bag(int capacity)
    { 
        bagSlots = new List<BagSlot>();
        // Indexes are short, so capacity must fit in a short.
        for (short i = 0; i < capacity; i++)
        {
            bagSlots.Add(new BagSlot() { RigItem = null, Index = i });
        }
    }

	[Watchable]
    public int CurrentCapacity
    {
        get
        {
            if (bagSlots != null)
                return bagSlots.Count;
            else
                return 0;
        }
    }
	
	/// <summary>
	/// Gets the items in the bag
	/// </summary>
	[Watchable]
    public List<RigItem> Items
    {
        // Empty slots are skipped, so positions in this list do not match slot indexes.
        get
        {
            var list = new List<RigItem>();
            foreach (BagSlot slot in this.bagSlots)
            {
                if (slot.RigItem != null)
                    list.Add(slot.RigItem);
            }

            return list;
        }
    }

	[Watchable]
	public List<BagSlot> BagSlots
	{
		get
		{
			// Returns the live list, so changes made by callers alter the bag.
			return this.bagSlots;
		}
	}
	
	/// <summary>
	/// Lists only occupied slots, each with its slot index and item id.
	/// </summary>
	public List<ItemInSlot> ItemsInSlots
	{
		get
		{
            List<ItemInSlot> allItems = new List<ItemInSlot>();
			for(int i = 0; i < bagSlots.Count; i++)
			{
                if (bagSlots[i].RigItem != null)
                {
                    ItemInSlot currentItemInSlot = new ItemInSlot();
                    currentItemInSlot.Index = bagSlots[i].Index;
                    currentItemInSlot.ID = bagSlots[i].RigItem.Id;
                    allItems.Add(currentItemInSlot);
                }
			}
			return allItems;
		}
	}
	
	/// <summary>
	/// Adds the item to specified in the slot index 
	/// </summary>
	/// <returns>
	/// It returns added slot or null if the slot is occupied
	/// </returns>
    public BagSlot AddRig(RigItem rig, int index)
    {
        // An item already in the slot is replaced. Null is returned only for an index past the
        // end, and a negative index throws ArgumentOutOfRangeException.
        if (this.bagSlots.Count > index && this.bagSlots[index] != null)
        {
            this.bagSlots[index].RigItem = rig;
            // Keeps the item's back-reference to its slot in step.
            rig.Slot = this.bagSlots[index];
            return this.bagSlots[index];
        }
        else
            return null;
    }
	
	/// <summary>
	/// Adds the slots.
	/// </summary>
	/// <param name='count'>
	/// Count.
	/// </param>
	public void AddSlots(int count)
	{
		int targetCount = this.bagSlots.Count + count;
		// Appends at the end. With 10 slots, AddSlots(5) adds indexes 10 to 14, and a count of
		// zero or less adds nothing. Convert.ToInt16 throws OverflowException once the count
		// passes short.MaxValue.
		for(short i = Convert.ToInt16(this.bagSlots.Count); i < targetCount; i++)
		{
			this.bagSlots.Add(new BagSlot() { Index = i, RigItem = null });
		}
	}

	/// <summary>
	/// Adds the RigItem to the first free slot
	/// </summary>
	/// <param name="rig">item to be added</param>
	/// <returns>added slot or null if capacity is exceeded</returns>
    public BagSlot AddRig(RigItem rig)
    {
        // Takes the first free slot in list order and returns null when all slots are full.
        foreach (BagSlot slot in this.bagSlots)
        {
            if (slot.RigItem == null)
                return this.AddRig(rig, slot.Index);
        }
		
        return null;
    }
	
    /// <summary>
    /// Returns the last matching item in slot order, or null if none matches.
    /// </summary>
    public RigItem GetItemOfType(RigType rigType)
    {
        RigItem result = null;
        foreach (BagSlot slot in this.bagSlots)
        {
            if (slot.RigItem != null && slot.RigItem.RigType == rigType)
                result = slot.RigItem;
        }
        return result;
    }
	
}

/// <summary>
/// Bag slot.
/// If RigItem is null, there's no item in the slot.
/// </summary>
public class BagSlot : Slot
{
	[Watchable]
    public RigItem RigItem
    {
		get
		{
			// ItemInSlot must be a RigItem or null, or the cast throws InvalidCastException.
			return (RigItem)base.ItemInSlot;
		}
		set
		{
			base.ItemInSlot = value;
		}
    }
}
