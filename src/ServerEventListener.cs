/*
 * Reacts to events pushed by the networking strategies: it shows dialogs or hints, updates
 * Game.MyPet and then saves the pet with the event's server timestamp. Handlers are attached to
 * static events in OnEnable and removed in OnDisable, so they fire only while this singleton's
 * object is enabled. The award, medal and energy handlers change the pet before calling
 * SavesManager.SavePet. The visit bonus, news and exit handlers do not save the pet.
 */
using UnityEngine;
using System;

public class ServerEventListener : BaseGenericSingleton<ServerEventListener>
{
    void OnEnable()
    {
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.AwardLabGamePlayer += CommonAuthorisedStrategy_AwardLabGamePlayer;
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.AwardBattleFighter += CommonAuthorisedStrategy_AwardBattleFighter;
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.MedalEarned += CommonAuthorisedStrategy_MedalEarned;
		games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.VisitBonusReceived += CommonAuthorisedStrategy_VisitBonusReceived;
		games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.NewsReceived += CommonAuthorisedStrategy_NewsReceived;
		games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.ExitGame += CommonAuthorisedStrategy_ExitGame;
		
        games.BattleForNiria.Client.Networking.PetUpdateStrategy.EnergyPurchased += PetUpdateStrategy_EnergyPurchased;
	}

    /// <summary>
    /// Detaching is needed because the events are static; without it they would keep a reference to
    /// this component after it is disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.AwardLabGamePlayer -= CommonAuthorisedStrategy_AwardLabGamePlayer;
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.AwardBattleFighter -= CommonAuthorisedStrategy_AwardBattleFighter;
        games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.MedalEarned -= CommonAuthorisedStrategy_MedalEarned;
		games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.VisitBonusReceived -= CommonAuthorisedStrategy_VisitBonusReceived;
		games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.NewsReceived -= CommonAuthorisedStrategy_NewsReceived;
		games.BattleForNiria.Client.Networking.CommonAuthorisedStrategy.ExitGame -= CommonAuthorisedStrategy_ExitGame;
		
