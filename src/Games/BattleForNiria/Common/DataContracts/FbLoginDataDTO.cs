/*
 * Facebook access token, sent as LoginRequestDTO.LoginData to log in.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class FbLoginDataDTO
    {
        public string AccessToken { get; set; }
    }
}
