/*
 * Carries a server timestamp but, unlike TimestampEventArgs subclasses, derives directly from
 * EventArgs.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class ReadyToSyncEventArgs : EventArgs
	{
		public ReadyToSyncEventArgs(DateTime timestamp)
		{
			ServerTimestamp = timestamp;
		}

		public DateTime ServerTimestamp { get; private set; }
	}
}
