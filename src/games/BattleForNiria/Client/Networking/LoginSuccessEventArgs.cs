/*
 * Reports a successful login with its login mode, fixed at construction.
 */
using System;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
	public class LoginSuccessEventArgs : EventArgs
	{
		public LoginSuccessEventArgs(LoginMode loginType)
		{
			this.LoginType = loginType;
		}

		public LoginMode LoginType { get; private set; }
	}
}
