/*
 * An account record: username, password and an optional Facebook id that stays null when not set.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class UserDTO : GenericEntityDTO<string>
    {
        public string Username { get; set; }

        public string Password { get; set; }

        public long? FacebookId { get; set; }
    }
}
