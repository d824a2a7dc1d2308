/*
 * How an account registers: in the application itself, or through Facebook or VK.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public enum RegistrationMode
    {
        Application = 0,
        Facebook = 1,
        VK = 2
    }
}
