using System.Collections.Generic;

public class CraftingConfig
{
    public List<CraftingRule> CraftingRules { get; set; }

    /// <summary>
    /// Returns the rule with the same source ids in any order, or null. Rule ids are sorted on
    /// load; the argument is left unchanged.
    /// </summary>
    public CraftingRule FindRule(List<string> sourceItemIds)
    {
        var sortedIds = new List<string>(sourceItemIds);
        sortedIds.Sort();

        foreach (CraftingRule rule in CraftingRules)
        {
            if (rule.SourceItemIds.Count != sortedIds.Count)
            {
                continue;
            }

            bool equal = true;
            for (int i = 0; i < sortedIds.Count; i++)
            {
                if (rule.SourceItemIds[i] != sortedIds[i])
                {
                    equal = false;
                    break;
                }
            }

            if (equal)
            {
                return rule;
            }
        }

        return null;
    }
}
