/*
 * Signals a finished pet upload, carrying only the server timestamp.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class PetUploadedEventArgs : TimestampEventArgs
	{
		public PetUploadedEventArgs(DateTime timestamp)
			: base(timestamp)
		{
		}
	}
}
