/*
 * Arena screen controller: on start it asks the battle strategy for the top fighters and fills the
 * top-ten list when the TopFightersReceived event arrives. Fighting the shown opponent disables
 * the fight button and sends a battle invite, unless the pet lacks energy, in which case an energy
 * purchase opens. Purchase outcome events and a missing connection turn the button back on.
 */
using System;
using Games.BattleForNiria.Common;

public class UIArenaController : UIRiggingViewController
{
    public ArenaLobbyView arenaLobbyView;
    public TopTenView topTenList;

    protected override void Start()
    {
        base.Start();
        GetTopFighters();
    }

    /// <summary>
    /// OnEnable runs before Start, so this handler is subscribed before GetTopFighters sends its
    /// request; OnDisable removes the same three handlers.
    /// </summary>
    protected void OnEnable()
    {
        BattleStrategy.TopFightersReceived += BattleStrategy_TopFightersReceived;
        PurchaseManager.PurchaseCanceled += PurchaseManager_PurchaseCanceled;
        PurchaseManager.PurchaseSuccess += PurchaseManager_PurchaseSuccess;
    }

    protected void OnDisable()
    {
        BattleStrategy.TopFightersReceived -= BattleStrategy_TopFightersReceived;
        PurchaseManager.PurchaseCanceled -= PurchaseManager_PurchaseCanceled;
        PurchaseManager.PurchaseSuccess -= PurchaseManager_PurchaseSuccess;
    }

    public void FightWithRandomPet()
    {
        iPetLogger.Log( iPetLogger.LogTypes.Domain, "Inviting {0} to battle", arenaLobbyView.enemy.UserId );
        GoogleAnalyticsHelper.Instance.LogPage( "Arena.Fight" );
        // The fight button stays disabled until a purchase ends with success or cancel, or the
        // invite finds no connection; a battle invite that goes through does not enable it here.
        arenaLobbyView.fightButton.controlIsEnabled = false;
        InviteToBattle( arenaLobbyView.enemy.UserId );
        SoundPlayer.PlaySound( "ButtonClick" );
    }

    public void FindNext()
    {
        arenaLobbyView.GetNextUser();
        SoundPlayer.PlaySound( "ButtonClick" );
    }

    private void PurchaseManager_PurchaseCanceled( object sender, EventArgs e )
    {
        arenaLobbyView.fightButton.controlIsEnabled = true;
    }

    private void PurchaseManager_PurchaseSuccess( object sender, EventArgs e )
    {
        arenaLobbyView.fightButton.controlIsEnabled = true;
    }

    private void InviteToBattle( string userId )
    {
        LevelDependentStatsConfig levelDependentStatsConfig = Game.Configuration.LevelDependentStatsConfig;
        // The energy cost is indexed by level minus one: a level 3 pet needs at least
        // BattleEnergyFlow[2].
        if (Game.MyPet.Energy < levelDependentStatsConfig.BattleEnergyFlow[Game.MyPet.Level - 1])
        {
            // The fight button is left disabled here; the PurchaseCanceled or PurchaseSuccess
            // handler enables it again.
            PurchaseManager.Instance.BuyEnergy();
            PetPhrasesController.EnqeuePhrase( PhraseType.NotEnoughEnergy );
            return;
        }

        BattleStrategy battleStrategy = PhotonServer.Instance.GetStrategy<BattleStrategy>();

        // No strategy means no connection, so the invite is dropped and the fight button freed.
        if (battleStrategy != null)
        {
            battleStrategy.InviteToBattle( userId );
        }
        else
        {
            arenaLobbyView.fightButton.controlIsEnabled = true;
        }
    }

    private void GetTopFighters()
    {
        BattleStrategy battleStrategy = PhotonServer.Instance.GetStrategy<BattleStrategy>();

        // With no strategy the request is skipped and the top-ten list stays as it is.
        if (battleStrategy != null)
        {
            battleStrategy.GetTopFighters();
        }
    }

    private void BattleStrategy_TopFightersReceived( object sender, TopFightersReceivedEventArgs e )
    {
        topTenList.InitializeLists( e.DayScores, e.TotalScores );
    }
}
