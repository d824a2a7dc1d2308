/*
 * An item id paired with the byte index of its slot.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class RigItemDTO
    {
        public string Id { get; set; }

        public byte SlotIndex { get; set; }
    }
}
