/*
 * Drives the recipe book screen. It fills a scroll list with one entry per recipe and, on
 * selection, shows either the two source item icons (recipe already known) or a price and buy
 * button (recipe not known). Buying goes through PurchaseManager, and the outcome arrives as
 * RecipeBought or CantBuyRecipe from PetUpdateStrategy, or as PurchaseCanceled. Each of these
 * outcomes re-enables the buy button's collider. Event subscriptions last only while the component
 * is enabled.
 */
using System.Collections.Generic;

using UnityEngine;

using games.BattleForNiria.Client.Networking;

public class BookRecipiesController : MonoBehaviour
{
    [SerializeField]
    private UIScrollList scroolList;

    [SerializeField]
    private GameObject recipieItemPrefab;

    [SerializeField]
    private GameObject infoGroup;

    [SerializeField]
    private GameObject coin;

    [SerializeField]
    private GameObject diamond;

    [SerializeField]
    private GameObject purchaseGroup;

    [SerializeField]
    private Transform firstItemPosition;

    [SerializeField]
    private Transform secondItemPosition;

    [SerializeField]
    private SpriteText descriptionLabel;

    [SerializeField]
    private SpriteText priceLabel;

    [SerializeField]
    private UIButton buyButton;

    /// <summary>
    /// Maps a recipe id to its list entry. Dictionary.Add throws if two recipes share an id.
    /// </summary>
    private Dictionary<string, RecipeListItem> recipeListItems = new Dictionary<string, RecipeListItem>();

    private List<RecipeItem> recipies;

    /// <summary>
    /// The highlighted entry. It is null only until Initialize selects the first recipe.
    /// </summary>
    private RecipeListItem selectedRecipe;

    /// <summary>
    /// Icons shown in the info group. They are destroyed and created again on each ShowRecipeInfo
    /// call.
    /// </summary>
    private GameObject firstIcon;
    private GameObject secondIcon;

    protected void Start()
    {
        this.Initialize();

        // The button finds BuyButtonHandler by its name string, so renaming that method breaks the
        // button without a compile error.
        this.buyButton.scriptWithMethodToInvoke = this;
        this.buyButton.methodToInvoke = "BuyButtonHandler";
    }

    protected void OnEnable()
    {
        PetUpdateStrategy.RecipeBought += PetUpdateStrategy_RecipeBought;
        PetUpdateStrategy.CantBuyRecipe += PetUpdateStrategy_CantBuyRecipe;
        PurchaseManager.PurchaseCanceled += this.OnPurchaseCanceled;
    }

    protected void OnDisable()
    {
        PetUpdateStrategy.RecipeBought -= PetUpdateStrategy_RecipeBought;
        PetUpdateStrategy.CantBuyRecipe -= PetUpdateStrategy_CantBuyRecipe;
        PurchaseManager.PurchaseCanceled -= this.OnPurchaseCanceled;
    }

    /// <summary>
    /// Removes the previous highlight before setting the new one, and updates the description in
    /// both branches. Selecting the same entry again is harmless; UpdateSelectedRecipe uses it to
    /// refresh the view.
    /// </summary>
    public void SelectRecipe(RecipeListItem listItem)
    {
        if (this.selectedRecipe != null)
        {
            this.selectedRecipe.Highlight(false);
        }

        listItem.Highlight(true);
        this.selectedRecipe = listItem;

        if (Game.MyPet.HasRecipe(listItem.recipeItem.Recipe))
        {
            this.ShowRecipeInfo(listItem.recipeItem.Recipe);
        }
        else
        {
            this.ShowPurchaseInfo(listItem.recipeItem);
        }

        this.descriptionLabel.Text = listItem.recipeItem.Description;
    }

    protected void BuyButtonHandler()
    {
        if (this.selectedRecipe != null)
        {
            // Builds the purchase from the selected recipe's cost, name and id, and passes the
            // pet's current balance with it.
            var p = new RecipePurchase(this.selectedRecipe.recipeItem.Cost,
                                       this.selectedRecipe.recipeItem.Name, this.selectedRecipe.recipeItem.Id);
            PurchaseManager.Instance.BuyProduct(p, Game.MyPet.Balance, true);
            // The collider is disabled to block repeated clicks while the purchase is pending; it
            // is enabled again on purchase success, refusal or cancel.
            this.buyButton.collider.enabled = false;
        }
    }

    /// <summary>
    /// Reads the entry for recipies[0], so the recipe list must hold at least one recipe; the first
    /// recipe starts selected.
    /// </summary>
    private void Initialize()
    {
        this.recipies = ItemsFactory.Recipies;
        for (int i = 0; i < this.recipies.Count; i++)
        {
            this.scroolList.AddItem(this.CreateRecipieItem(this.recipies[i]));
        }

        this.SelectRecipe(this.recipeListItems[this.recipies[0].Id]);
    }

