/*
 * Nickname and password login data, carried in LoginRequestDTO.LoginData.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class AppLoginDataDTO
    {
        public string Nickname { get; set; }

        public string Password { get; set; }
    }
}
