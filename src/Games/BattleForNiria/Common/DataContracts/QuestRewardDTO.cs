/*
 * What a quest reward is made of: experience, real and virtual money, portal progress as an int,
 * and lists of chest and rig items.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    public class QuestRewardDTO
    {
        public int Experience { get; set; }

        public int RealMoney { get; set; }

        public int VirtualMoney { get; set; }

        public int PortalProgress { get; set; }

        public List<ChestItemDTO> ChestItems { get; set; }

        public List<RigItemDTO> RigItems { get; set; }
    }
}
