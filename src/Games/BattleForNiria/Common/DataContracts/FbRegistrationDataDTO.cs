/*
 * Carries only the Facebook access token, used for registration.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class FbRegistrationDataDTO
    {
        public string AccessToken { get; set; }
    }
}
