/// <summary>
/// Turn event data naming the two grid points of collected objects; both points are fixed once
/// constructed.
/// </summary>
public class BattleObjectsCollectedEventArgs : BattleOperationEventArgs
{
	public BattleObjectsCollectedEventArgs(bool isClientTurn, Point first, Point second)
		: base(isClientTurn)
	{
		First = first;
		Second = second;
	}

	public Point First { get; private set; }
	public Point Second { get; private set; }
}
