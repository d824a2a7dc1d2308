/*
 * Models a pet's worn items. RigItem knows the slot it sits in, RigSlot is a bag slot tied to one
 * rig type, and Rigging holds one rig slot per configured entry. An item is placed by rig type
 * into the first matching slot, linking item and slot both ways. The lists of worn items and
 * id-index pairs are built fresh on each read.
 */
using System;
using System.Collections.Generic;

    public class RigItem : Item
    {
        public RigItem()
        {
        }

        protected RigItem(RigItem other)
            : base(other)
        {
            RigType = other.RigType;
            // Clone shares the Slot reference, so a copy of a worn item points at the same slot as
            // the original.
            Slot = other.Slot;
            Prefabs = other.Prefabs;
        }

        [Watchable]
        public RigType RigType { get; set; }

        [Watchable]
        public Slot Slot { get; set; }

        public List<RigPrefab> Prefabs { get; set; }

        public string TargetSlotName { get; set; }

        public RigPrefab GetPrefab(int bodyId)
        {
            // bodyId is used directly as a list index, so it must lie within Prefabs.
            return Prefabs[bodyId];
        }

        public override object Clone()
        {
            return new RigItem(this);
        }
    }


    public class RigPrefab
    {
        public RigPrefab()
        {
        }

        public string Prefab { get; set; }
        public string PrefabYoung { get; set; }
    }

    public class RigSlot : BagSlot
    {
        public RigSlot()
        {
        }

        public RigType RigType { get; set; }
    }

    public class Rigging
    {
        private List<RigSlot> rigSlots;

        public Rigging(RigSlotsConfig cfg)
        {
            rigSlots = new List<RigSlot>();
            // Config entries are looked up by the loop index as a string, so the keys must run
            // "0", "1" and on up to Count - 1. Slot i gets Index i and starts empty.
            for (short i = 0; i < cfg.slots.Count; i++)
            {
                var slot = new RigSlot()
                    {
                        RigItem = null,
                        RigType = cfg.slots[i.ToString()],
                        Index = i
                    };
                rigSlots.Add(slot);
            }
        }

        public List<RigItem> AssignedItems
        {
            get
            {
                var items = new List<RigItem>();
                foreach (var rigSlot in rigSlots)
                {
                    if (rigSlot.RigItem != null)
                    {
                        items.Add(rigSlot.RigItem);
                    }
                }

                return items;
            }
        }

        public List<RigSlot> RigSlots
        {
            get { return rigSlots; }
        }

        public List<ItemInSlot> ItemsInSlots
        {
            get
            {
                var itemsInSlots = new List<ItemInSlot>();
                for (var i = 0; i < rigSlots.Count; i++)
                {
                    if (rigSlots[i].RigItem != null)
                    {
                        var item = new ItemInSlot();
                        item.Index = rigSlots[i].Index;
                        item.ID = rigSlots[i].RigItem.Id;
                        itemsInSlots.Add(item);
                    }
                }
                return itemsInSlots;
            }
        }

        public void AddRig(RigItem rig)
        {
            AssertUtils.NotNull(rig, "rig");

            // The item replaces whatever the first slot of its type holds; when no such slot
            // exists, nothing changes.
            var slot = GetSlotOfType(rig.RigType);
            if (slot != null)
            {
                slot.RigItem = rig;
                rig.Slot = slot;
            }
        }

        public RigItem GetItemOfType(RigType rigType)
        {
            RigItem item = null;
            foreach (var rigSlot in rigSlots)
            {
                // The loop does not stop at a match, so when several slots share a type, the last
                // worn item of that type is returned.
                if (rigSlot.RigItem != null && rigSlot.RigItem.RigType == rigType)
                {
                    item = rigSlot.RigItem;
                }
            }
            return item;
        }

        public RigSlot GetSlotOfType(RigType rigType)
        {
            foreach (var rigSlot in rigSlots)
            {
                if (rigSlot.RigType == rigType)
                {
                    return rigSlot;
                }
            }

            return null;
        }
    }
