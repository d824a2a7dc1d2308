/*
 * Builds a jagged grid of Match3Item, indexed [x][y], and fills it with item types so that no cell
 * completes a run of three with the two cells checked before it. GenerateGrid first marks every
 * cell None and may put one item, cast from an integer in 6..8, at a random anchor. It then fills
 * the anchor's row out to both ends, then the rows below and above it, column by column. For each
 * cell, GetExcludingItemTypes finds the types that would complete a line with neighbours already
 * filled, and GetUniqueObjectType draws a random type outside that set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LabMatch3GridGenerator
{
	/// <summary>
	/// Ordinary types are drawn from integer values 1 up to one less than this, so Skull and every
	/// value above it never fill an ordinary cell.
	/// </summary>
	private const int LastNonBonusItemIndex = (int) Match3ItemType.Skull;

	/// <summary>
	/// Compared with Random.value, so about 80 percent of grids get a special item at the anchor.
	/// </summary>
	private const float ProbabilityOfBonus = 0.8F;

	public Match3Item[][] GenerateGrid(int gridWidth, int gridHeight)
	{
        // Every cell starts as None, so each pass below fills only the cells that are still empty.
        Match3Item[][] items = new Match3Item[gridWidth][];

        // Основной цикл.
        for (int i = 0; i < gridWidth; i++)
        {
            items[i] = new Match3Item[gridHeight];
            for (int j = 0; j < gridHeight; j++)
            {
                items[i][j] = new Match3Item(i, j, Match3ItemType.None);
            }
        }

		// Random.Range on ints excludes the upper bound, so x lies in 0..width-1 and y in
		// 0..height-1.
		Point randomPosition = GetRandomGridPoint(gridWidth, gridHeight);

		float bonusSpawned = UnityEngine.Random.value;
		// With probability ProbabilityOfBonus the anchor gets a type cast from 6..8, since the
		// exclusive upper bound 9 is never returned. Otherwise the anchor moves to (0,0) and all
		// passes start from that cell.
		if (bonusSpawned < ProbabilityOfBonus)
		{
			items[randomPosition.x][randomPosition.y].Type = (Match3ItemType) UnityEngine.Random.Range(6, 9);
		}
		else
		{
			randomPosition = new Point(0, 0);
		}

		Match3ItemType typeVerticalAbove = Match3ItemType.None;
		Match3ItemType typeVerticalBelow = Match3ItemType.None;
		Match3ItemType typeHorizontalAfter = Match3ItemType.None;
		Match3ItemType typeHorizontalBefore = Match3ItemType.None;

		// From left to right
		for (int i = randomPosition.x; i < gridWidth; i++)
		{
			// This skips the anchor when it already holds the special item.
			if (items[i][randomPosition.y].Type == Match3ItemType.None)
			{
				// The cells two to the left are read only when both exist; at i = 3 these are x =
				// 1 and x = 2.
				if (i > 1)
				{
					typeHorizontalAfter = items[i - 2][randomPosition.y].Type;
					typeHorizontalBefore = items[i - 1][randomPosition.y].Type;
				}

				var excludingItemTypes = GetExcludingItemTypes(
					typeVerticalAbove,
					typeVerticalBelow,
					typeHorizontalAfter,
					typeHorizontalBefore);

				items[i][randomPosition.y].Type = GetUniqueObjectType(excludingItemTypes);
			}
		}

		// From right to left
		for (int i = randomPosition.x; i >= 0; i--)
		{
			if (items[i][randomPosition.y].Type == Match3ItemType.None)
			{
				// The right-hand cells were filled by the previous pass; from i = gridWidth - 2
				// on, no pair fits.
				if (i < gridWidth - 2)
				{
					typeHorizontalAfter = items[i + 2][randomPosition.y].Type;
					typeHorizontalBefore = items[i + 1][randomPosition.y].Type;
				}

				var excludingItemTypes = GetExcludingItemTypes(
					typeVerticalAbove,
					typeVerticalBelow,
					typeHorizontalAfter,
					typeHorizontalBefore);

				items[i][randomPosition.y].Type = GetUniqueObjectType(excludingItemTypes);
			}
		}

		// From random position to bottom
		for (int i = 0; i < gridWidth; i++)
		{
			// The scan moves downward, so j + 1 and j + 2 are nearer the anchor row and already
			// filled. Columns i - 1 and i - 2 were finished by earlier outer iterations.
			for (int j = randomPosition.y - 1; j >= 0; j--)
			{
				if (items[i][j].Type == Match3ItemType.None)
				{
					if (i > 1)
					{
						typeHorizontalAfter = items[i - 2][j].Type;
						typeHorizontalBefore = items[i - 1][j].Type;
					}

					if (j < gridHeight - 2)
					{
						typeVerticalAbove = items[i][j + 2].Type;
						typeVerticalBelow = items[i][j + 1].Type;
					}

					var excludingItemTypes = GetExcludingItemTypes(
						typeVerticalAbove,
						typeVerticalBelow,
						typeHorizontalAfter,
						typeHorizontalBefore);

					items[i][j].Type = GetUniqueObjectType(excludingItemTypes);
				}
			}
		}

		// From random position to top
		for (int i = 0; i < gridWidth; i++)
		{
			// The scan moves upward, so j - 1 and j - 2 are already filled.
			for (int j = randomPosition.y + 1; j < gridHeight; j++)
			{
				if (items[i][j].Type == Match3ItemType.None)
				{
					if (i > 1)
					{
						typeHorizontalAfter = items[i - 2][j].Type;
						typeHorizontalBefore = items[i - 1][j].Type;
					}

					if (j > 1)
					{
						typeVerticalAbove = items[i][j - 2].Type;
						typeVerticalBelow = items[i][j - 1].Type;
					}

					var excludingItemTypes = GetExcludingItemTypes(
						typeVerticalAbove,
						typeVerticalBelow,
						typeHorizontalAfter,
						typeHorizontalBefore);

					items[i][j].Type = GetUniqueObjectType(excludingItemTypes);
				}
			}
		}

		return items;
	}

	private Point GetRandomGridPoint(int width, int height)
	{
		return new Point(UnityEngine.Random.Range(0, width), UnityEngine.Random.Range(0, height));
	}

	private Match3ItemType GetUniqueObjectType(List<Match3ItemType> excludingItemTypes)
	{
		Match3ItemType result;

		// With exclusions, the code lists the ordinary types minus those and picks one uniformly.
		// Without any, it draws from the same range directly.
		if (excludingItemTypes.Count > 0)
		{
			var availableObjectsTypes = new List<Match3ItemType>();

			for (int nonMatchableRangeIndex = 1; nonMatchableRangeIndex < LastNonBonusItemIndex; nonMatchableRangeIndex++)
			{
				if (!excludingItemTypes.Contains((Match3ItemType) nonMatchableRangeIndex))
				{
					availableObjectsTypes.Add((Match3ItemType) nonMatchableRangeIndex);
				}
			}

			int randomIndexOfMatchableItem = UnityEngine.Random.Range(0, availableObjectsTypes.Count);
			result = availableObjectsTypes[randomIndexOfMatchableItem];
		}
		else
		{
			result = (Match3ItemType) UnityEngine.Random.Range(1, LastNonBonusItemIndex);
		}

		return result;
	}

	/// <summary>
	/// It returns at most two types, and the second is added only when it differs from the first
	/// and is not None.
	/// </summary>
	private List<Match3ItemType> GetExcludingItemTypes(Match3ItemType horizontal1, Match3ItemType horizontal2, Match3ItemType vertical1, Match3ItemType vertical2)
	{
		var result = new List<Match3ItemType>();

		Match3ItemType horizontalMatch = GetExcludingItemType(horizontal1, horizontal2);
		if (horizontalMatch != Match3ItemType.None)
		{
			result.Add(horizontalMatch);
		}

		Match3ItemType verticalMatch = GetExcludingItemType(vertical1, vertical2);
		if (verticalMatch != horizontalMatch && verticalMatch != Match3ItemType.None)
		{
			result.Add(verticalMatch);
		}

		return result;
	}

	/// <summary>
	/// Searches the match treshold for selected pair of Item Types.
	/// If all pair matched each other, a single type will be returned. If any of this preferences not happens,
	/// method will return Match3ItemType.None obj.
	/// </summary>
	/// <param name="itemType1">Type A.</param>
	/// <param name="itemType2">Type B.</param>
	/// <returns>Type that is not participating in any of A > [B] < X combinations</returns>
	private Match3ItemType GetExcludingItemType(Match3ItemType itemType1, Match3ItemType itemType2)
	{
		// For example, (Red, Red) gives Red and (Red, Blue) gives None. If either type compares
		// above Skull, the other is returned, so a special item counts as matching the ordinary
		// one beside it.
		Match3ItemType result = Match3ItemType.None;

		if (itemType1 != Match3ItemType.None && itemType1 != Match3ItemType.None)
		{
			if (itemType1 != itemType2)
			{
				if (itemType1 > Match3ItemType.Skull)
				{
					result = itemType2;
				}
				else
				{
					if (itemType2 > Match3ItemType.Skull)
					{
						result = itemType1;
					}
				}
			}
			else
			{
				result = itemType1;
			}
		}

		return result;
	}
}
