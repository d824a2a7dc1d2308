/*
 * Both fighters' stats; BattleStateDTO and CollectBattleObjectsDTO extend this type.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class BattleStatsDTO
    {
        public FighterStatsDTO ClientStats { get; set; }

        public FighterStatsDTO EnemyStats { get; set; }
    }
}