    /// <summary>
    /// Loads the resource at "Items/" plus the recipe id and parents it to the list entry at z -1.
    /// The loaded object gets a box collider, added if it has none, sized 285 by 75 and shifted 110
    /// along x.
    /// </summary>
    private GameObject CreateRecipieItem(RecipeItem recipeItem)
    {
        var listItem = (GameObject)Instantiate(this.recipieItemPrefab);
        var resultItemObj = (GameObject)Instantiate(Resources.Load("Items/" + recipeItem.Id));
        var listItemInfo = listItem.GetComponent<RecipeListItem>();

        listItemInfo.Highlight(false);
        listItemInfo.controller = this;
        listItemInfo.recipeItem = recipeItem;
        listItemInfo.title.Text = recipeItem.Name;
        this.recipeListItems.Add(recipeItem.Id, listItemInfo);

        resultItemObj.transform.parent = listItem.transform;
        resultItemObj.transform.localPosition = new Vector3(0, 0, -1);
        var collider = resultItemObj.GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = resultItemObj.AddComponent<BoxCollider>();
        }

        collider.center = new Vector3(110f, 0f, 0f);
        collider.size = new Vector3(285f, 75f, 0f);
        return listItem;
    }

    /// <summary>
    /// Disables the buy button and loads icons for the first two source item ids. A recipe with
    /// fewer than two source ids throws here.
    /// </summary>
    private void ShowRecipeInfo(Recipe recipe)
    {
        this.purchaseGroup.SetActiveRecursively(false);
        this.infoGroup.SetActiveRecursively(true);
        this.buyButton.controlIsEnabled = false;

        if (this.firstIcon != null)
        {
            Destroy(this.firstIcon);
        }

        if (this.secondIcon != null)
        {
            Destroy(this.secondIcon);
        }

        this.firstIcon = (GameObject)Instantiate(Resources.Load("Items/" + recipe.SourceItemIds[0]));
        this.secondIcon = (GameObject)Instantiate(Resources.Load("Items/" + recipe.SourceItemIds[1]));

        this.firstIcon.transform.parent = this.firstItemPosition;
        this.secondIcon.transform.parent = this.secondItemPosition;
        this.firstIcon.transform.localPosition = new Vector3(0, 0, -1);
        this.secondIcon.transform.localPosition = new Vector3(0, 0, -1);
    }

    /// <summary>
    /// Shows the virtual price with the coin when it is above zero, and otherwise the real price
    /// with the diamond. If both are zero, the label and icons keep their previous state.
    /// </summary>
    private void ShowPurchaseInfo(RecipeItem recipeItem)
    {
        this.infoGroup.SetActiveRecursively(false);
        this.purchaseGroup.SetActiveRecursively(true);
        this.buyButton.controlIsEnabled = true;

        if (recipeItem.Cost.Virtual > 0)
        {
            this.priceLabel.Text = recipeItem.Cost.Virtual.ToString();
            this.coin.SetActiveRecursively(true);
            this.diamond.SetActiveRecursively(false);
        }
        else if (recipeItem.Cost.Real > 0)
        {
            this.priceLabel.Text = recipeItem.Cost.Real.ToString();
            this.coin.SetActiveRecursively(false);
            this.diamond.SetActiveRecursively(true);
        }
    }

    private void UpdateSelectedRecipe()
    {
        this.SelectRecipe(this.selectedRecipe);
    }

    /// <summary>
    /// The recipe and balance are stored on the pet before the refresh, so SelectRecipe now finds
    /// the recipe known and switches to the info view.
    /// </summary>
    private void PetUpdateStrategy_RecipeBought(object sender, RecipeBoughtEventArgs e)
    {
        Game.MyPet.AddRecipe(e.Recipe);
        Game.MyPet.SetBalance(e.Balance);
        SavesManager.SavePet(e.ServerTimestamp);


        PetPhrasesController.EnqeuePhrase(PhraseType.LearnedRecipe);
        this.UpdateSelectedRecipe();
        
        this.buyButton.collider.enabled = true;
    }

    private void OnPurchaseCanceled(object sender, System.EventArgs args)
    {
        this.buyButton.collider.enabled = true;
    }

    /// <summary>
    /// A refused purchase enables the buy button again, as a canceled one does.
    /// </summary>
    private void PetUpdateStrategy_CantBuyRecipe(object sender, System.EventArgs e)
    {
        var d = new MessageBoxInfo(LocalizedData.GetString("Code.BookRecipiesController.CantBuyRecipie"));
        MessageBox.Show(d);

        this.buyButton.collider.enabled = true;
    }
}
