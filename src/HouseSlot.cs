/*
 * Describes one house room slot by slot type, room index and index, holding at most one chest
 * item. IsTaken is true while an item is set; PlaceItem replaces the item and Unmount clears it.
 */
using System;


    public class HouseSlot
    {
        public HouseSlot()
        {
        }

        public bool IsTaken
        {
            get { return Item != null; }
        }

        public HouseSlotType SlotType { get; set; }
        public int RoomIndex { get; set; }
        public int Index { get; set; }
        public ChestItem Item { get; set; }

        public void PlaceItem(ChestItem item)
        {
            Item = item;
        }

        public void Unmount()
        {
            Item = null;
        }

        public ChestItem GetItem()
        {
            return Item;
        }
    }
