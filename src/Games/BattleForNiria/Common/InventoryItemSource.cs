/*
 * Where an inventory item sits: the rig (0) or the chest (1).
 */
namespace Games.BattleForNiria.Common
{
    public enum InventoryItemSource
    {
        Rig = 0,
        Chest = 1
    }
}
