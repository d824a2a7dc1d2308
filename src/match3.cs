/*
 * Runs the rules of a match-3 board held as a jagged array indexed [column][row], where item type
 * 0 marks an empty cell and types above Skull are bonuses that match anything. A move enters
 * through TrySwap, which keeps a swap only if the board then holds a line of three or more.
 * BeginDestruction then clears the matched cells and hands over to CleanupField. CleanupField
 * repeatedly drops stones toward higher row numbers, can slide them toward higher column numbers,
 * clears new matches and, in fall-down mode, refills, until the board settles. Every stage reports
 * through events raised synchronously mid-update, ending with NoMoreMoves if no single swap can
 * make a line, then TurnCompleted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


public class Match3
{
	/// <summary>
	/// Types above this value are bonuses: CheckEqual treats them as wildcards, and FindBonus,
	/// CheckForBonus and GetExcludingItemType single them out.
	/// </summary>
	const int LastNonBonusItemIndex = (int)Match3ItemType.Skull;
	/// <summary>
	/// When false, CleanupField never refills, so cleared cells stay empty once stones settle.
	/// </summary>
	public readonly bool fallDownMode;
	/// <summary>
	/// Column and row counts; every scan and bounds check reads these rather than the array
	/// lengths.
	/// </summary>
	public int gridWidth;
	public int gridHeight;
	/// <summary>
	/// The constructor always overwrites this initializer, so only its argument decides whether
	/// ShiftRight runs.
	/// </summary>
	public readonly bool shiftRightMode = true;

	public Match3 (Match3Item[][] grid, bool fallDownMode, bool shiftRightMode)
	{		
		if (grid == null)
			throw new ArgumentNullException ("grid");
		if (grid.Length == 0)
			throw new ArgumentException ("The grid width should be greater then 0.", "grid");

		this.fallDownMode = fallDownMode;
		this.shiftRightMode = shiftRightMode;
		this.gridWidth = grid.Length;
		// Height comes from the first column only, so every column needs this length or later
		// indexing leaves the array.
		this.gridHeight = grid [0].Length;
		this.Grid = grid;
	}

	public event EventHandler<CombinationFoundEventArgs> CombinationFound;
	public event EventHandler<BonusFoundEventArgs> BonusFound;
	public event EventHandler<ItemsSwappedEventArgs> SwapFailed;
	public event EventHandler<ItemsSwappedEventArgs> SwapSucceed;
	public event EventHandler NoMoreMoves; 			// Fire when there is no available moves for the player
	public event EventHandler TurnCompleted; 		// Turn completed (i.e. all of the combinations were destroyed and new stones were filled)
	public event EventHandler<EmptyCellsFoundEventArgs> EmptyColumnsFound;
	public event EventHandler<EmptyCellsFoundEventArgs> EmptyRowsFound;
	public event EventHandler<StonesAddedEventArgs> StonesAdded;

	/// <summary>
	/// Emptiness is marked by Type 0 on an item object, not by a missing item; Swap moves the
	/// objects themselves.
	/// </summary>
	public Match3Item[][] Grid {get; private set;}

	/// <summary>
	/// LookForMatch scans the whole board, not just the swapped cells. The points are swapped as
	/// given, with no adjacency check. On failure, the second Swap undoes the first.
	/// </summary>
	public void TrySwap(Point first, Point second)
	{		
		Swap(first, second);
		
		List<Point> matches = LookForMatch();
		if(matches.Count > 2)
		{
			OnSwapSucceed(new ItemsSwappedEventArgs(first, second));
			// addPoints is true, so the combination event carries per-type counts for this move.
			BeginDestruction(matches, true);
		}
		else
		{
			OnSwapFailed(new ItemsSwappedEventArgs(first, second));
			Swap(first, second);
		}
	}

	/// <summary>
	/// Probe form of TrySwap: the grid is restored before returning either way. Only failure raises
	/// an event (SwapFailed); success raises none.
	/// </summary>
	public bool CanSwap(Point first, Point second)
	{
		Swap(first, second);

		List<Point> matches = LookForMatch();
		if (matches.Count > 2)
		{
			Swap(first, second);

			return true;
		}
		else
		{
			OnSwapFailed(new ItemsSwappedEventArgs(first, second));
			Swap(first, second);

			return false;
		}
	}

	/// <summary>
	/// Raises NoMoreMoves without inspecting the board and without raising TurnCompleted.
	/// </summary>
	public void ForceEndGame()
	{
		OnNoMoreMoves(new EventArgs());
	}

	/// <summary>
	/// The points should already form a match; this clears them, or reports a bonus, and then
	/// settles the board.
	/// </summary>
	public void BeginDestruction(List<Point> points, bool addPoints)
	{
		DestroyItems(points, addPoints);
		CleanupField();
	} 

	/// <summary>
	/// Each pass settles gravity first, so matches are judged on final positions. A match found
	/// then is cleared and the loop shifts again, letting chains cascade. Only a settled board with
	/// no match is refilled. A refill that creates a match is cleared and loops; otherwise the loop
	/// ends.
	/// </summary>
	public void CleanupField()
	{
		while(true)
		{				
			ShiftDown();		// Immediatelly stones fall down and column become empty

			if (shiftRightMode)
				ShiftRight();
			
			List<Point> matches1 = LookForMatch();
			
			if(matches1.Count>2)
			{
				DestroyItems(matches1);
			}
			else
			{	
				if(fallDownMode)
				{
					AddNew();	// Empty space on the top is being filled with a new stones
								// Then ShiftDown() will be called 
					
					List<Point> matches2 = LookForMatch();	
					
					if(matches2.Count > 2)
					{
						// For example, we could stay in such a way
						/*
						same		|other			|other
						other		|same			|other
						same		|empty or other	|other
						*/
						
						DestroyItems(matches2);
						
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
			
		}

		// Check for no moves available for the player
		if(!LookForPossibles()) 
		{
			// Raised in the same call, always before TurnCompleted.
			OnNoMoreMoves(new EventArgs());
		}

		// Turn completed
		OnTurnCompleted(new EventArgs());
	}

	/// <summary>
	/// Clears the given cells and reports them as one combination with no bonus, even if bonus
	/// items are among them. Nothing shifts or refills here; the cells stay empty until
	/// CleanupField runs.
	/// </summary>
	public void DestroyBonusPoints(List<Point> bonusPoints, bool addPoints) 
	{
		List<Point> matches = new List<Point>();
		var objectsCount = new Match3ObjectsCount();

		foreach (Point p in bonusPoints) 
		{
			matches.Add(p);

			// The indexer reads 0 for an unseen type, so each type's first increment gives 1.
			if (addPoints)
				objectsCount [this.Grid[p.x][p.y].Type]++;

			// Counting has to happen first, since it reads the type this line erases.
			Grid [p.x] [p.y].Type = 0;
		}

		OnCombinationFound (new CombinationFoundEventArgs (matches, objectsCount));
	}


	/// <summary>
	/// If any point holds a bonus, only BonusFound is raised, with all the points and a copy of the
	/// first bonus in list order, and no cell is cleared. CleanupField's next LookForMatch then
	/// sees the same cells unless a handler empties them during the event. Otherwise the cells are
	/// counted, cleared and reported as one combination.
	/// </summary>
	void DestroyItems(List<Point> points, bool addPoints)
	{
		List<Point> matches = new List<Point>();
			
		Match3Item bonus = FindBonus (points);
		if (bonus != null) {
			OnBonusFound (new BonusFoundEventArgs (points, bonus));
		} else {
			var objectsCount = new Match3ObjectsCount ();

			foreach (Point p in points) {
			
			matches.Add(p);

				if (addPoints)
					objectsCount [Grid [p.x] [p.y].Type]++;

				Grid [p.x] [p.y].Type = 0;
			}

			OnCombinationFound (new CombinationFoundEventArgs (matches, objectsCount));
		}
	}

	/// <summary>
	/// Returns a clone, so the event's item keeps its type and position after the grid cell is
	/// emptied or moved.
	/// </summary>
	Match3Item FindBonus (List<Point> points) 
	{
		foreach (Point p in points) 
		{
			if (Grid [p.x] [p.y].Type > (Match3ItemType)LastNonBonusItemIndex) {
				return Grid [p.x] [p.y].Clone ();
			}
		}

		return null;
	}

	void OnBonusFound(BonusFoundEventArgs args)
	{
		if (BonusFound != null)
			BonusFound(this, args);
	}

	#region temp
	/// <summary>
	/// Always counts points; CleanupField uses it for cascade and refill matches.
	/// </summary>
	void DestroyItems(List<Point> points)
	{
		DestroyItems (points, true);
	}
	#endregion

	#region private
	#region filling
	/// <summary>
	/// StonesAdded is skipped when nothing was placed.
	/// </summary>
	void AddNew()
	{
		List<Match3Item> addedItems = FindAndFillEmpty();
		if (addedItems.Count > 0)
		{
			OnStonesAdded(new StonesAddedEventArgs(addedItems));
		}
	}
	#endregion

	#region shifting
	/// <summary>
	/// Stones fall toward higher row indexes. One AffectAbove pass per recorded empty cell is
	/// enough, since each stone falls at most that many rows. For example, a column with A, empty,
	/// empty, B (rows 0–3) records rows 1 and 2. The first pass leaves empty, A, empty, B and the
	/// second leaves empty, empty, A, B.
	/// </summary>
	void ShiftDown()
	{
		// Finds empty cells below stones in each column
		List<Point> emptyPoints = FindEmptyInColumns();

		if(emptyPoints.Count > 0)
		{
			// Lists the empty cells before anything moves.
			OnEmptyRowsFound(new EmptyCellsFoundEventArgs(emptyPoints));

			// Put it on its place (Shifting down), above it moving empty space
			foreach (Point p in emptyPoints)
			{
				AffectAbove(p);
			}
		}
	}

	/// <summary>
	/// Row form of ShiftDown: stones slide toward higher column indexes. This raises
	/// EmptyColumnsFound, while ShiftDown raises EmptyRowsFound.
	/// </summary>
	void ShiftRight()
	{
		List<Point> emptyPoints = FindEmptyInRows ();

		if (emptyPoints.Count > 0)
		{
			OnEmptyColumnsFound (new EmptyCellsFoundEventArgs (emptyPoints));

			foreach (Point p in emptyPoints)
			{
				AffectLeft (p);
			}
		}
	}

	/// <summary>
	/// Uses only item.x and makes one bottom-up pass over the whole column, swapping each cell into
	/// an empty cell directly below it. A stone drops at most one row per pass, because after its
	/// swap the loop moves upward, away from it.
	/// </summary>
	void AffectAbove(Point item)
	{	
		for(int i = gridHeight-2; i>=0; i--)
		{
			if(Grid [item.x] [i + 1].Type==0)
			{
				Swap(new Point(item.x, i), new Point(item.x, i+1));	
			}
		}
	}

	/// <summary>
	/// Row counterpart of AffectAbove: uses only item.y and moves stones at most one column
	/// rightward per pass.
	/// </summary>
	void AffectLeft(Point item)
	{
		for(int i = gridWidth-2; i>=0; i--)
		{
			if(Grid [i + 1] [item.y].Type==0)
			{
				Swap(new Point(i, item.y), new Point(i+1, item.y));
			}
		}
	}
	#endregion

	#region find
	/// <summary>
	/// Records each empty cell that has a stone somewhere to its left in the same row. Empties
	/// before a row's first stone are left out, as nothing would slide into them.
	/// </summary>
	List<Point> FindEmptyInRows()
	{
		bool foundStone = false;
		
		List<Point> emptyPoints = new List<Point>();

		for (int row = 0; row<gridHeight; row++)
		{
			foundStone = false;

			for(int col = 0; col<gridWidth; col++)
			{
				if(Grid[col][row].Type!=0)
					foundStone = true;
			
				if(foundStone && Grid[col][row].Type==0)
				{		
					emptyPoints.Add(new Point(col, row));
				}
			}
		}
		
		return emptyPoints;
	}

	/// <summary>
	/// Column form: records empty cells with a stone at a lower row index. For example, A, empty,
	/// B, empty records rows 1 and 3.
	/// </summary>
	List<Point> FindEmptyInColumns()
	{
		bool foundStone = false;
		
		List<Point> emptyPoints = new List<Point>();

		for (int col = 0; col<gridWidth; col++)
		{
			foundStone = false;

			for(int row = 0; row<gridHeight; row++)
			{
				if(Grid[col][row].Type!=0)
					foundStone = true;
			
				if(foundStone && Grid[col][row].Type==0)
				{		
					emptyPoints.Add(new Point(col, row));
				}
			}
		}

		return emptyPoints;	
	}

	/// <summary>
	/// Collects, without duplicates, every cell of any horizontal or vertical run of three or more
	/// compatible items. Runs are measured from every start cell, so suffixes of a long run
	/// reappear and Contains drops them. The crossing cell of an L or T counts once. A non-empty
	/// result therefore has at least three points.
	/// </summary>
	List<Point> LookForMatch()
	{
		List<Point> result = new List<Point>();
		
		// Look for horizontal matches
		for(int i = 0; i<gridWidth; i++)
		{
			for(int j = 0; j < gridHeight; j++)
			{	
				List<Point> match = GetHorizMatches(i, j);
				
				if(match.Count > 2)
				{	

					foreach (Point p in match)
					{	
						if (!result.Contains(p))
						{
							result.Add(p);
						}
					}
				}
			}
		}
		
		//Look for vertical matches
		for(int i = 0; i<gridHeight; i++)
		{
			for(int j = 0; j < gridWidth; j++)
			{	
				// Arguments are (column, row): j walks columns and i walks rows.
				List<Point> match = GerVerticalMatches(j, i);
				
				if(match.Count > 2)
				{	
					foreach (Point p in match)
					{	
						if (!result.Contains(p))
						{	
							result.Add(p);
						}
					}
				}
			}
		}		

		return result;
	}	

	/// <summary>
	/// Grows a run rightward until it meets an empty cell or a cell that breaks IsCombination; that
	/// cell is removed before returning. For example, A, A, A, B from column 0 gives three points,
	/// while from column 1 the run is two and is ignored. An empty start cell gives an empty list.
	/// </summary>
	List<Point> GetHorizMatches(int col, int row)
	{

		List<Point> match = new List<Point>();


		for (int i = col; i < gridWidth; i++)
		{
			if(Grid [i] [row].Type!=0)
			{
				match.Add(new Point(i, row));
				
				if(IsCombination(match) == false)
				{	
					match.RemoveAt(match.Count - 1);
					return match;
				}						
			}
			else
			{
				return match;
			}
		}
		
		return match;
	}

	/// <summary>
	/// Vertical twin of GetHorizMatches, growing toward higher row indexes.
	/// </summary>
	List<Point> GerVerticalMatches(int col, int row)
	{
		List<Point> match = new List<Point>();
		

		for (int i = row; i < gridHeight; i++)
		{
			if(Grid [col] [i].Type!=0)
			{
				match.Add(new Point(col, i));

				if(IsCombination(match) == false)
				{	
					match.RemoveAt(match.Count - 1);
					return match;
				}						
			}
			else
			{
				return match;
			}
			
		}
		
		return match;
	}

	/// <summary>
	/// Compares every pair, not just neighbours. A bonus can therefore join like items but not
	/// bridge different ones: A, bonus, A passes, while A, bonus, B fails on the A–B pair.
	/// </summary>
	bool IsCombination(List<Point> points)
	{		
		foreach (Point p1 in points)
		{		
			foreach (Point p2 in points)
			{
				if (!CheckEqual(Grid[p1.x][p1.y].Type, Grid[p2.x][p2.y].Type))
				{
					return false;
				}
			}
		}
		
		return true;
	}	

	/// <summary>
	/// Empty cells are listed first. A bonus may then land in one of them, and the fill loop skips
	/// that cell because its type is no longer 0. The result holds the bonus first, then plain
	/// items column by column, top to bottom.
	/// </summary>
	List<Match3Item> FindAndFillEmpty()
	{
		List<Match3Item> res = new List<Match3Item>();
		
		List<Point> emptyPoints = GetEmptyPoints();

		bool isBonus = CheckForBonus();

		//If there is no bonus on the board - we can try to generate it
		if (!isBonus) {
			//We have 80% chance to add bonus
			float chance = UnityEngine.Random.value;
			// With the time flag up and no time bonus made yet, AddTime comes from 0.8 × 0.7 = 56%
			// of refills on a board without a bonus.
			if (chance < 0.8f) {

				Match3ItemType type;

				//If its time for time bonus, we have 70% chance to make it a time bonus
				if (UILabMiniGameController.TenSecondsLeft && !UILabMiniGameController.TimeBonusHasGenerated) {
					float next = UnityEngine.Random.value;
					if (next < 0.7f) {
						type = Match3ItemType.AddTime;
						// While this flag stays set, later refills make no second AddTime.
						UILabMiniGameController.TimeBonusHasGenerated = true;
					} else {
						// The float Range can return either end and the cast truncates, so the
						// type is 6 or 7 with 40% each and 8 with 20%.
						type = (Match3ItemType)UnityEngine.Random.Range (6, 8.5f);
					}
				} else {
					type = (Match3ItemType)UnityEngine.Random.Range (6, 8.5f);
				}

				// The int Range excludes its upper bound, so any empty cell can be picked. With no
				// empty cells the list lookup throws.
				int index = UnityEngine.Random.Range (0, emptyPoints.Count);
				Grid [emptyPoints [index].x] [emptyPoints [index].y].Type = type;

				res.Add (new Match3Item (emptyPoints [index].x, emptyPoints [index].y, type));
			}
		}

		// Cells filled earlier in this loop act as neighbours for later picks; still-empty
		// neighbours add no exclusion.
		foreach (Point p in emptyPoints)
		{	
			if(Grid[p.x][p.y].Type!=0)
				continue;

			List<Match3ItemType> esclusiveTypes = GetEsclusiveTypes(p);
			Match3ItemType newItemType = GetUniqueObjectType(esclusiveTypes);
		
			Grid[p.x][p.y].Type = newItemType;
			res.Add(new Match3Item(p.x, p.y, newItemType));
		}
			
		return res;	
	}

	/// <summary>
	/// Lists cells column by column, top to bottom within each column.
	/// </summary>
	List<Point> GetEmptyPoints()
	{
		List<Point> res = new List<Point>();

		for(int x = 0; x < gridWidth; x++)
		{
			for(int y = 0; y < gridHeight; y++)
			{
				if(Grid[x][y].Type == 0) 
					res.Add(new Point(x, y));	
			}	
		}
		
		return res;	
	}

	/// <summary>
	/// Covers each way the cell could complete a run of three: two cells to the left, two to the
	/// right, one on each side, and the same three vertically. Each case adds the type that would
	/// complete that run. For example, at x = 3 in width 5, only the left and between pairs are
	/// checked.
	/// </summary>
	List<Match3ItemType> GetEsclusiveTypes(Point atPoint)
	{
		List<Match3ItemType> res = new List<Match3ItemType>();
		
		Match3ItemType excludeType = Match3ItemType.None;
		
		// check left up
		if (atPoint.x>1)
		{
			excludeType = GetExcludingItemType(Grid[atPoint.x-2][atPoint.y].Type, Grid[atPoint.x-1][atPoint.y].Type);
			if(excludeType!=Match3ItemType.None) 
				res.Add(excludeType);
		}

		// right
		if(atPoint.x<gridWidth-2)
		{	
			excludeType = GetExcludingItemType(Grid[atPoint.x+2][atPoint.y].Type, Grid[atPoint.x+1][atPoint.y].Type);
			if(excludeType!=Match3ItemType.None) 
				res.Add(excludeType);
		}

		// between
		if(atPoint.x>0 && atPoint.x<gridWidth-1)
		{
			excludeType = GetExcludingItemType(Grid[atPoint.x-1][atPoint.y].Type, Grid[atPoint.x+1][atPoint.y].Type);
			if(excludeType!=Match3ItemType.None) 
				res.Add(excludeType);
		}

		// check up
		if (atPoint.y>1)
		{
			excludeType = GetExcludingItemType(Grid[atPoint.x][atPoint.y-2].Type, Grid[atPoint.x][atPoint.y-1].Type);
			if(excludeType!=Match3ItemType.None) 
				res.Add(excludeType);
		}

		//down
		if(atPoint.y<gridHeight-2)
		{
			excludeType = GetExcludingItemType(Grid[atPoint.x][atPoint.y+2].Type, Grid[atPoint.x][atPoint.y+1].Type);
			if(excludeType!=Match3ItemType.None) 
				res.Add(excludeType);
		}

		// between
		if(atPoint.y>0 && atPoint.y<gridHeight-1)
		{
			excludeType = GetExcludingItemType(Grid[atPoint.x][atPoint.y-1].Type, Grid[atPoint.x][atPoint.y+1].Type);
			if(excludeType!=Match3ItemType.None) 
				res.Add(excludeType);
		}
		
		return res;
	}

	/// <summary>
	/// Empty on either side gives None. Equal types give that type. A with a bonus gives A, since
	/// the bonus matches anything. Two different plain types give None.
	/// </summary>
	Match3ItemType GetExcludingItemType(Match3ItemType itemType1, Match3ItemType itemType2)
	{
		Match3ItemType excludeType = Match3ItemType.None;
		
		bool zero1 = itemType1==0;
		bool zero2 = itemType2==0;
		
		if(!zero1 && !zero2)
		{
			if(itemType1!=itemType2)
			{
				if(itemType1 > (Match3ItemType)LastNonBonusItemIndex)
				{
					excludeType = itemType2;
				}
				else if(itemType2 > (Match3ItemType)LastNonBonusItemIndex)
				{
					excludeType = itemType1;
				}
			}
			else
			{
				excludeType = itemType1;
			}
		}
		
		return excludeType;
	}
	
	/// <summary>
	/// Picks from plain types 1–4. With four different exclusions every type is blocked, so the
	/// pick falls back to a random type that may form a match.
	/// </summary>
	Match3ItemType GetUniqueObjectType(List<Match3ItemType> excludingItemTypes)
	{	
		Match3ItemType res;
		
		// Distinct stops repeats from counting twice. With fewer than four distinct exclusions, at
		// least one of types 1–4 survives, so variants is never empty.
		if(excludingItemTypes.Count>0 && excludingItemTypes.Distinct().Count()<4)
		{
			List<Match3ItemType> variants = new List<Match3ItemType>();
		
			for(int i = 1; i < 5; i++)
			{
				if(!excludingItemTypes.Contains((Match3ItemType)i))
					variants.Add((Match3ItemType)i);
			}
		
			int rnd = UnityEngine.Random.Range(0, variants.Count);
		
			res = variants[rnd];
		}
		else
		{
			// Also reached with no exclusions; the int Range excludes 5, giving 1–4.
			res = (Match3ItemType)UnityEngine.Random.Range(1, 5);
		}

		return res;		
	}

	/// <summary>
	/// Any bonus on the board blocks spawning another, so a refill adds at most one.
	/// </summary>
	bool CheckForBonus()
	{
		for (int x = 0; x < gridWidth; x++) {
			for (int y = 0; y < gridHeight; y++) {
				if (Grid [x] [y].Type > (Match3ItemType)LastNonBonusItemIndex)
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Empty cells never match, not even each other; otherwise a bonus matches any type.
	/// </summary>
	bool CheckEqual(Match3ItemType type1, Match3ItemType type2)
	{
		if (type1 == 0 || type2 == 0)
		{
			return false;
		}

		return type1 == type2 || type1 > (Match3ItemType)LastNonBonusItemIndex || type2 > (Match3ItemType)LastNonBonusItemIndex;
	}

	/// <summary>
	/// Tries four offset patterns at each cell, two horizontal and two vertical. A pattern means
	/// one swap would complete a line. MatchPattern gets (column, row).
	/// </summary>
	bool LookForPossibles()
	{
		for(int i = 0; i < gridWidth; i++)
		{
			// Offsets are (column, row) from this cell, whose type the mustHave cell must share.
			// First pattern: a pair at 0 and +1, plus a like stone at -2, +3 or diagonally beside
			// -1 or +2. For example, A at columns 0, 1 and 3 makes three once columns 2 and 3
			// swap. Second pattern: a gap at +1 with a like stone just above or below it. The last
			// two patterns are the vertical versions.
			for(int j = 0; j < gridHeight; j++)
			{
				//Cases:
				//                0
				//           ---- + --
				//           |  | |
				// [][] or   0  0 + -
				//            \\  |
				//		       0  +---
				//			      |
				if(MatchPattern(i,j, new List<int[]>(new[]{new[]{1, 0}}),
				                new List<int[]>(new []{new[]{-2, 0}, new[]{-1, -1},  new[]{-1, 1},
				                    				 new[]{2, -1}, new[]{2, 1}, new[]{3, 0}})))
				{
					return true;
				}
				// []
				// [] or
				//   0
				if (MatchPattern(i,j, new List<int[]>(new[]{new[]{2, 0}}),
				                 new List<int[]>(new[]{new[]{1, -1},  new[]{1, 1}})))
				{
					return true;
				}

				//   0
				//   0
				// 0 ++ 0
				//  \|
				//   00
				//    |0
				if (MatchPattern(i,j, new List<int[]>(new[]{new[]{0, 1}}),
				                 new List<int[]>(new []{new[]{0, -2}, new[]{-1, -1},  new[]{1, -1},
				                    					new[]{-1, 2}, new[]{1, 2}, new[]{0, 3}})))
				{
					return true;
				}    

				// 0
				// 00
				// 0 \ 0
				//   +-0
				//   ++
				if (MatchPattern(i,j, new List<int[]>(new[]{new[]{0, 2}}),
				                 new List<int[]>(new[]{new[]{-1, 1},  new[]{1, 1}})))
				{
					return true;
				} 
				  
				
			}
		}

		return false;
	}

	/// <summary>
	/// Every mustHave offset must match, then any one needOne offset is enough. An empty start cell
	/// fails at once, since Type 0 never matches.
	/// </summary>
	bool MatchPattern(int col, int row, List<int[]> mustHave, List<int[]> needOne)
	{
		Match3ItemType atType =  Grid[col][row].Type;
		
		for(int i = 0; i < mustHave.Count; i++)
		{
			if(!MatchType(col + mustHave[i][0], row + mustHave[i][1], atType))
			{	
				return false;
			}
		}
		
		for(int i = 0; i < needOne.Count; i++)
		{
			if(MatchType(col + needOne[i][0], row + needOne[i][1],  atType))
			{	
				return true;		
			}			
		}	

		return false;
	}

	/// <summary>
	/// Off-board offsets return false, so edge cells need no bounds checks of their own.
	/// </summary>
	bool MatchType(int col, int row, Match3ItemType type) 
	{
		if (col < 0 || col > gridWidth-1 || row < 0 || row > gridHeight-1)
		{
			return false;
		}
		
		return CheckEqual(Grid[col][row].Type, type) && type != Match3ItemType.None;		
	}

	#endregion

	// Swapping two items
	void Swap(Point first, Point second)
	{			
		// Rewrites Col and Row so each moved item names its new cell. Calling it twice with the
		// same points restores the grid, which TrySwap and CanSwap use as their undo.
		Match3Item temp = Grid[first.x][first.y];
		
		Grid[first.x][first.y] = Grid[second.x][second.y];
		Grid[second.x][second.y] = temp;
		
		Grid[first.x][first.y].Col = first.x;
		Grid[first.x][first.y].Row = first.y;
		Grid[second.x][second.y].Col = second.x;
		Grid[second.x][second.y].Row = second.y;				
	}
	

	#region fire events
	/// <summary>
	/// Each raiser does nothing without handlers. ShiftRight raises this event and ShiftDown raises
	/// EmptyRowsFound.
	/// </summary>
	void OnEmptyColumnsFound(EmptyCellsFoundEventArgs args)
	{
		if (EmptyColumnsFound != null)
			EmptyColumnsFound(this, args);
	}

	void OnEmptyRowsFound(EmptyCellsFoundEventArgs args)
	{
		if (EmptyRowsFound != null)
			EmptyRowsFound(this, args);
	}

	void OnTurnCompleted(EventArgs args)
	{
		if (TurnCompleted != null)
			TurnCompleted(this, args);		
	}

	void OnCombinationFound(CombinationFoundEventArgs args)
	{
		if (CombinationFound != null)
			CombinationFound(this, args);
	}

	void OnSwapFailed(ItemsSwappedEventArgs args)
	{
		if (SwapFailed != null)
			SwapFailed(this, args);
	}

	void OnNoMoreMoves(EventArgs args)
	{
		if (NoMoreMoves != null)
			NoMoreMoves(this, args);
	}

	void OnStonesAdded(StonesAddedEventArgs args)
	{
		if (StonesAdded != null)
			StonesAdded(this, args);
	}

	void OnSwapSucceed(ItemsSwappedEventArgs args)
	{
		if (SwapSucceed != null)
			SwapSucceed(this, args);
	}
	#endregion
	#endregion
}
