using UnityEngine;
using System;

/// <summary>
/// Управляет UI лаборатории, где крафтится еда и зелья.
/// </summary>
public class UILabCraftController : UIRecipesController
{
	public LabCraftingController labCraftingController;

    #region Panel movement handlers

    /// <summary>
    /// Вызывается при нажатии кнопки возвращения в лабораторию.
    /// </summary>
    public void ReturnToLab()
    {
        // Table contents go back to the inventory before leaving, so leftover ingredients are not
        // left behind.
        labCraftingController.ReturnAllItemFromTableToInventory();

        LocationManager.ChangeLocation(LocationNames.Lab, false);
        SoundPlayer.PlaySound("ButtonClick");
    }

    #endregion

    #region BookView Events handlers

    /// <summary>
    /// Передвигает внутреннюю панель, с рецептами в область видимости.
    /// </summary>
    public virtual void ShowRecipes()
    {
        // Clears the table before the recipe book opens.
        labCraftingController.ReturnAllItemFromTableToInventory();

        BookView.ShowBook(1); //МЕТОД РАСЧИТАННЫЙ НА ОДНУ КНИГУ
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Передвигает внутреннюю панель, с рецептами за область видимости.
    /// </summary>
    public virtual void HideRecipes()
    {
        // Hides the recipes by moving them far along z, not by deactivating them.
        craftRecipesController.transform.Translate(0, 0, -1000000, Space.World);

        MoveInPanel();

        // Raised after the panel moves back in.
        OnRecipesClose(new EventArgs());
        SoundPlayer.PlaySound("ButtonClick");
    }
    #endregion
}
