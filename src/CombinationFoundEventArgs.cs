/*
 * Event data for a cleared match: the cells removed, a per-type count of those items, and an
 * optional bonus item. Match3 always uses the two-argument form, so Bonus stays null there. The
 * count is all zero when points are off. The parameterless form gives an empty list and an empty
 * counter.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Combination found event arguments.
/// </summary>
public class CombinationFoundEventArgs : EventArgs
{
	public CombinationFoundEventArgs (List<Point> matchList, Match3ObjectsCount objectsCount, Match3Item bonus)
	{
		MatchList = matchList;
		ObjectsCount = objectsCount;
		Bonus = bonus;
	}

	public CombinationFoundEventArgs (List<Point> matchList, Match3ObjectsCount objectsCount)
	{
		MatchList = matchList;
		ObjectsCount = objectsCount;
		Bonus = null;
	}

	public CombinationFoundEventArgs () 
	{
		MatchList = new List<Point> ();
		ObjectsCount = new Match3ObjectsCount ();
		Bonus = null;
	}

	public List<Point> MatchList{ get; private set; }
	public Match3ObjectsCount ObjectsCount{ get; private set; }


	public Match3Item Bonus { get; private set; }
}
