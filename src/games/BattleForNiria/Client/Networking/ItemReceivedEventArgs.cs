/*
 * Base for timestamped events that deliver an item, which stays null until set.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class ItemReceivedEventArgs : TimestampEventArgs
	{
		public ItemReceivedEventArgs(DateTime timestamp)
			: base(timestamp)
		{
		}

		public Item Item { get; set; }
	}
}
