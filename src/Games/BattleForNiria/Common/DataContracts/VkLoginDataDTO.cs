/*
 * VK login data: the numeric VK user id and an auth key.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class VkLoginDataDTO
    {
        public long UserId { get; set; }

        public string AuthKey { get; set; }
    }
}
