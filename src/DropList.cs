/*
 * Picks an item id by a weighted random roll over the pairs in DropConfig. Each pair maps an id to
 * its share of the chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropList
{
    // Fields

    private readonly DropConfig dropConfig;

    // Constructors

    public DropList(DropConfig dropConfig)
    {
        AssertUtils.NotNull(dropConfig, "dropConfig");

        this.dropConfig = dropConfig;
    }

    // Methods

    public string GetRandomItemId()
    {
        // Running sum of the weights. With weights 0.2 and 0.5, a roll of 0.1 picks the first id
        // and 0.6 the second. A roll of 0.8 passes both and yields null.
        float randomNumber = Random.value;
        float currentSum = 0f;
        foreach (KeyValuePair<string, float> kvp in dropConfig)
        {
            currentSum += kvp.Value;

            if (randomNumber < currentSum)
            {
                return kvp.Key;
            }
        }

        return null;
    }
}
