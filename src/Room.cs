/*
 * Room data: its index, its name and its list of house slots, with slot lookup by Index value.
 */
using System.Collections.Generic;

public class Room
{
    public Room()
    {
        this.HouseSlots = new List<HouseSlot>();
    }

    [Watchable]
    public List<HouseSlot> HouseSlots
    {
        get;
        set;
    }

    [Watchable]
    public int RoomIndex
    {
        get;
        set;
    }

    [Watchable]
    public string RoomName
    {
        get;
        set;
    }

    /// <summary>
    /// Linear search that returns the first slot whose Index matches, or null.
    /// </summary>
    public HouseSlot GetSlotByIndex(int id)
    {
        foreach (var slot in this.HouseSlots)
        {
            if (slot.Index == id)
            {
                return slot;
            }
        }

        return null;
    }
}
