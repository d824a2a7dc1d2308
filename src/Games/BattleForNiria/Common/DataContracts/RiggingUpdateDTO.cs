/*
 * Bag and rig item lists sent together, each item with its slot index.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class RiggingUpdateDTO
    {
        public List<RigItemDTO> BagItems { get; set; }

        public List<RigItemDTO> RigItems { get; set; }
    }
}
