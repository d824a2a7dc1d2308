/*
 * The battle stats, plus the skill used with its level, and context data.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class UseBattleSkillDTO : BattleStatsDTO
    {
        public SkillDTO Skill { get; set; }

        public ContextDataDTO ContextData { get; set; }
    }
}
