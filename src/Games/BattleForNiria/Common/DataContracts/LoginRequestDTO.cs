namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// LoginData holds an AppLoginDataDTO, FbLoginDataDTO or VkLoginDataDTO.
    /// </summary>
    public class LoginRequestDTO
    {
        public LoginMode LoginMode { get; set; }

        public object LoginData { get; set; }
    }
}
