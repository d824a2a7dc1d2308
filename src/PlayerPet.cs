using System;
using System.Collections.Generic;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;
using UnityEngine;

/// <summary>
/// Player's own pet: wraps the base stats so most changes raise StatsUpdated, and refills energy on
/// each timer tick until disposed.
/// </summary>
public class PlayerPet : Pet, IDisposable
{
    #region Fields

    private int experience;
    private int portalProgress;
    private readonly Money balance = new Money();
    
    #endregion
    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerPet"/> class.
    /// </summary>
    /// <param name="name">The unique ID.</param>
    /// <param name="genom">The genom.</param>
    public PlayerPet(string name, Genom genom)
        : base(name, genom)
    {
        // The timer holds this instance through the handler until Dispose unsubscribes it.
        Timer.EnergyUpdateTick += Timer_EnergyUpdateTick;
    }

    /// <summary>
    /// Occurs when [stats updated].
    /// </summary>
    public event EventHandler StatsUpdated;

    /// <summary>
    /// Occurs when [medal earned].
    /// </summary>
    public event EventHandler MedalEarned;

    /// <summary>
    /// Occurs when [medal recipe added].
    /// </summary>
    public event EventHandler RecipeAdded;
    #region Properties

    public override int Level
    {
        get
        {
            return base.Level;
        }

        protected set
        {
            // Only a real level change rebuilds stats, so assigning the same level keeps current
            // energy instead of refilling it.
            if (base.Level != value)
            {
                // Order matters: the level-indexed stats must be set before effects are
                // recalculated, and the energy refill reads the cap that results.
                base.Level = value;
                UpdateLevelDependentStats();
                RecalculateEffects();
                Energy = MaxEnergyWithEffects;               
            }
        } 
    }

    /// <summary>
    /// Gets the current pet energy.
    /// </summary>
    /// <value>The energy.</value>
    public override int Energy
    {
        get
        {
            return base.Energy;
        }

        set
        {
            // Every assignment raises StatsUpdated, including the one-unit refills from the timer.
            base.Energy = value;
            OnStatsUpdated();
        }
    }

    /// <summary>
    /// Gets the current pet experience.
    /// </summary>
    /// <value>The experience.</value>
    public override int Experience
    {
        get
        {
            return base.Experience;
        }

        protected set
        {
            base.Experience = value;
            OnStatsUpdated();
        }
    }

    /// <summary>
    /// Gets the balance.
    /// </summary>
    /// <value>The money.</value>
    public Money Balance
    {
        get
        {
            return balance;
        }
    }
    
    /// <summary>
    /// Gets the current hitpoints.
    /// </summary>
    /// <value>The hitpoints.</value>
    public override int Health
    {
        get
        {
            return base.Health;
        }

        protected set
        {
            base.Health = value;
            OnStatsUpdated();
        }
    }

    /// <summary>
    /// Gets the current attack.
    /// </summary>
    /// <value>The attack.</value>
    public override float Attack
    {
        get
        {
            return base.Attack;
        }

        protected set
        {
            base.Attack = value;
            OnStatsUpdated();
        }
    }

    /// <summary>
    /// Gets the current defence.
    /// </summary>
    /// <value>The defence.</value>
    public override float Defence
    {
        get
        {
            return base.Defence;
        }

        protected set
        {
            base.Defence = value;
            OnStatsUpdated();
        }
    }

    /// <summary>
    /// Gets or sets the recipies.
    /// </summary>
    /// <value>
    /// The recipies.
    /// </value>
    public List<Recipe> Recipies { get; set; }

    /// <summary>
    /// Gets or sets the medal.
    /// </summary>
    /// <value>The medal.</value>
    public List<Medal> Medals { get; set; }
    
    /// <summary>
    /// Gets or sets the portal progress in percents.
    /// </summary>
    /// <value>The portal progress in percents.</value>
    public int PortalProgress
    {
        get
        {
            return portalProgress; 
        }

        set
        {
            // Values outside 0..100 are clamped, e.g. 130 is stored as 100 and -5 as 0.
            portalProgress = Mathf.Clamp(value, 0, 100);
        }
    }

    /// <summary>
    /// Gets or sets the quests.
    /// </summary>
    /// <value>
    /// The quests.
    /// </value>
    public List<Quest> Quests { get; set; }

    /// <summary>
    /// Gets or sets the house.
    /// </summary>
    /// <value>
    /// The house.
    /// </value>
    public House House { get; set; }
    #endregion
    #region Methods

