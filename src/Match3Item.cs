/*
 * One grid cell: its column, row and item type. Match3 rewrites Col and Row on every swap, and
 * Clone gives an independent copy for event data.
 */
using UnityEngine;
using System;

public class Match3Item
{
	public Match3Item (int col, int row, Match3ItemType type)
	{
		this.Col = col;
		this.Row = row;
		this.Type = type;	
	}

	#region properties
	public int Col {get; set;}
	public int Row {get; set;}

	public Match3ItemType Type {get; set;}
	#endregion

	#region public methods
	public Match3Item Clone()
	{
		return new Match3Item(Col, Row, this.Type);
	}
	#endregion
}
