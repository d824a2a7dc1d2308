/*
 * Game-side operations for the timed lab match-3 mini-game. Each swap or power use fires
 * LabOperationPerformed and lets the location's Match3Controller resolve the move. It then adds
 * that turn's per-colour counts to the location's running totals and clears the turn stats. When
 * the timer ends, the totals are summed into TotalStones and sent to the server. A saved-results
 * or empty-result reply ends the game with a message box and resets TotalStones to -1, so
 * TotalStones is non-negative only while a sent result awaits its reply.
 */
using System;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;

public class LabMatch3Controller : IDisposable, IMatch3Operations
{
    private LabMiniGameLocation location;

    /// <summary>
    /// Must be created while a LabMiniGameLocation is current, or the cast throws; with no current
    /// location the field stays null. It subscribes to static events, so Dispose must be called to
    /// release this instance.
    /// </summary>
    public LabMatch3Controller()
    {
        if (Game.CurrentLocation != null)
        {
            this.location = (LabMiniGameLocation)Game.CurrentLocation;
        }

        // -1 means no result is pending; LabMiniGameLocation.CheckDisconnecting relies on this.
        this.TotalStones = -1;

        LabStrategy.GameResultsSaved += LabStrategy_GameResultsSaved;
        LabStrategy.EmptyResultReceived += this.LabStrategy_EmptyResultReceived;
        Match3Timer.TimeEnds += this.Match3Timer_TimeEnds;
    }

    public static event EventHandler<EventArgs> LabOperationPerformed;

    public int TotalStones
    {
        get;
        private set;
    }

    public void Dispose()
    {
        LabStrategy.GameResultsSaved -= LabStrategy_GameResultsSaved;
        Match3Timer.TimeEnds -= this.Match3Timer_TimeEnds;
        LabStrategy.EmptyResultReceived -= this.LabStrategy_EmptyResultReceived;
    }

    public void CollectObjects(Point firstItem, Point secondItem)
    {
        AssertUtils.NotNull(firstItem, "firstItem");
        AssertUtils.NotNull(secondItem, "secondItem");

        // The event fires before the board changes.
        this.OnLabOperationPerformed(EventArgs.Empty);

        //Swap to check matchings
        this.location.Match3Controller.Swap(firstItem, secondItem);

        //Save total number of collected objects
        this.location.TotalCollected[Match3ItemType.Red] += this.location.Match3Controller.TurnCollected[Match3ItemType.Red];
        this.location.TotalCollected[Match3ItemType.Green] += this.location.Match3Controller.TurnCollected[Match3ItemType.Green];
        this.location.TotalCollected[Match3ItemType.Blue] += this.location.Match3Controller.TurnCollected[Match3ItemType.Blue];
        this.location.TotalCollected[Match3ItemType.Skull] += this.location.Match3Controller.TurnCollected[Match3ItemType.Skull];
        this.location.TotalCollected[Match3ItemType.Yellow] += this.location.Match3Controller.TurnCollected[Match3ItemType.Yellow];

        // The turn stats are cleared after copying so the next move does not count this turn's
        // stones twice. For example, a swap collecting 3 red and 4 blue adds 3 and 4 to the red
        // and blue totals.
        this.location.Match3Controller.ResetStats();
    }

    public void RequestNewGrid()
    {
        var generator = new LabMatch3GridGenerator();

        var newGrid = generator.GenerateGrid(this.location.Match3GridWidth, this.location.Match3GridHeight);

        this.location.Match3Controller.SetNewGrid(newGrid);
    }

    public void SendMessage(string text)
    {
    }

    public void UsePower(IPower power, ContextData context)
    {
        AssertUtils.NotNull(power, "power");
        AssertUtils.NotNull(context, "context");

        this.OnLabOperationPerformed(EventArgs.Empty);

        // TurnCollected is read after the power applies, then copied and cleared exactly as in
        // CollectObjects.
        power.Apply(context);

        //Save total number of collected objects
        this.location.TotalCollected[Match3ItemType.Red] += this.location.Match3Controller.TurnCollected[Match3ItemType.Red];
        this.location.TotalCollected[Match3ItemType.Green] += this.location.Match3Controller.TurnCollected[Match3ItemType.Green];
        this.location.TotalCollected[Match3ItemType.Blue] += this.location.Match3Controller.TurnCollected[Match3ItemType.Blue];
        this.location.TotalCollected[Match3ItemType.Skull] += this.location.Match3Controller.TurnCollected[Match3ItemType.Skull];
        this.location.TotalCollected[Match3ItemType.Yellow] += this.location.Match3Controller.TurnCollected[Match3ItemType.Yellow];

        this.location.Match3Controller.ResetStats();
    }

    /// <summary>
    /// Resends the last computed TotalStones; the location calls this when re-entering the lab with
    /// a result still pending.
    /// </summary>
    public void TrySendMatch3ResultAgain()
    {
        PhotonServer.Instance.GetStrategy<LabStrategy>().TrySendMatch3Result(TotalStones);
    }

    protected virtual void OnLabOperationPerformed(EventArgs args)
    {
        if (LabOperationPerformed != null)
        {
            LabOperationPerformed(this, args);
        }
    }

    private void LabStrategy_GameResultsSaved(object sender, LabMatch3EndedEventArgs e)
    {
        // Applies the server-granted experience, money and optional item to the pet, then saves
        // with the server timestamp before showing the result.
        Game.MyPet.TotalExperience += e.Experience;
        Game.MyPet.AddMoney(e.Money);

        if (e.Item != null)
        {
            Game.MyPet.AddItem(e.Item);
        }

        SavesManager.SavePet(e.ServerTimestamp);

        var messageBoxViewData = new MessageBoxShare(
           string.Format(LocalizedData.GetString("Code.LabMach3Controller.MiniGameFinished"),
                                      e.GameResults), null, e.Item, e.Money.Virtual, e.Experience, false);

        this.location.Match3Controller.EndGame(new Match3GameEndedEventArgs() { ViewData = messageBoxViewData, IsImpotrant = true });

        // Reset to -1 so a later re-entry does not resend a result the server has already
        // answered.
        this.TotalStones = -1;
    }

    private void Match3Timer_TimeEnds(object sender, EventArgs e)
    {
        // For example, totals of 5 red, 2 green, 0 blue, 1 skull and 3 yellow give TotalStones 11.
        // That value is sent and kept for resending until a reply resets it.
        this.TotalStones = 0;
        this.TotalStones += this.location.TotalCollected[Match3ItemType.Red];
        this.TotalStones += this.location.TotalCollected[Match3ItemType.Green];
        this.TotalStones += this.location.TotalCollected[Match3ItemType.Blue];
        this.TotalStones += this.location.TotalCollected[Match3ItemType.Skull];
        this.TotalStones += this.location.TotalCollected[Match3ItemType.Yellow];

        PhotonServer.Instance.GetStrategy<LabStrategy>().TrySendMatch3Result(TotalStones);
    }

    private void LabStrategy_EmptyResultReceived(object sender, EventArgs e)
    {
        var messageBoxViewData = new MessageBoxInfo(
            LocalizedData.GetString("Code.LabMach3Controller.MiniGameFinishedZero"),
            false,
            string.Empty);

        this.location.Match3Controller.EndGame(new Match3GameEndedEventArgs() { ViewData = messageBoxViewData, IsImpotrant = true });
        // An empty result also clears the pending marker.
        this.TotalStones = -1;
    }
}
