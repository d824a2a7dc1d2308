/*
 * The two match-3 cells to swap, given as X1,Y1 and X2,Y2 byte coordinates.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class BattleObjectsSwapDTO
    {
        public byte X1 { get; set; }

        public byte Y1 { get; set; }

        public byte X2 { get; set; }

        public byte Y2 { get; set; }
    }
}
