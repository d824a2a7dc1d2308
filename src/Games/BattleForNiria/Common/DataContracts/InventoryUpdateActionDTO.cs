using Games.BattleForNiria.Common;

namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// ItemDTO holds a RigItemDTO (Source Rig) or a ChestItemDTO (Source Chest).
    /// </summary>
    public class InventoryUpdateActionDTO
    {
        public InventoryItemSource Source { get; set; }

        public object ItemDTO { get; set; }
    }
}
