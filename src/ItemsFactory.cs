/*
 * Builds items by id from the game's item configuration, returning each table entry's Clone rather
 * than the entry itself, and lists the configured recipes.
 */
using System.Collections.Generic;
using System.Linq;

public class ItemsFactory
{
	/// <summary>
	/// Gets an item from the config and clone it
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public static Item GetItemByID(string id)
	{
		// Empty ids are rejected by the assert before any lookup.
		AssertUtils.NotEmpty( id, "id" );
		
		ItemsConfig itemsConfig = Game.Configuration.ItemsConfig;

		// Tables are searched in the order rig, chest, recipe, elixir; an id present in several
		// tables resolves to the first match, and an id in none gives null.
		if(itemsConfig.RigItems.ContainsKey(id))
			return itemsConfig.RigItems[id].Clone() as RigItem;

		if(itemsConfig.ChestItems.ContainsKey(id))
			return itemsConfig.ChestItems[id].Clone() as ChestItem;

		if(itemsConfig.RecipeItems.ContainsKey(id))
			return itemsConfig.RecipeItems[id].Clone() as RecipeItem;

		if(itemsConfig.ElixirItems.ContainsKey(id))
			return itemsConfig.ElixirItems[id].Clone() as ElixirItem;

		return null;
	}
	
    public static RigItem GetRigItemByID(string id)
	{
		AssertUtils.NotEmpty( id, "id" );

		ItemsConfig itemsConfig = Game.Configuration.ItemsConfig;

        if (itemsConfig.RigItems.ContainsKey(id))
            return itemsConfig.RigItems[id].Clone() as RigItem;

		return null;
	}

	/// <summary>
	/// Recipe and elixir items are also found here, checked after chest items; returning them as
	/// ChestItem requires both to convert implicitly to it.
	/// </summary>
	public static ChestItem GetChestItemByID(string id)
	{
		AssertUtils.NotEmpty( id, "id" );

		ItemsConfig itemsConfig = Game.Configuration.ItemsConfig;
        
		if (itemsConfig.ChestItems.ContainsKey(id))
            return itemsConfig.ChestItems[id].Clone() as ChestItem;
        if (itemsConfig.RecipeItems.ContainsKey(id))
            return itemsConfig.RecipeItems[id].Clone() as RecipeItem;
        if (itemsConfig.ElixirItems.ContainsKey(id))
            return itemsConfig.ElixirItems[id].Clone() as ElixirItem;
        
		return null;
	}
	
	/// <summary>
	/// Gets the all recipes from the config
	/// </summary>
	/// <value>
	/// List of recipes
	/// </value>
	public static List<RecipeItem> Recipies
	{
		get
		{
			// Builds a new list of the config's recipe entries on each read; the entries are not
			// cloned.
			return Game.Configuration.ItemsConfig.RecipeItems.Values.ToList();
		}
	}
}
