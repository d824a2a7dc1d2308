/*
 * Turn event data for a pet using an elixir item; the constructor leaves ServerTimestamp unset.
 */
using System;
using games.BattleForNiria.Client.Networking;

public class BattleItemUsedEventArgs : BattleOperationEventArgs
{
	public BattleItemUsedEventArgs(bool isClientTurn, string petId, ElixirItem item):base(isClientTurn)
	{
		PetId = petId;
		Item = item;
	}

	public string PetId { get; set; }
	public ElixirItem Item { get; set; }
	public DateTime ServerTimestamp { get; set; }
}
