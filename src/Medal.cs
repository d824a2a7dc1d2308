    /// <summary>
    /// An award with the item fields plus a category and an optional medal required before it.
    /// </summary>
    public class Medal : Item
    {
        public Medal()
        {
        }

        protected Medal(Medal other)
            : base(other)
        {
            MedalType = other.MedalType;
            RequiredMedalId = other.RequiredMedalId;
        }

        public MedalType MedalType { get; set; }

        /// <summary>
        /// Null or empty when no other medal is required.
        /// </summary>
        public string RequiredMedalId { get; set; }

        public override object Clone()
        {
            return new Medal(this);
        }
    }
