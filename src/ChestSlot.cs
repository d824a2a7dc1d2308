    /// <summary>
    /// A slot holding a chest item with its category and a short stack count; ChestItem casts the
    /// stored item.
    /// </summary>
    public class ChestSlot : Slot
    {
        public ChestSlot()
        {
        }

        public ChestCategory ChestCategory { get; set; }

        public ChestItem ChestItem
        {
            get { return (ChestItem) ItemInSlot; }
            set { ItemInSlot = value; }
        }


        public short ItemsCount { get; set; }
    }
