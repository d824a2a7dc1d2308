/*
 * Reports a friend count as an integer fixed at construction.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class FriendsCountReceivedEventArgs : EventArgs
	{
		public FriendsCountReceivedEventArgs(int count)
		{
			Count = count;
		}

		public int Count { get; private set; }
	}
}
