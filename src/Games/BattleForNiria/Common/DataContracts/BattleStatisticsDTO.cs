/*
 * Top fighter lists for the day and overall; each entry is a pet with its ELO and position.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class BattleStatisticsDTO
    {
        public List<FighterRatingDTO> DayTopFighters { get; set; }

        public List<FighterRatingDTO> TopFighters { get; set; }
    }
}
