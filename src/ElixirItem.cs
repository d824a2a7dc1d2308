    /// <summary>
    /// A chest item that acts as a battle power with a cooldown. Apply makes the pet stored under
    /// "PlayerPet" in the context use it, and CanApply only checks that this key exists. Validate
    /// always passes, and Clone also copies the cooldown.
    /// </summary>
    public class ElixirItem : ChestItem, IPower
    {
        protected ElixirItem(ElixirItem other)
            : base(other)
        {
            Cooldown = other.Cooldown;
        }

        public ElixirItem()
        {
        }

        public int Cooldown { get; set; }

        public override object Clone()
        {
            return new ElixirItem(this);
        }

        public void Apply(ContextData context)
        {
            AssertUtils.NotNull(context, "context");
            var playerPet = context.Get<PlayerPet>("PlayerPet");
            playerPet.UseItem(this);
        }

        public bool Validate(ContextData context)
        {
            return true;
        }

        public bool CanApply(ContextData context)
        {
            AssertUtils.NotNull(context, "context");
            return context.HasKey("PlayerPet");
        }
    }
