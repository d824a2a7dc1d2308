namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// RegistrationData holds an FbRegistrationDataDTO or VkRegistrationDataDTO, or null for Application.
    /// </summary>
    public class RegistrationRequestDTO
    {
        public RegistrationMode RegistrationMode { get; set; }

        public object RegistrationData { get; set; }
    }
}
