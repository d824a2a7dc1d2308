/*
 * Passes arena lobby users as friends; the property can't be reassigned, but the list itself stays
 * mutable.
 */
using System;
using System.Collections.Generic;

namespace games.BattleForNiria.Client.Networking
{
	public class FriendsReceivedEventArgs : EventArgs
	{
		public FriendsReceivedEventArgs(List<ArenaLobbyUserInfo> friends)
		{
			Friends = friends;
		}

		public List<ArenaLobbyUserInfo> Friends { get; private set; }
	}
}
