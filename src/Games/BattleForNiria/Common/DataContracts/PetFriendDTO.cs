/*
 * A reduced pet record: id, nickname, genome and experience, without inventory or money.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class PetFriendDTO : GenericEntityDTO<string>
    {
        public string Nickname { get; set; }

        public string Genome { get; set; }

        public int Experience { get; set; }
    }
}
