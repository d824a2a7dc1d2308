/*
 * Battle-win rewards for a pet: experience, money and an item, set after construction beside the
 * timestamp.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class PlayerWinBattleEventArgs : ItemReceivedEventArgs
	{
		public PlayerWinBattleEventArgs(string petId, DateTime timestamp)
			: base(timestamp)
		{
			PetId = petId;
		}

		public string PetId { get; set; }
		public int Experience { get; set; }
		public Money Money { get; set; }
	}
}
