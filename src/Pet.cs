using System;

/// <summary>
/// Base pet state: stats, items and experience, with level and age derived from total experience.
/// </summary>
public class Pet
{

    #region Fields
    private int energy;
    private float mana;
    private float armorPenetration;
    private float armorPenetrationWithEffects;
    private int totalExperience;

    private PetView petView;
    #endregion

    #region Properties
    
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
	[Watchable]
	public string Id { get; set; }

    [Watchable]
    public virtual Age Age
    {
        get
        {
            // Ten levels per age: levels 1-10 give age 0 and 11-20 give age 1; level 0 gives -1/10
            // = 0.
            return (Age)((Level - 1) / 10);
        }
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    [Watchable]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the pet view.
    /// </summary>
    /// <value>The pet view.</value>
    [Watchable]
    public PetView PetView
    {
        get
        {
            return (petView);
        }
        set
        {
            // Links back to the pet, so a null value throws here.
            value.Pet = this;
            petView = value;
        }
    }

    /// <summary>
    /// Gets or sets the genom.
    /// </summary>
    /// <value>The genom.</value>
    [Watchable]
	public Genom Genom { get; set; }

    /// <summary>
    /// Gets the chest.
    /// </summary>
    /// <value>The chest.</value>
    [Watchable]
	public Chest Chest { get; set; }

    /// <summary>
    /// Gets the rigging.
    /// </summary>
    /// <value>The rigging.</value>
    [Watchable]
	public Rigging Rigging { get; set; }

    /// <summary>
    /// Gets the bag.
    /// </summary>
    /// <value>The bag.</value>
    [Watchable]
	public Bag Bag { get; set; }

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    /// <value>The level.</value>
    [Watchable]
    public virtual int Level { get; protected set; }

    /// <summary>
    /// Gets or sets the energy.
    /// </summary>
    /// <value>The energy.</value>
    [Watchable]
    public virtual int Energy
    {
        get
        {
            return (energy);
        }
        set
        {
            // Clamped to [0, MaxEnergyWithEffects], so that value must be set before energy is.
            energy = UnityEngine.Mathf.Clamp(value, 0, MaxEnergyWithEffects);
        }
    }

	/// <summary>
	/// Gets or sets the experience.
	/// </summary>
	/// <value>The experience.</value>
	public virtual int Experience { get; protected set; }

    /// <summary>
    /// Gets or sets the max level experience.
    /// </summary>
    /// <value>The max level experience.</value>
	public int MaxLevelExperience { get; protected set; }

    /// <summary>
    /// Gets or sets the total experience.
    /// </summary>
    /// <value>The total experience.</value>
    public virtual int TotalExperience
    {
        get
        {
            return (totalExperience);
        }

        set
        {
            totalExperience = value;
            // Recomputes Level, Experience and MaxLevelExperience, and may raise LevelUp.
            UpdateExperience(value);
        }
    }

    /// <summary>
    /// Gets or sets the health.
    /// </summary>
    /// <value>The health.</value>
    [Watchable]
    public virtual int Health { get; protected set; }

    /// <summary>
    /// Gets or sets the health with effects.
    /// </summary>
    /// <value>The health with effects.</value>
    [Watchable]
    public virtual float HealthWithEffects { get; set; }

    /// <summary>
    /// Gets or sets the attack.
    /// </summary>
    /// <value>The attack.</value>
    [Watchable]
    public virtual float Attack { get; protected set; }

    /// <summary>
    /// Gets or sets the attack with effects.
    /// </summary>
    /// <value>The attack with effects.</value>
    [Watchable]
    public float AttackWithEffects { get; set; }

    /// <summary>
    /// Gets or sets the defence.
    /// </summary>
    /// <value>The defence.</value>
    [Watchable]
    public virtual float Defence { get; protected set; }

    /// <summary>
    /// Gets the defence with effects.
    /// </summary>
    /// <value>The defence with effects.</value>
    [Watchable]
    public float DefenceWithEffects { get; protected set; }

    /// <summary>
    /// Gets or sets the max energy.
    /// </summary>
    /// <value>The max energy.</value>
    [Watchable]
    public int MaxEnergy { get; protected set; }

    /// <summary>
    /// Gets or sets the max energy with effects.
    /// </summary>
    /// <value>The max energy with effects.</value>
    [Watchable]
    public int MaxEnergyWithEffects { get; protected set; }

    /// <summary>
    /// Gets or sets the max experience.
    /// </summary>
    /// <value>The max experience.</value>
    [Watchable]
    public float MaxExperience { get; protected set; }

    /// <summary>
    /// Gets or sets the learned skills.
    /// </summary>
    /// <value>The learned skills.</value>
    [Watchable]
    public LearnedSkills LearnedSkills { get; set; }

    /// <summary>
    /// Gets the gender.
    /// </summary>
    /// <value>The gender.</value>
    public Gender Gender
    {
        get
        {
            return (Gender)(this.Genom.Gender);
        }
    }
    #endregion

    #region Events
    /// <summary>
    /// Static, so subscribers hear level-ups from every pet, including preview pets.
    /// </summary>
    public static event EventHandler<LevelUpEventArgs> LevelUp;
    #endregion

    #region Constructors
    public Pet(string name, Genom genom)
    {
        InitPet(name, genom);
    }
    #endregion

    #region Methods
    public float GetExperiencePercentage()
    {
        // Total experience, not experience within the level; it is a float division, so a
        // MaxExperience of 0 yields infinity or NaN rather than throwing.
        return TotalExperience / MaxExperience;
    }

    public float GetEnergyPercentage()
    {
        // A MaxEnergyWithEffects of 0 yields NaN or infinity.
        return (float)Energy / (float)MaxEnergyWithEffects;
    }

    public Slot AddItem(Item item)
    {
        AssertUtils.NotNull(item, "item");

		if (item is ChestItem)
		{
			ChestItem chestItem = (ChestItem)item;

			return this.Chest.AddItem(chestItem, 1);
		}
		if (item is RigItem)
		{
			RigItem rigItem = (RigItem)item;

            // Rig items go into the bag rather than being worn.
            return this.Bag.AddRig(rigItem);
		}

		UnityEngine.Debug.LogWarning("Item " + item.Name + " was not added: could not detect type");

		return (null);
    }

    public bool ValidateItem(Item item)
    {
        return (item.Restrictions.Validate(this));
    }

    /// <summary>
    /// MaxExperienceFlow holds the experience at which each level starts, in rising order; the
    /// level is the highest one whose threshold totalExp reaches. For [0,100,250], 120 gives level
    /// 2.
    /// </summary>
    public static int GetLevelByExperience(int totalExp)
    {
        int[] maxExp = Game.Configuration.LevelDependentStatsConfig.MaxExperienceFlow;
        int level = maxExp.Length;

        // If totalExp is below the first threshold, level reaches 0 and this read goes out of
        // range.
        while (totalExp < maxExp[level - 1])
        {
            level--;
        }

        return level;
    }

    protected virtual void OnLevelUp(LevelUpEventArgs args)
    {
        if (LevelUp != null)
        {
            LevelUp(this, args);
        }
    }

    private void InitPet(string name, Genom genom)
    {
        Name = name;
        Genom = genom;
    }

    private void UpdateExperience(int totalExp)
    {
        int[] maxExp = Game.Configuration.LevelDependentStatsConfig.MaxExperienceFlow;
        int level = GetLevelByExperience(totalExp);

        // Level 0 means the pet has had no experience set yet, so the first assignment never
        // raises LevelUp.
        if (Level != 0 && Level != level)
        {
            OnLevelUp(new LevelUpEventArgs(level));
        }

        Level = level;

        // Experience within the current level: 120 with thresholds [0,100,250] gives 20, and
        // MaxLevelExperience becomes 150.
        Experience = totalExp - maxExp[level - 1];

        // At the top level there is no next threshold to reach, so the span is set to 0.
        if (Level == maxExp.Length)
        {
            MaxLevelExperience = 0;
        }
        if (Level < maxExp.Length)
        {
            MaxLevelExperience = maxExp[Level] - maxExp[Level - 1];
        }
    }
    #endregion
}
