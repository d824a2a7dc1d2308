/*
 * Event data for a match that holds a bonus: the matched cells and a copy of the bonus item. The
 * empty form has an empty list and no bonus.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Bonus found event arguments.
/// </summary>
public class BonusFoundEventArgs : EventArgs
{
	public BonusFoundEventArgs (List<Point> matchList, Match3Item bonus)
	{
		MatchList = matchList;
		Bonus = bonus;
	}

	public BonusFoundEventArgs () 
	{
		MatchList = new List<Point> ();
		Bonus = null;
	}

	public List<Point> MatchList{ get; private set; }
	public Match3Item Bonus { get; private set; }
}