        games.BattleForNiria.Client.Networking.PetUpdateStrategy.EnergyPurchased -= PetUpdateStrategy_EnergyPurchased;
    }

    /// <summary>
    /// Shows a shareable award dialog and adds the item to the pet when the event carries one; the
    /// pet is saved in either case, even without an item.
    /// </summary>
    void CommonAuthorisedStrategy_AwardLabGamePlayer(object sender, games.BattleForNiria.Client.Networking.LabAwardReceivedEventArgs e)
    {
        if (e.Item != null)
        {
            string title;
            string socialTitle;
			string str_YouInTop10MiniGame = LocalizedData.GetString("Code.ServerEventListener.YouInTop10MiniGame");
			string str_IInTop10MiniGameSocial = LocalizedData.GetString("Code.ServerEventListener.IInTop10MiniGameSocial");
			
            // Daily awards name the award day as a local short date and format points with
            // ToPointsString. Other awards name the month as a title-cased abbreviated month name
            // in the localized culture and pass the raw points.
            if (e.IsDailyAward)
            {
                title = string.Format(str_YouInTop10MiniGame, e.AwardDate.ToLocalTime().ToShortDateString(), e.Points.ToPointsString());
                socialTitle = string.Format(str_IInTop10MiniGameSocial, e.AwardDate.ToLocalTime().ToShortDateString(), e.Points.ToPointsString());
            }
            else
            {
                var month = LocalizedData.CultureInfo.TextInfo.ToTitleCase(e.AwardDate.ToString("MMM", LocalizedData.CultureInfo));
                title = string.Format(str_YouInTop10MiniGame, month, e.Points);
                socialTitle = string.Format(str_IInTop10MiniGameSocial, month, e.Points);
            }

		    var dialog = new MessageBoxShare(title, socialTitle, e.Item, 0, 0, true);
		    MessageBox.Show(dialog, true);

		    Game.MyPet.AddItem(e.Item);
        }

        SavesManager.SavePet(e.ServerTimestamp);
    }

    /// <summary>
    /// Follows the same flow as the lab award but puts the ELO rating in the text and also queues
    /// the RatingFirst pet phrase.
    /// </summary>
    void CommonAuthorisedStrategy_AwardBattleFighter(object sender, games.BattleForNiria.Client.Networking.BattleAwardReceivedEventArgs e)
    {
        if (e.Item != null)
        {
            string title;
            string socialTitle;
			string str_YouInTop10Battle = LocalizedData.GetString("Code.ServerEventListener.YouInTop10Battle");
			string str_IInTop10BattleSocial = LocalizedData.GetString("Code.ServerEventListener.IInTop10BattleSocial");
			
            if (e.IsDailyAward)
            {
                title = string.Format(str_YouInTop10Battle, e.AwardDate.ToLocalTime().ToShortDateString(), e.ELO);
                socialTitle = string.Format(str_IInTop10BattleSocial, e.AwardDate.ToLocalTime().ToShortDateString(), e.ELO); 
            }
            else
            {
                var month = LocalizedData.CultureInfo.TextInfo.ToTitleCase(e.AwardDate.ToString("MMM", LocalizedData.CultureInfo));
                title = string.Format(str_YouInTop10Battle, month, e.ELO);
                socialTitle = string.Format(str_IInTop10BattleSocial, month, e.ELO); 
            }

		    var dialog = new MessageBoxShare(title, socialTitle, e.Item, 0, 0, true);
		    MessageBox.Show(dialog, true);
            
		    Game.MyPet.AddItem(e.Item);

		    PetPhrasesController.EnqeuePhrase(PhraseType.RatingFirst);
        }

        SavesManager.SavePet(e.ServerTimestamp);
    }

    /// <summary>
    /// For each medal, builds an effects text by appending only the non-zero stat bonuses, then
    /// shows a dialog and adds the medal. For example, Attack 2 and Health 5 give the improve
    /// prefix followed by the attack and health entries. The event's balance is applied after all
    /// medals, and then the pet is saved.
    /// </summary>
    void CommonAuthorisedStrategy_MedalEarned(object sender, MedalEarnedEventArgs e)
    {
        foreach(var medal in e.Medals)
		{
			string effets = LocalizedData.GetString("Code.ServerEventListener.MedalImprove");
			if (medal.Effects["Attack"] != 0)
			{
				effets += LocalizedData.GetString("Code.ServerEventListener.MedalAttack") + medal.Effects["Attack"];
			}
			if (medal.Effects["Defence"] != 0)
			{
				effets += LocalizedData.GetString("Code.ServerEventListener.MedalDefence") + medal.Effects["Defence"];
			}
			if (medal.Effects["Health"] != 0)
			{
				effets += LocalizedData.GetString("Code.ServerEventListener.MedalHealth") + medal.Effects["Health"];
			}
			if (medal.Effects["MaxEnergy"] != 0)
			{
				effets += LocalizedData.GetString("Code.ServerEventListener.MedalEnergy") + medal.Effects["MaxEnergy"];
			}
			MessageBoxMedalEarned dialog = new MessageBoxMedalEarned(LocalizedData.GetString("Code.ServerEventListener.MedalEarned"),
				string.Format(LocalizedData.GetString("Code.ServerEventListener.MedalEarnedSocial"),
					medal.Name,effets), medal, 0, 0, true);
			MessageBox.Show(dialog, true);
			Game.MyPet.AddMedal(medal);

		}
        Game.MyPet.SetBalance(e.Balance);

        SavesManager.SavePet(e.ServerTimestamp);
    }

	/// <summary>
	/// Only shows the visit-sequence dialog; nothing is saved.
	/// </summary>
	void CommonAuthorisedStrategy_VisitBonusReceived(object sender, games.BattleForNiria.Client.Networking.VisitBonusReceivedEventArgs e)
	{
		var dialog = new FiveDays(LocalizedData.GetString("Code.ServerEventListener.Reward"), e.VisitSequenceLength);
		MessageBox.Show(dialog, true);
	}

    void CommonAuthorisedStrategy_NewsReceived(object sender, games.BattleForNiria.Client.Networking.NewsReceivedEventArgs e)
    {
        NewsStack.AddNews(e.News);
		NewsStack.SaveNewsData();
		
        PetPhrasesController.EnqeuePhrase(PhraseType.NewsAdded);
    }

	void CommonAuthorisedStrategy_ExitGame(object sender, EventArgs e)
	{
		LocationManager.ExitToStartMenu();
	}

    /// <summary>
    /// Refills energy to the maximum and applies the balance from the event before saving, so both
    /// changes are in the stored record.
    /// </summary>
    void PetUpdateStrategy_EnergyPurchased(object sender, games.BattleForNiria.Client.Networking.EnergyPurchasedEventArgs e)
    {
        TextHint.ShowHint(LocalizedData.GetString("Code.ServerEventListener.EnergyReplenished"));

        Game.MyPet.ChargeMaxEnergy();
        Game.MyPet.SetBalance(e.Balance);

        SavesManager.SavePet(e.ServerTimestamp);
    }
}
