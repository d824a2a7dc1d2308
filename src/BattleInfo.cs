/*
 * Holds a battle snapshot: mana per type for each side, both health values, the enemy pet and the
 * match-3 items as a jagged array.
 */
using System.Collections.Generic;

public class BattleInfo
{
    public Dictionary<BattleManaTypes, int> ClientMana { get; set; }
    public Dictionary<BattleManaTypes, int> EnemyMana { get; set; }
    public int ClientHealth { get; set; }
    public int EnemyHealth { get; set; }
    public EnemyPet EnemyPet { get; set; }
    public Match3Item[][] ItemsMartix { get; set; }
}
