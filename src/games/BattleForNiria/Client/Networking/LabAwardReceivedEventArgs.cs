/*
 * Reports a lab award item with points, award date and a daily flag, all set after construction.
 */
using System;
using games.BattleForNiria.Client.Networking;

namespace games.BattleForNiria.Client.Networking
{
	public class LabAwardReceivedEventArgs : ItemReceivedEventArgs
	{
		public LabAwardReceivedEventArgs(DateTime timestamp)
			: base(timestamp)
		{
		}

		public int Points { get; set; }
		public DateTime AwardDate { get; set; }
		public bool IsDailyAward { get; set; }
	}
}
