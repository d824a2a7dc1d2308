/*
 * A stack of one item in a chest: its id and count.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class ChestItemDTO
    {
        public string Id { get; set; }

        public int ItemsCount { get; set; }
    }
}
