/*
 * Turns a grid tile into a button whose click hands the tile to its GridView for selection.
 */
using UnityEngine;

public class Match3BaseItemView : UIButton
{
	public Point Coords { get; set; }

	public GridView GridView { get; set; }

	public Match3ItemType ItemType { get; set; }

	protected override void Awake()
	{
		base.Awake();

		scriptWithMethodToInvoke = this;
		// The button calls Click on this component by name when pressed.
		methodToInvoke = "Click";
	}

	public void Click()
	{
		GridView.SelectItem(this);
	}
}
