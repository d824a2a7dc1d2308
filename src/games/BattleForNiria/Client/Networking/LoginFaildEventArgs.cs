/*
 * Login failure data: the login mode from the success args plus an error message fixed at
 * construction.
 */
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
	public class LoginFaildEventArgs : LoginSuccessEventArgs
	{
		public LoginFaildEventArgs(string errorMessage, LoginMode type)
			: base(type)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; private set; }
	}
}
