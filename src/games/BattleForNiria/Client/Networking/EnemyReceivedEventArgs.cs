/*
 * Passes arena lobby users as enemies; the list is stored as given and can't be reassigned.
 */
using System;
using System.Collections.Generic;

namespace games.BattleForNiria.Client.Networking
{
	public class EnemyReceivedEventArgs : EventArgs
	{
		public EnemyReceivedEventArgs(List<ArenaLobbyUserInfo> enemys)
		{
			Enemys = enemys;
		}

		public List<ArenaLobbyUserInfo> Enemys { get; private set; }
	}
}
