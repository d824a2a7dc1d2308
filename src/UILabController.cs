using UnityEngine;

/// <summary>
/// Lab hub: charges energy before opening crafting and opens the mini-game without charging here.
/// </summary>
public class UILabController : UIRiggingViewController
{

    #region Panel movement handlers

    /// <summary>
    /// Вызывается при нажатии кнопки перехода к крафту предметов.
    /// </summary>
    public void GoToCrafting()
    {
		// Проверяем, хватает ли энергии для перехода
        int energyToSpend = Game.Configuration.LevelDependentStatsConfig.CraftEnergyFlow[Game.MyPet.Level - 1];
		// Index is level minus one, so level 1 reads entry 0 and a level above the table's length
		// throws.
		if (Game.MyPet.Energy < energyToSpend)
		{
			// Not enough energy: offers a purchase and the pet says a phrase, and no energy is
			// spent.
			BaseGenericSingleton<PurchaseManager>.Instance.BuyEnergy();
			PetPhrasesController.EnqeuePhrase(PhraseType.NotEnoughEnergy);
		}
		else
		{
			// Energy is taken before the location changes.
			Game.MyPet.Energy -= energyToSpend;

			LocationManager.ChangeLocation(LocationNames.LabCraft, false);
		}
        SoundPlayer.PlaySound("ButtonClick");
    }

    /// <summary>
    /// Вызывается при нажатии кнопки перехода к мини игре.
    /// </summary>
    public void GoToMiniGame()
    {
        LocationManager.ChangeLocation(LocationNames.LabMiniGame, false);

        SoundPlayer.PlaySound("ButtonClick");
    }

    #endregion
}
