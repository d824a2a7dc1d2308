/*
 * Adds the grid swap to both fighters' stats from BattleStatsDTO.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class CollectBattleObjectsDTO : BattleStatsDTO
    {
        public BattleObjectsSwapDTO BattleObjectsSwap { get; set; }
    }
}
