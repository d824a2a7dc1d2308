/*
 * Crafting result: a server timestamp, an optional recipe and the inherited item; the one-argument
 * constructor leaves Recipe null.
 */
using System;
using games.BattleForNiria.Client.Networking;

public class CraftItemReceivedEventArgs : ItemReceivedEventArgs
{
	public Recipe Recipe { get; set; }
	public CraftItemReceivedEventArgs(DateTime timestamp, Recipe recipe)
		: base(timestamp)
	{
		Recipe = recipe;
	}

	public CraftItemReceivedEventArgs(DateTime timestamp)
		: base(timestamp)
	{
	}
}
