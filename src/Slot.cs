/*
 * A base slot with an index, a lock flag changed only through Lock and Unlock, and a protected
 * item that derived slots expose under typed names; the slot is empty when it has no item.
 */
using System;

    public class Slot
    {
        public Slot()
        {
        }

        [Watchable]
        public short Index { get; set; }

        [Watchable]
        public bool IsLocked { get; private set; }

        [Watchable]
        public bool IsEmpty
        {
            get { return ItemInSlot == null; }
        }

        protected Item ItemInSlot { get; set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void Unlock()
        {
            IsLocked = false;
        }

        public virtual void ClearSlot()
        {
            ItemInSlot = null;
        }
    }
