/*
 * The battle stats inherited from BattleStatsDTO, plus the id of the item used.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class UseBattleItemDTO : BattleStatsDTO
    {
        public string ItemId { get; set; }
    }
}
