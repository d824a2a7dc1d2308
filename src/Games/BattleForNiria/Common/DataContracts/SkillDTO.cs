/*
 * A skill named by id, with a byte level from 0 to 255.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class SkillDTO
    {
        public string Id { get; set; }

        public byte Level { get; set; }
    }
}
