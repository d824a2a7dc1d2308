/*
 * The abstract base of all items, holding id, name, description, prefab, cost, effects and
 * restrictions. Each derived item chains its protected copy constructor down to the one here and
 * overrides Clone to call its own, so a clone keeps both the base and the derived fields.
 */
using System;

    /// <summary>
    /// Содержит описание базовой логики любого предмета.
    /// Каждый предмет обязательно имеет: описание, цену, применяемые свойства, требования по применению
    /// </summary>
    public abstract class Item : ICloneable, IEntity<string>
    {
        public Item()
        {
        }

        public Item(string id, string name, string description, string prefab, string prefabYoung, Money cost, StatsImpact effects, Restriction restrictions) 
        {
            Id = id;
            Name = name;
            Description = description;
            Prefab = prefab;
            Cost = cost;
            Effects = effects;
            Restrictions = restrictions;
        }

        /// <summary>
        /// Restrictions, a dictionary, is shared with the original rather than copied, so changing
        /// one changes the other.
        /// </summary>
        protected Item(Item other)
        {
            Name = other.Name;
            Description = other.Description;
            Id = other.Id;
            Prefab = other.Prefab;
            Cost = other.Cost;
            Effects = other.Effects;
            Restrictions = other.Restrictions;
        }

        #region Свойства

        public string Name { get; set; }

        public string Description { get; set; }

        [Watchable]
        public string Id { get; set; }

        public string Prefab { get; set; }

        public Money Cost { get; set; }

        public StatsImpact Effects { get; set; }

        public Restriction Restrictions { get; set; }
        
        #endregion

        #region ICloneable
        public abstract object Clone();

        #endregion
    }
