/*
 * Keeps the pet's items as a list of slots, one per item id, each with a stack count and a
 * category. Adding merges into an existing slot or appends a new one. Removing takes one unit and
 * drops the slot at its last unit. Both raise ChestChanged with the action, count and id, and the
 * category views filter the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Chest
{
    private List<ChestSlot> slots;

    public Chest()
    {
        slots = new List<ChestSlot>();
    }

    public event EventHandler<ChestChangedEventArgs> ChestChanged;

    public ChestSlot AddItem(ChestItem item, int count)
    {
        // Matching is by item id. Adding 3 of an id already held twice gives one slot with 5 and
        // an event with Count 3.
        foreach (var slot in slots)
        {
            if (slot.ChestItem.Id == item.Id)
            {
                slot.ItemsCount += (short)count;
                iPetLogger.Log(iPetLogger.LogTypes.Domain, string.Format("Item \"{0}\" added to chest.", item.Name));
                OnChestChanged(
                    new ChestChangedEventArgs {Action = ChestAction.Add, Count = count, Id = item.Id});
                return slot;
            }
        }
        var newSlot = new ChestSlot {ChestCategory = item.Category, ChestItem = item, ItemsCount = (short) count};
        slots.Add(newSlot);
        iPetLogger.Log(iPetLogger.LogTypes.UI, string.Format("Item \"{0}\" added to chest.", item.Name));
        OnChestChanged(new ChestChangedEventArgs {Action = ChestAction.Add, Count = count, Id = item.Id});
        return newSlot;
    }

    public void RemoveItem(ChestItem item)
    {
        foreach (var slot in slots)
        {
            if (slot.ChestItem != null && slot.ChestItem.Id == item.Id)
            {
                // A slot at 1 or less is removed rather than left at 0; an item that is not found
                // changes nothing and raises no event.
                if (slot.ItemsCount > 1)
                {
                    slot.ItemsCount--;
                }
                else
                {
                    slots.Remove(slot);
                }
                iPetLogger.Log(iPetLogger.LogTypes.Domain, string.Format("Item \"{0}\" removed from chest.", item.Name));
                OnChestChanged(new ChestChangedEventArgs {Action = ChestAction.Remove, Count = 1, Id = item.Id});
                // Leaving the loop right after the change also avoids continuing to enumerate a
                // list that was just modified.
                break;
            }
        }
    }

    public bool HasItem(ChestItem item)
    {
        foreach (var slot in slots)
        {
            if (slot.ChestItem.Id == item.Id)
            {
                return true;
            }
        }
        return false;
    }

    public IList<ChestSlot> Resources
    {
        // Each category property builds a new list on every read, unlike Slots, which returns the
        // live list.
        get { return slots.Where(slot => slot.ChestCategory == ChestCategory.Resources).ToList(); }
    }

    public IList<ChestSlot> Elixirs
    {
        get { return slots.Where(slot => slot.ChestCategory == ChestCategory.Elixirs).ToList(); }
    }

    public IList<ChestSlot> Food
    {
        get { return slots.Where(slot => slot.ChestCategory == ChestCategory.Food).ToList(); }
    }

    [Watchable]
    public List<ChestSlot> Slots
    {
        get { return slots; }
    }

    protected virtual void OnChestChanged(ChestChangedEventArgs args)
    {
        var handler = ChestChanged;
        if (handler != null) handler(this, args);
    }
}
