/*
 * Carries a pet's state: owner id, nickname, genome, experience, portal progress, real and virtual
 * money, and its chest, bag, rigging, house, skills, recipes, medals and quests.
 */
using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Null collections are read as empty.
    /// </summary>
    public class PetDTO : GenericEntityDTO<string>
    {
        public string UserId { get; set; }

        public string Nickname { get; set; }

        public string Genome { get; set; }

        public int Experience { get; set; }

        /// <summary>
        /// A byte, so portal progress holds 0 to 255, while QuestRewardDTO gives it as an int.
        /// </summary>
        public byte PortalProgress { get; set; }

        public int RealMoney { get; set; }

        public int VirtualMoney { get; set; }

        public List<ChestItemDTO> Chest { get; set; }

        public List<RigItemDTO> Bag { get; set; }

        public List<RigItemDTO> Rigging { get; set; }

        public List<HouseItemDTO> House { get; set; }

        public List<SkillDTO> Skills { get; set; }

        public List<CraftingRecipeDTO> Recipes { get; set; }

        public List<string> Medals { get; set; }

        public List<QuestDTO> Quests { get; set; }
    }
}
