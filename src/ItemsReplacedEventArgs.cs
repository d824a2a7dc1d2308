/*
 * Event data naming a new item type and the grid points that take it. Both values are set only in
 * the constructor.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Items replaced event arguments.
/// </summary>
public class ItemsReplacedEventArgs : EventArgs
{
	public ItemsReplacedEventArgs (Match3ItemType newItemType, List<Point> points)
	{
		NewItemType = newItemType;
		Points = points;
	}

	public Match3ItemType NewItemType { get; private set; }

	public List<Point> Points { get; private set; }
}
