/*
 * Delivers a downloaded player pet with the server timestamp, both fixed at construction.
 */
using System;

namespace games.BattleForNiria.Client.Networking
{
	public class PetDownloadedEventArgs : TimestampEventArgs
	{
		public PetDownloadedEventArgs(PlayerPet pet, DateTime timestamp)
			: base(timestamp)
		{
			this.Pet = pet;
		}

		public PlayerPet Pet { get; private set; }
	}
}
