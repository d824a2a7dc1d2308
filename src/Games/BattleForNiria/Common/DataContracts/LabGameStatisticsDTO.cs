/*
 * Lab game top lists for the day and for the month, ranked by points.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class LabGameStatisticsDTO
    {
        public List<LabGameRatingDTO> DayTopPlayers { get; set; }

        public List<LabGameRatingDTO> MonthTopPlayers { get; set; }
    }
}
