/*
 * Handles battle requests in the lobby, both incoming and outgoing. An incoming request shows a
 * Yes/No dialog from a coroutine that polls its result each frame. An outgoing request shows a
 * Cancel dialog with a countdown. Rejection and confirmation arrive as BattleStrategy events and
 * set flags that these coroutines poll in order to close their dialogs. Accepting needs enough
 * energy for the pet's level, and confirmation deducts that energy and opens the battle location.
 */
using System.Collections;

using UnityEngine;

using games.BattleForNiria.Client.Networking;

public class LobbyController : MonoBehaviour
{
    /// <summary>
    /// Set on rejection and cleared 1.5 seconds later by WaitForSetRejectedFalse. Polling
    /// coroutines and dialogs can see it only during that window.
    /// </summary>
    private bool battleRejected;

    private bool battleConfirmed;

    /// <summary>
    /// The outgoing request dialog, kept so that BattleStrategy_BattleConfirmed can close it.
    /// </summary>
    private MessageBox requestSentBox;

    protected void OnEnable()
    {
        BattleStrategy.BattleRequestReceived += this.BattleStrategy_BattleRequestReceived;
        BattleStrategy.BattleRequestSent += this.BattleStrategy_BattleRequestSent;
        BattleStrategy.BattleConfirmed += this.BattleStrategy_BattleConfirmed;
        BattleStrategy.BattleRejected += this.BattleStrategy_BattleRejected;
    }

    protected void OnDisable()
    {
        BattleStrategy.BattleRequestReceived -= this.BattleStrategy_BattleRequestReceived;
        BattleStrategy.BattleRequestSent -= this.BattleStrategy_BattleRequestSent;
        BattleStrategy.BattleConfirmed -= this.BattleStrategy_BattleConfirmed;
        BattleStrategy.BattleRejected -= this.BattleStrategy_BattleRejected;
    }

    private void BattleStrategy_BattleRequestReceived(object sender, EnemyDataReceivedArgs e)
    {
        string text = string.Format(LocalizedData.GetString("Code.LobbyController.BattleConfirmation"), e.EnemyPet.Name, e.EnemyPet.Level);
        this.StartCoroutine(this.ShowBattleRequestMessageBox(text));
    }

    /// <summary>
    /// Polls once per frame until the user answers. A rejection during the wait closes the dialog
    /// and no answer is sent. BattleEnergyFlow is indexed by Level - 1, so level 1 uses the first
    /// entry. With too little energy the battle is declined and the energy purchase opens.
    /// </summary>
    private IEnumerator ShowBattleRequestMessageBox(string text)
    {
        MessageBoxConfirm confirm = new MessageBoxConfirm(text, MessageBoxButtons.YesNo, LocalizedData.GetString("Code.LobbyController.BattleCancelled"), this.CheckBattleRejected);
        MessageBox message = MessageBox.Show(confirm, true);
        while (message.Result == DialogResult.None)
        {
            if (this.battleRejected)
            {
                message.Close();
                yield break;
            }

            yield return null;
        }

        if (message.Result == DialogResult.Yes)
        {
            var cfg = Game.Configuration.LevelDependentStatsConfig;
            if (Game.MyPet.Energy < cfg.BattleEnergyFlow[Game.MyPet.Level - 1])
            {
                PhotonServer.Instance.GetStrategy<BattleStrategy>().DeclineBattle();
                PetPhrasesController.EnqeuePhrase(PhraseType.NotEnoughEnergy);
                PurchaseManager.Instance.BuyEnergy();
            }
            else
            {
                PhotonServer.Instance.GetStrategy<BattleStrategy>().AcceptBattle();
            }
        }
        else if (message.Result == DialogResult.No)
        {
            PhotonServer.Instance.GetStrategy<BattleStrategy>().DeclineBattle();
        }
    }

    private void BattleStrategy_BattleRequestSent(object sender, System.EventArgs e)
    {
        this.StartCoroutine(this.Countdown());
    }

    /// <summary>
    /// Cancel declines the battle. Example: t starts at 30, so the label shows 30, 29 and so on
    /// once per second, then stays at 0 while the dialog remains open.
    /// </summary>
    private IEnumerator Countdown()
    {
        MessageBoxConfirm confirm = new MessageBoxConfirm(LocalizedData.GetString("Code.LobbyController.RequestSent"), MessageBoxButtons.Cancel, LocalizedData.GetString("Code.LobbyController.BattleCancelled"), this.CheckBattleRejected);
        MessageBox mb = this.requestSentBox = MessageBox.Show(confirm, false);

        int t = 30;
        while (true)
        {
            if (mb.Result == DialogResult.Cancel)
            {
                PhotonServer.Instance.GetStrategy<BattleStrategy>().DeclineBattle();
                yield break;
            }

            mb.Text = LocalizedData.GetString("Code.LobbyController.RequestSent") + "\n" + (t > 0 ? t-- : t);
            // The outgoing request dialog closes here when the other side rejects, and in
            // BattleStrategy_BattleConfirmed when the battle is confirmed.
            if (this.battleRejected || this.battleConfirmed)
            {
                mb.Close();
                yield break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Passed to both confirm dialogs as their rejection check.
    /// </summary>
    private bool CheckBattleRejected()
    {
        return this.battleRejected;
    }

    private void BattleStrategy_BattleRejected(object sender, System.EventArgs e)
    {
        this.battleRejected = true;

        var data = new MessageBoxInfo(LocalizedData.GetString("Code.LobbyController.BattleDeclined"));
        MessageBox.Show(data);

        this.StartCoroutine(this.WaitForSetRejectedFalse());
    }

    private IEnumerator WaitForSetRejectedFalse()
    {
        yield return new WaitForSeconds(1.5f);
        this.battleRejected = false;
    }

    /// <summary>
    /// Energy is deducted only when enough remains; otherwise it is left unchanged rather than
    /// going below zero.
    /// </summary>
    private void BattleStrategy_BattleConfirmed(object sender, BattleConfirmedEventArgs e)
    {
        this.battleConfirmed = true;
        var cfg = Game.Configuration.LevelDependentStatsConfig;
        if (Game.MyPet.Energy >= cfg.BattleEnergyFlow[Game.MyPet.Level - 1])
            Game.MyPet.Energy -= cfg.BattleEnergyFlow[Game.MyPet.Level - 1];
        Debug.Log("PVP=" + cfg.BattleEnergyFlow[Game.MyPet.Level - 1]);
        // The location changes at once, so the Countdown coroutine cannot close its dialog.
        if (this.requestSentBox != null)
            this.requestSentBox.Close();
        
        LocationManager.ChangeLocation(LocationNames.Battle, false, e.Info, e.IsClientTurn);
    }
}
