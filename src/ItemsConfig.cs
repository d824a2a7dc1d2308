/*
 * Holds item definitions of four kinds (chest, rig, recipe and elixir), each in its own
 * string-keyed dictionary.
 */
using System.Collections.Generic;

public class ItemsConfig
{
    public Dictionary<string, ChestItem> ChestItems { get; set; }
    public Dictionary<string, RigItem> RigItems { get; set; }
    public Dictionary<string, RecipeItem> RecipeItems { get; set; }
    public Dictionary<string, ElixirItem> ElixirItems { get; set; }
}
