/*
 * Reports a successful registration with its type, fixed at construction.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class RegistrationSuccessEventArgs : EventArgs
	{
		public RegistrationSuccessEventArgs(RegistrationType registrationType)
		{
			this.RegistrationType = registrationType;
		}

		public RegistrationType RegistrationType { get; private set; }
	}
}
