/*
 * Builds an in-memory house from a HouseInfo config. Each room info becomes a Room, and each slot
 * info becomes a HouseSlot tagged with its room's index, with items resolved through the item
 * factory. Rooms are looked up by their configured index, not by list position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class House
{
    public House(HouseInfo houseInfo)
    {
        Rooms = new List<Room>();
        LoadRoomsFromConfig(houseInfo);
    }

    public List<Room> Rooms { get; set; }
    
    /// <summary>
    /// Linear search that returns the first room whose RoomIndex matches, or null when none does.
    /// With duplicate indices, the later rooms are never returned.
    /// </summary>
    public Room GetRoomByIndex(int index)
    {
        foreach (var room in Rooms)
        {
            if (room.RoomIndex == index)
            {
                return room;
            }
        }
        return null;
    }

    private void LoadRoomsFromConfig(HouseInfo houseInfo)
    {
        // A null config leaves Rooms empty instead of throwing.
        if (houseInfo == null)
        {
            Debug.LogError("Could not load house config. No way to proceed.");
            return;
        }

        // load rooms
        houseInfo.Rooms.ForEach(roomInfo =>
        {
            var room = new Room
            {
                HouseSlots = new List<HouseSlot>(),
                RoomIndex = roomInfo.RoomIndex,
                RoomName = roomInfo.RoomName
            };

            roomInfo.HouseSlots.ForEach(slotInfo =>
            {
                // load slots
                var slot = new HouseSlot
                {
                    SlotType = slotInfo.SlotType,
                    Index = slotInfo.SlotIndex,
                    RoomIndex = room.RoomIndex
                };


                // A null or empty item ID means an empty slot. Otherwise the factory result is
                // cast to ChestItem, which throws if it is some other item type.
                if (!string.IsNullOrEmpty(slotInfo.ItemID))
                {
                    var item = (ChestItem)ItemsFactory.GetItemByID(slotInfo.ItemID);
                    slot.Item = item;
                }
                else
                {
                    slot.Item = null;
                }

                room.HouseSlots.Add(slot);
            });


            Rooms.Add(room);
        });


    }
}
