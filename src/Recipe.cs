/*
 * Holds a recipe's result id and source ids. The parameterless constructor starts with an empty
 * list, and the other constructor keeps the list it is given.
 */
using System.Collections.Generic;

public class Recipe
{
    public Recipe()
    {
        SourceItemIds = new List<string>();
    }

    public Recipe(string resultItemId, List<string> sourceItemIds)
    {
        ResultItemId = resultItemId;
        SourceItemIds = sourceItemIds;
    }

    public string ResultItemId { get; set; }

    public List<string> SourceItemIds { get; set; }
}
