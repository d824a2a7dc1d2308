/*
 * The VK login fields plus a username, the data RegistrationRequestDTO carries for VK.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class VkRegistrationDataDTO
    {
        public long UserId { get; set; }

        public string AuthKey { get; set; }

        public string Username { get; set; }
    }
}
