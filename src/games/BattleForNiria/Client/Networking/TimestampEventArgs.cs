/*
 * Base for events carrying a server timestamp, which only the constructor sets.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class TimestampEventArgs : EventArgs
	{
		public TimestampEventArgs(DateTime timestamp)
		{
			ServerTimestamp = timestamp;
		}

		public DateTime ServerTimestamp { get; private set; }
	}
}
