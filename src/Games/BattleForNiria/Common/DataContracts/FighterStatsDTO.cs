/*
 * One fighter's hit points and stone counts by colour; BattleObjectKind.Skull has no counter here.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class FighterStatsDTO
    {
        public int HitPoints { get; set; }

        public int RedStones { get; set; }

        public int GreenStones { get; set; }

        public int BlueStones { get; set; }
    }
}
