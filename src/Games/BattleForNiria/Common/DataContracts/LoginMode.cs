/*
 * Selects which login data type LoginRequestDTO.LoginData holds.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public enum LoginMode
    {
        Application = 0,
        Facebook = 1,
        VK = 2
    }
}
