/*
 * Reports a visit bonus as a sequence length, 0 until set.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class VisitBonusReceivedEventArgs : EventArgs
	{
		public VisitBonusReceivedEventArgs()
		{
		}

		public int VisitSequenceLength { get; set; }
	}
}
