/*
 * Match-3 results saved by the lab: experience, money, game result and item.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class LabMatch3EndedEventArgs : ItemReceivedEventArgs
	{
		public LabMatch3EndedEventArgs(DateTime timestamp)
			: base(timestamp)
		{
		}

		/// <summary>
		/// One shared instance stamped with DateTime.MinValue; its properties are settable, so any
		/// change is seen by every user.
		/// </summary>
		public static readonly LabMatch3EndedEventArgs Empty = new LabMatch3EndedEventArgs(DateTime.MinValue);

		public int Experience { get; set; }
		public Money Money { get; set; }
		public int GameResults { get; set; }
	}
}
