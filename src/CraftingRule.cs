using System.Collections.Generic;

/// <summary>
/// Two or more source items give one result item for an energy cost.
/// </summary>
public class CraftingRule
{
    public List<string> SourceItemIds { get; set; }
    public string ResultItemId { get; set; }
    public int Energy { get; set; }

    /// <summary>
    /// Orders rules by the id of the item they make.
    /// </summary>
    public class SortByName : IComparer<CraftingRule>
    {
        public int Compare(CraftingRule x, CraftingRule y)
        {
            return string.CompareOrdinal(x.ResultItemId, y.ResultItemId);
        }
    }
}