   /// <summary>
    /// Adds the medal to player if it not already exists.
    /// </summary>
    /// <param name="medal">The medal.</param>
    public void AddMedal(Medal medal)
    {
        AssertUtils.NotNull(medal, "Medal");
        // Medals are unique by Id; a duplicate is ignored with no phrase and no event.
        if (!HasMedal(medal.Id))
        {
            Medals.Add(medal);
            PetPhrasesController.EnqeuePhrase(PhraseType.GainedMedal);
            OnMedalEarned(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Adds the money.
    /// </summary>
    /// <param name="money">The money.</param>
    public void AddMoney(Money money)
    {
        AssertUtils.NotNull(money, "money");
        Balance.Add(money);
        OnStatsUpdated();
    }

    /// <summary>
    /// Adds the recipe to known recipes list and fires events if it is a new recipe.
    /// </summary>
    /// <param name="recipe">The recipe.</param>
    public void AddRecipe(Recipe recipe)
    {
        AssertUtils.NotNull(recipe, "recipe");
        // A recipe already known (same result and same source ids) is ignored silently.
        if (!HasRecipe(recipe))
        {
            Recipies.Add(recipe);
            PetPhrasesController.EnqeuePhrase(PhraseType.LearnedRecipe);
            OnRecipeAdded(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Charges the maximum energy.
    /// </summary>
    public void ChargeMaxEnergy()
    {
        Energy = MaxEnergyWithEffects;
    }

    /// <summary>
    /// Sets the stats with effects to the base stats plus the effects of the rigged items and the
    /// owned medals.
    /// </summary>
    public void RecalculateEffects()
    {
        var impacts = new List<StatsImpact>();
        if (Rigging != null)
        {
            foreach (RigItem item in Rigging.AssignedItems)
            {
                impacts.Add(item.Effects);
            }
        }

        if (Medals != null)
        {
            foreach (Medal medal in Medals)
            {
                if (medal != null)
                {
                    impacts.Add(medal.Effects);
                }
            }
        }

        float attack = Attack;
        float defence = Defence;
        float health = Health;
        int maxEnergy = MaxEnergy;
        foreach (StatsImpact impact in impacts)
        {
            if (impact != null)
            {
                attack += impact["Attack"];
                defence += impact["Defence"];
                health += impact["Health"];
                maxEnergy += impact["MaxEnergy"];
            }
        }

        AttackWithEffects = attack;
        DefenceWithEffects = defence;
        HealthWithEffects = health;
        MaxEnergyWithEffects = maxEnergy;
        OnStatsUpdated();
    }

    /// <summary>
    /// Subtracts the money.
    /// </summary>
    /// <param name="money">The money.</param>
    public void SubtractMoney(Money money)
    {
        AssertUtils.NotNull(money, "money");
        Balance.Subtract(money);
        OnStatsUpdated();
    }

    /// <summary>
    /// Sets the new value of balance.
    /// </summary>
    /// <param name="newBalance">The new balance.</param>
    public void SetBalance(Money newBalance)
    {
        Balance.SetNewValue(newBalance);
        OnStatsUpdated();
    }

    /// <summary>
    /// Unmounts the item by using specific room and slot indexes.
    /// </summary>
    /// <param name="roomIndex">The room index.</param>
    /// <param name="slotIndex">The slot index.</param>
    public void UnmountItem(int roomIndex, int slotIndex)
    {
        // A null slot is skipped, but the room lookup result is used without a check.
        Room room = House.GetRoomByIndex(roomIndex);
        HouseSlot slot = room.GetSlotByIndex(slotIndex);
        if (slot != null)
        {
            // The item goes back to the chest before the slot is cleared, since the slot holds the
            // only reference here.
            Chest.AddItem(slot.Item, 1);
            slot.Item = null;
            RoomView.Instance.UnmountItem(slotIndex);         
        }
    }

    /// <summary>
    /// Mounts the item by using specific room and slot indexes.
    /// </summary>
    /// <param name="roomIndex">The room index.</param>
    /// <param name="slotIndex">The slot index.</param>
    /// <param name="item">The item.</param>
    public void MountItem(int roomIndex, int slotIndex, ChestItem item)
    {
        Room room = House.GetRoomByIndex(roomIndex);
        HouseSlot slot = room.GetSlotByIndex(slotIndex);
        if (slot != null)
        {
            // The slot and view are updated before the item leaves the chest.
            slot.Item = item;
            RoomView.Instance.MountItem(slot);
            PetPhrasesController.EnqeuePhrase(PhraseType.Mounted);
            Chest.RemoveItem(item);
           
        }
    }

    /// <summary>
    /// Uses the collected item and change stats
    /// </summary>
    /// <param name="item">The item.</param>
    public void UseItem(Item item)
    {
        // A recipe item teaches its recipe; a chest item is also taken out of the chest; every
        // item then adds its Energy effect.
        if (item is RecipeItem)
        {
            var recipeItem = (RecipeItem)item;
            AddRecipe(recipeItem.Recipe);
        }

        if (item is ChestItem)
        {
            Chest.RemoveItem((ChestItem)item);
        }

        //Add energy
        Energy += item.Effects["Energy"];
    }

    /// <summary>
    /// Determines whether known recipe list contains the specified recipe.
    /// </summary>
    /// <param name="recipe">The recipe.</param>
    /// <returns>
    ///   <c>true</c> if the specified recipe contains recipe; otherwise, <c>false</c>.
    /// </returns>
    public bool HasRecipe(Recipe recipe)
    {
        // Recipes match on result id plus the same set of source ids regardless of order; both
        // lists are sorted in place as a side effect.
        foreach (Recipe r in Recipies)
        {
            if (r.ResultItemId == recipe.ResultItemId && r.SourceItemIds.Count == recipe.SourceItemIds.Count)
            {
                r.SourceItemIds.Sort();
                recipe.SourceItemIds.Sort();
                bool same = true;
                for (int i = 0; i < r.SourceItemIds.Count; i++)
                {
                    if (r.SourceItemIds[i] != recipe.SourceItemIds[i])
                    {
                        // A recipe with other sources does not decide the answer; later entries
                        // are checked too.
                        same = false;
                        break;
                    }
                }

                if (same)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Determines whether medal list contains medal with the specified id.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns>
    ///   <c>true</c> if [has medal] [the specified id]; otherwise, <c>false</c>.
    /// </returns>
    public bool HasMedal(string id)
    {
        // A null medal list counts as no medals.
        if (Medals != null)
        {
            foreach (Medal m in Medals)
            {
                if (m.Id == id)
                {
                    return true;
                }
            }
        }

        return false;
    }
    #endregion
    /// <summary>
    /// Disposes this instance.
    /// </summary>
    public void Dispose()
    {
        Timer.EnergyUpdateTick -= Timer_EnergyUpdateTick;
    }

    /// <summary>
    /// Gets the percentage of experience.
    /// </summary>
    /// <returns></returns>
    public float GetExpPercentage()
    {
        // Fraction in 0..1 rather than percent, e.g. 30 of 120 experience gives 0.25.
        return (float)Experience / (float)MaxLevelExperience;    
    }

    #region Handlers

    /// <summary>
    /// Handles the EnergyUpdateTick event of the Timer control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void Timer_EnergyUpdateTick(object sender, EventArgs e)
    {
        UpdateEnergy();
    }
    #endregion
    /// <summary>
    /// Updates the pet energy by 1 unit..
    /// </summary>
    private void UpdateEnergy()
    {
        // No regeneration during a battle or the lab mini-game, where energy is spent on powers.
        if (Game.CurrentLocation != null)
        {
            if (Game.CurrentLocation.Name == LocationNames.Battle || Game.CurrentLocation.Name == LocationNames.LabMiniGame)
            {
                return;
            }
        }

        // One unit per tick, never beyond the cap that includes effects.
        if (Energy < MaxEnergyWithEffects)
        {
            Energy++;
        }
    }

    /// <summary>
    /// Raises the <see cref="E:StatsUpdated" /> event.
    /// </summary>
    private void OnStatsUpdated()
    {

        if (StatsUpdated != null)
        {
            StatsUpdated(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:MedalEarned" /> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void OnMedalEarned(EventArgs e)
    {
        if (MedalEarned != null)
        {
            MedalEarned(this, e);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:RecipeAdded" /> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void OnRecipeAdded(EventArgs e)
    {
        if (RecipeAdded != null)
        {
            RecipeAdded(this, e);
        }
    }

    /// <summary>
    /// Updates the level dependent stats.
    /// </summary>
    private void UpdateLevelDependentStats()
    {
        // The config tables are zero-based while levels start at 1, so level 1 reads index 0.
        Health = Game.Configuration.LevelDependentStatsConfig.HealthFlow[Level - 1];
        Attack = Game.Configuration.LevelDependentStatsConfig.AttackFlow[Level - 1];
        Defence = Game.Configuration.LevelDependentStatsConfig.DefenceFlow[Level - 1];
        MaxEnergy = Game.Configuration.LevelDependentStatsConfig.MaxEnergyFlow[Level - 1];
        MaxExperience = Game.Configuration.LevelDependentStatsConfig.MaxExperienceFlow[Level - 1];
    }

    /// <summary>
    /// Gets the quest by id.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <returns></returns>
    public Quest GetQuest(string id)
    {
        // Linear search by id; null when no quest matches.
        foreach (Quest q in Quests)
        {
            if (q.Id == id)
            {
                return q;
            }
        }

        return null;
    }
}
