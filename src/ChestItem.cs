    /// <summary>
    /// A chest item that adds a category, a house slot type and a preview prefab to the base item.
    /// Clone goes through the copy constructor, which copies these and the base fields.
    /// </summary>
    public class ChestItem : Item
    {
        public ChestItem()
        {
        }

        protected ChestItem(ChestItem other)
            : base(other)
        {
            Category = other.Category;
            SlotType = other.SlotType;
            PreviewPrefab = other.PreviewPrefab;
        }

        public HouseSlotType SlotType { get; set; }

        public string PreviewPrefab { get; set; }

        [Watchable]
        public ChestCategory Category { get; set; }

        public override object Clone()
        {
            return new ChestItem(this);
        }
    }
