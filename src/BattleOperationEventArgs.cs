/*
 * Base data for every battle turn event: whose turn it is, both sides' health and per-mana-type
 * amounts. Only the turn flag is set by the constructor; health stays 0 until assigned.
 */
using System;
using System.Collections.Generic;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;

public class BattleOperationEventArgs : EventArgs
{
	public BattleOperationEventArgs(bool isClientTurn)
	{
		IsClientTurn = isClientTurn;
		// The mana dictionaries start empty and can't be replaced, so callers fill them in place.
		ClientMana = new Dictionary<BattleManaTypes, int>();
		EnemyMana = new Dictionary<BattleManaTypes, int>();
	}

	public bool IsClientTurn { get; private set; }
	public int ClientHealth { get; set; }
	public int EnemyHealth { get; set; }
	public IDictionary<BattleManaTypes, int> ClientMana { get; private set; }
	public IDictionary<BattleManaTypes, int> EnemyMana { get; private set; }
}
