using System;
using System.Collections.Generic;
using games.BattleForNiria.Client.Networking;

/// <summary>
/// Invokes when pet was earned or upgraded by a collection of medals.
/// </summary>
public class MedalEarnedEventArgs : TimestampEventArgs
{
	/// <summary>
	/// Medals and the balance after the pet earned or upgraded with them.
	/// </summary>
	public MedalEarnedEventArgs(List<Medal> medals, Money balance, DateTime timestamp)
		: base(timestamp)
	{
		Medals = medals;
		Balance = balance;
	}

	public Money Balance { get; private set; }
	public List<Medal> Medals { get; private set; }
}
