/*
 * Registration failure: the registration type from the success args plus a fixed error message.
 */
namespace games.BattleForNiria.Client.Networking
{
	public class RegistrationFailEventArgs : RegistrationSuccessEventArgs
	{
		public RegistrationFailEventArgs(string errorMessage, RegistrationType type)
			: base(type)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage { get; private set; }
	}
}
