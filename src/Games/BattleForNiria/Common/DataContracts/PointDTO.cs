/*
 * A grid position whose byte coordinates each range from 0 to 255.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class PointDTO
    {
        public byte X { get; set; }

        public byte Y { get; set; }
    }
}
