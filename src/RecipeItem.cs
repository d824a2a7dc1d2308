/// <summary>
/// A chest item carrying a recipe; Clone copies the base fields and shares the same Recipe
/// reference.
/// </summary>
public class RecipeItem : ChestItem
{
    public RecipeItem(RecipeItem other)
        : base(other)
    {
        Recipe = other.Recipe;
    }

    public RecipeItem()
    {
    }

    public Recipe Recipe { get; set; }

    public override object Clone()
    {
        return new RecipeItem(this);
    }
}
