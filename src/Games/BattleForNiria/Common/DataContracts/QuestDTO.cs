/*
 * One quest's state: its id, whether it is completed, and its per-action progress entries.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class QuestDTO
    {
        public string Id { get; set; }

        public bool IsCompleted { get; set; }

        public List<ActionProgressDTO> Progress { get; set; }
    }
}
