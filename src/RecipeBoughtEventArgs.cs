/*
 * Timestamped event data for a bought recipe and the money balance reported with it.
 */
using System;
using games.BattleForNiria.Client.Networking;

public class RecipeBoughtEventArgs : TimestampEventArgs
{
	public RecipeBoughtEventArgs( DateTime timestamp, Recipe recipe, Money balance )
		: base( timestamp )
	{
		this.Recipe = recipe;
		this.Balance = balance;
	}
	
	public Recipe Recipe
	{
		get;
		set;
	}
	
	public Money Balance
	{
		get;
		set;
	}
}
