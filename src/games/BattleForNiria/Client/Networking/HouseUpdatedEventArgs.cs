/*
 * Reports a house change as a received item plus room and slot indexes, which stay 0 until set.
 */
using System;
using games.BattleForNiria.Client.Networking;

namespace games.BattleForNiria.Client.Networking
{
	public class HouseUpdatedEventArgs : ItemReceivedEventArgs
	{
		public HouseUpdatedEventArgs(DateTime timestamp)
			: base(timestamp)
		{
		}

		public int RoomIndex { get; set; }
		public int SlotIndex { get; set; }
	}
}
