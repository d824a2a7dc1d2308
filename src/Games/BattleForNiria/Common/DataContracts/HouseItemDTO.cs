/*
 * A placed house item: its id plus room and slot indexes, each a byte.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class HouseItemDTO
    {
        public string Id { get; set; }

        public byte RoomIndex { get; set; }

        public byte SlotIndex { get; set; }
    }
}
