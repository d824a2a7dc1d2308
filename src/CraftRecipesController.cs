/*
 * Fills a scroll list with one entry for each recipe the pet knows. Each entry is a prefab
 * instance holding icons for two source items and the result item. The list is built in Start and
 * rebuilt from scratch whenever the pet raises RecipeAdded. That subscription exists only while
 * the component is enabled.
 */
using System;
using UnityEngine;

public class CraftRecipesController : MonoBehaviour
{
    public GameObject listItemPrefab;

    public UIScrollList recipeList;

    public SpriteText recipesDescription;

    public Transform iconPivot;

    public float moveToTime;

    private GameObject preview;

    private RecipeListItem selectedItem;

    public void Start()
    {
        this.CreateRecipes();
    }

    protected void OnEnable()
    {
        Game.MyPet.RecipeAdded += this.MyPet_RecipeAdded;
    }

    protected void OnDisable()
    {
        Game.MyPet.RecipeAdded -= this.MyPet_RecipeAdded;
    }

    public void CreateRecipes()
    {
        // Clearing first means a rebuild replaces the old entries rather than adding to them. The
        // rebuild runs on every RecipeAdded event.
        this.recipeList.ClearList(true);

        for (int i = 0; i < Game.MyPet.Recipies.Count; i++)
        {
            RecipeListItem item = this.CreateListItem(Game.MyPet.Recipies[i]);
            this.recipeList.AddItem(item);
        }

        // After all entries are added, the list is scrolled back to the top and the item positions
        // are laid out again.
        this.recipeList.ScrollListTo(0);
        this.recipeList.PositionItems();
    }

    private RecipeListItem CreateListItem(Recipe recipe)
    {
        // The entry is created at the origin, and AddItem on the scroll list then takes charge of
        // where it sits.
        GameObject itemObj = (GameObject)Instantiate(
            this.listItemPrefab, 
            Vector3.zero, 
            Quaternion.identity);

        RecipeListItem item = itemObj.GetComponent<RecipeListItem>();

        // Each recipe needs at least two source Ids. The icon objects are parented to the list
        // item, so clearing the list destroys them with it.
        GameObject item1 = (GameObject)Instantiate(Resources.Load("Items/" + recipe.SourceItemIds[0]));
        GameObject item2 = (GameObject)Instantiate(Resources.Load("Items/" + recipe.SourceItemIds[1]));
        // The third icon is the result item. All three icons get the same local offset of -2 on z,
        // so they stack at the entry's centre.
        GameObject item3 = (GameObject)Instantiate(Resources.Load("Items/" + recipe.ResultItemId));
        item1.transform.parent = itemObj.transform;
        item2.transform.parent = itemObj.transform;
        item3.transform.parent = itemObj.transform;
        item1.transform.localPosition = new Vector3(0, 0, -2);
        item2.transform.localPosition = new Vector3(0, 0, -2);
        item3.transform.localPosition = new Vector3(0, 0, -2);

        return item;
    }

    /// <summary>
    /// The event arguments are ignored, and the whole list is rebuilt rather than only the new
    /// recipe being added.
    /// </summary>
    private void MyPet_RecipeAdded(object sender, EventArgs e)
    {
        this.CreateRecipes();
    }
}
