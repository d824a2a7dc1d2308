/*
 * Bridges the battle networking strategy and the local match-3 battle location. Player actions are
 * accepted only on the client's turn and are sent to the server through the BattleStrategy; the
 * local board and state change only when the server's reply events arrive. Each reply handler
 * first copies health and mana into the location's BattleInfo, then applies the board or power
 * effect, flips the local turn flag when the server's differs, and re-raises a static event for
 * the UI. Win, loss and opponent-offline events end the match-3 game and raise BattleEnded.
 * Dispose detaches the static handlers added in the constructor.
 */
using System;
using System.Linq;

using games.BattleForNiria.Client.Networking;


public class BattleController : IDisposable, IMatch3Operations
{
    /// <summary>
    /// Incremented for each timeout event whose reported turn is not the client's. Reset to zero
    /// whenever the client sends a swap or a power.
    /// </summary>
    private int skippedTurns;

    /// <summary>
    /// Cast from Game.CurrentLocation, so a current location of another type throws
    /// InvalidCastException in the constructor. If there is no current location it stays null, and
    /// methods that read it then throw NullReferenceException.
    /// </summary>
    private BattleLocation location;

    /// <summary>
    /// The BattleStrategy events are static, so these subscriptions keep this instance reachable
    /// until Dispose removes them. A second controller created without disposing the first would
    /// handle every event twice.
    /// </summary>
    public BattleController()
    {
        if (Game.CurrentLocation != null)
        {
            this.location = (BattleLocation)Game.CurrentLocation;
        }

        BattleStrategy.TurnTimeout += this.BattleStrategy_TurnTimeout;
        BattleStrategy.BattleObjectsCollected += this.BattleStrategy_BattleObjectsCollected;
        BattleStrategy.BattleSkillUsed += this.BattleStrategy_BattleSkillUsed;
        BattleStrategy.BattleItemUsed += this.BattleStrategy_BattleItemUsed;
        BattleStrategy.PlayerWinBattle += this.BattleStrategy_PlayerWinBattle;
        BattleStrategy.EnemyPetOfflineInBattle += this.BattleStrategy_EnemyPetOfflineInBattle;
        BattleStrategy.SkillNotAvaliableNow += this.BattleStrategy_SkillNotAvaliableNow;
        BattleStrategy.SkillManaRequired += this.BattleStrategy_SkillManaRequired;
        BattleStrategy.ElixirNotFound += this.BattleStrategy_ElixirNotFound;
        BattleStrategy.ElixirNotAvaliableNow += this.BattleStrategy_ElixirNotAvaliableNow;
        BattleStrategy.BattleGridGenerated += this.BattleStrategy_BattleGridGenerated;
        BattleStrategy.NotYourTurn += this.BattleStrategy_NotYourTurn;
        BattleStrategy.TextMessageReceived += this.BattleStrategy_TextMessageReceived;
    }

    /// <summary>
    /// These events are static, so listeners need no reference to a controller. The sender passed
    /// to them is the controller instance.
    /// </summary>
    public static event EventHandler<EventArgs> BattleOperationPerformed;
    public static event EventHandler<BattleSkillUsedEventArgs> BattleSkillUsed;
    public static event EventHandler<BattleItemUsedEventArgs> BattleItemUsed;
    public static event EventHandler<BattleOperationEventArgs> TurnTimeout;
    public static event EventHandler<BattleObjectsCollectedEventArgs> BattleObjectsCollected;
    public static event EventHandler TurnSwitched;
    public static event EventHandler<TextMessageEventArgs> MessageReceived;
    public static event EventHandler<EventArgs> BattleEnded;

    /// <summary>
    /// Removes exactly the handlers added in the constructor. Any handler added there must also be
    /// removed here.
    /// </summary>
    public void Dispose()
    {
        BattleStrategy.TurnTimeout -= this.BattleStrategy_TurnTimeout;
        BattleStrategy.BattleObjectsCollected -= this.BattleStrategy_BattleObjectsCollected;
        BattleStrategy.BattleSkillUsed -= this.BattleStrategy_BattleSkillUsed;
        BattleStrategy.BattleItemUsed -= this.BattleStrategy_BattleItemUsed;
        BattleStrategy.PlayerWinBattle -= this.BattleStrategy_PlayerWinBattle;
        BattleStrategy.EnemyPetOfflineInBattle -= this.BattleStrategy_EnemyPetOfflineInBattle;
        BattleStrategy.SkillNotAvaliableNow -= this.BattleStrategy_SkillNotAvaliableNow;
        BattleStrategy.SkillManaRequired -= this.BattleStrategy_SkillManaRequired;
        BattleStrategy.ElixirNotFound -= this.BattleStrategy_ElixirNotFound;
        BattleStrategy.ElixirNotAvaliableNow -= this.BattleStrategy_ElixirNotAvaliableNow;
        BattleStrategy.BattleGridGenerated -= this.BattleStrategy_BattleGridGenerated;
        BattleStrategy.NotYourTurn -= this.BattleStrategy_NotYourTurn;
        BattleStrategy.TextMessageReceived -= this.BattleStrategy_TextMessageReceived;
    }

    /// <summary>
    /// Sends the swap without changing the board locally; the board only changes when the
    /// BattleObjectsCollected reply arrives. Calls made outside the client's turn are dropped
    /// without any message.
    /// </summary>
    public void CollectObjects(Point firstItem, Point secondItem)
    {
        if (this.location.IsClientTurn)
        {
            this.skippedTurns = 0;
            this.SendCollectBattleObjectsOperation(firstItem, secondItem);
            this.OnBattleOperationPerformed(EventArgs.Empty);
        }
    }

    public void RequestNewGrid()
    {
        // Uses only the grid cached by BattleStrategy_BattleGridGenerated and sends nothing to the
        // server.
        this.location.Match3Controller.SetNewGrid(this.location.LastGrid);
    }

    /// <summary>
    /// Only ActiveSkill and ElixirItem powers are sent. For any other IPower nothing is sent, but
    /// skippedTurns is still reset and BattleOperationPerformed is still raised.
    /// </summary>
    public void UsePower(IPower power, ContextData context)
    {
        if (this.location.IsClientTurn)
        {
            this.skippedTurns = 0;

            if (power is ActiveSkill)
            {
                this.SendUseSkillOperation((ActiveSkill)power, context);
            }
            else if (power is ElixirItem)
            {
                this.SendUseElixirOperation((ElixirItem)power);
            }

            this.OnBattleOperationPerformed(EventArgs.Empty);
        }
    }

    public void SendMessage(string message)
    {
        // When no BattleStrategy is registered, the message is dropped and no error is shown.
        if (PhotonServer.Instance.GetStrategy<BattleStrategy>() != null)
        {
            PhotonServer.Instance.GetStrategy<BattleStrategy>().SendMessage(message);
        }
    }

    /// <summary>
    /// Every On* method below works the same way: a null check, then the event is invoked with this
    /// controller as sender. Because they are virtual, a subclass can add behavior around the
    /// raise.
    /// </summary>
    protected virtual void OnBattleOperationPerformed(EventArgs args)
    {
        if (BattleOperationPerformed != null)
        {
            BattleOperationPerformed(this, args);
        }
    }

    protected virtual void OnBattleSkillUsed(BattleSkillUsedEventArgs args)
    {
        if (BattleSkillUsed != null)
        {
            BattleSkillUsed(this, args);
        }
    }

    protected virtual void OnBattleItemUsed(BattleItemUsedEventArgs args)
    {
        if (BattleItemUsed != null)
        {
            BattleItemUsed(this, args);
        }
    }

    protected virtual void OnBattleObjectsCollected(BattleObjectsCollectedEventArgs args)
    {
        if (BattleObjectsCollected != null)
        {
            BattleObjectsCollected(this, args);
        }
    }

    protected virtual void OnTurnTimeout(BattleOperationEventArgs args)
    {
        if (TurnTimeout != null)
        {
            TurnTimeout(this, args);
        }
    }

    protected virtual void OnTurnSwitched(EventArgs args)
    {
        if (TurnSwitched != null)
        {
            TurnSwitched(this, args);
        }
    }

    protected virtual void OnTextMessageReceived(TextMessageEventArgs args)
    {
        if (MessageReceived != null)
        {
            MessageReceived(this, args);
        }
    }

    protected virtual void OnBattleEnded(EventArgs args)
    {
        if (BattleEnded != null)
        {
            BattleEnded(this, args);
        }
    }

    /// <summary>
    /// Treats the opponent going offline as a win. Rewards are applied and saved before the end
    /// screen is built, and the share dialog names the enemy pet.
    /// </summary>
    private void BattleStrategy_EnemyPetOfflineInBattle(object sender, PlayerWinBattleEventArgs e)
    {
        this.ApplyWinBattleResults(e);

        var data = new MessageBoxShare(string.Format(LocalizedData.GetString("Code.BattleController.OpponetnLeftYouWin"), this.location.BattleInfo.EnemyPet.Name),
                                       string.Format(LocalizedData.GetString("Code.BattleController.YouWonSocialLabel")),
                                       e.Item,
                                       e.Money.Virtual,
                                       e.Experience, true);

        var args = new Match3GameEndedEventArgs
                       {
                           ViewData = data,
                           IsImpotrant = true
                       };

        this.location.Match3Controller.EndGame(args);
        this.OnBattleEnded(EventArgs.Empty);

        PetPhrasesController.EnqeuePhrase(PhraseType.BattleWin);
    }

    private void BattleStrategy_NotYourTurn(object sender, EventArgs e)
    {
        var dialogData = new MessageBoxInfo(LocalizedData.GetString("Code.BattleController.IsntYourTurn"));
        MessageBox.Show(dialogData);
    }

    /// <summary>
    /// This event arrives for either pet, and comparing e.PetId with the local pet decides win or
    /// loss. Only the win branch applies rewards. Both branches end the match-3 game and raise
    /// BattleEnded.
    /// </summary>
    private void BattleStrategy_PlayerWinBattle(object sender, PlayerWinBattleEventArgs e)
    {
        if (e.PetId == Game.MyPet.Id)
        {
            // If this info about you and you won

            this.ApplyWinBattleResults(e);

            var data = new MessageBoxShare(string.Format(LocalizedData.GetString("Code.BattleController.YouWonAndGet")),
                                           string.Format(LocalizedData.GetString("Code.BattleController.YouWonSocialLabel")),
                                           e.Item,
                                           e.Money.Virtual,
                                           e.Experience, true);

            var args = new Match3GameEndedEventArgs
                           {
                               ViewData = data,
                               IsImpotrant = true
                           };

            PetPhrasesController.EnqeuePhrase(PhraseType.BattleWin);
            this.location.Match3Controller.EndGame(args);
        }
        else
        {
            // If enemy of you won

            var dialogData = new MessageBoxInfo(string.Format(LocalizedData.GetString("Code.BattleController.YouveLostBattle"), this.location.BattleInfo.EnemyPet.Name));

            var args = new Match3GameEndedEventArgs
                           {
                               ViewData = dialogData,
                               IsImpotrant = true
                           };

            PetPhrasesController.EnqeuePhrase(PhraseType.BattleFail);
            this.location.Match3Controller.EndGame(args);
        }

        OnBattleEnded(EventArgs.Empty);
    }

    private void BattleStrategy_TextMessageReceived(object sender, TextMessageEventArgs e)
    {
        this.OnTextMessageReceived(e);
    }

    private void BattleStrategy_BattleGridGenerated(object sender, GridGeneratedEventArgs e)
    {
        // Only caches the grid. The board is not redrawn until RequestNewGrid is called.
        this.location.LastGrid = e.BattleGrid;
    }

    /// <summary>
    /// This is the server's confirmation of a swap made by either side. If the server's turn flag
    /// differs from the local one, the turn flips, which also clears IsOvertravel; if it matches,
    /// the mover keeps the turn. Example: the client swaps while the local IsClientTurn is true; a
    /// reply of false calls SwitchTurn, and a reply of true sets IsOvertravel so the client moves
    /// again.
    /// </summary>
    private void BattleStrategy_BattleObjectsCollected(object sender, BattleObjectsCollectedEventArgs e)
    {
        this.SetBattleInfo(e);
        this.location.Match3Controller.Swap(e.First, e.Second);

        if (e.IsClientTurn != this.location.IsClientTurn)
        {
            this.SwitchTurn();
        }
        else
        {
            this.location.IsOvertravel = true;
        }

        this.OnBattleObjectsCollected(e);
    }

    private void BattleStrategy_TurnTimeout(object sender, BattleOperationEventArgs e)
    {
        this.SetBattleInfo(e);

        // Counts only timeouts after which the turn is not the client's.
        if (!e.IsClientTurn)
        {
            this.skippedTurns += 1;
        }

        // Unlike the swap handler, an unchanged turn flag here does not set IsOvertravel.
        if (e.IsClientTurn != this.location.IsClientTurn)
        {
            this.SwitchTurn();
        }

        this.OnTurnTimeout(e);
    }

    private void BattleStrategy_BattleSkillUsed(object sender, BattleSkillUsedEventArgs e)
    {
        this.SetBattleInfo(e);
        // Skills used by either side are applied locally with the server-sent context.
        this.ApplySkill(e.ActiveSkill, e.ContextData);

        if (e.IsClientTurn != this.location.IsClientTurn)
        {
            this.SwitchTurn();
        }

        this.OnBattleSkillUsed(e);
    }

    private void BattleStrategy_BattleItemUsed(object sender, BattleItemUsedEventArgs e)
    {
        this.SetBattleInfo(e);

        // Only the local pet's item is applied and saved. An enemy's item only updates BattleInfo
        // and the turn.
        if (e.PetId == Game.MyPet.Id)
        {
            this.UseBattleItem(e.Item);
            SavesManager.SavePet(e.ServerTimestamp);
        }

        if (e.IsClientTurn != this.location.IsClientTurn)
        {
            this.SwitchTurn();
        }

        this.OnBattleItemUsed(e);
    }

    private void BattleStrategy_SkillNotAvaliableNow(object sender, EventArgs e)
    {
        var dialogData = new MessageBoxInfo(LocalizedData.GetString("Code.BattleController.SkillIsNotReady"));
        MessageBox.Show(dialogData);
    }

    private void BattleStrategy_SkillManaRequired(object sender, EventArgs e)
    {
        var dialogData = new MessageBoxInfo(LocalizedData.GetString("Code.BattleController.NotEnoughManaSkill"));
        MessageBox.Show(dialogData);
    }

    private void BattleStrategy_ElixirNotAvaliableNow(object sender, EventArgs e)
    {
        var dialogData = new MessageBoxInfo(LocalizedData.GetString("Code.BattleController.ElexirIsNotReady"));
        MessageBox.Show(dialogData);
    }

    private void BattleStrategy_ElixirNotFound(object sender, EventArgs e)
    {
        var dialogData = new MessageBoxInfo(LocalizedData.GetString("Code.BattleController.ElixirNotFound"));
        MessageBox.Show(dialogData);
    }

    /// <summary>
    /// Toggles the flag instead of copying the server's value, so a caller must first check that
    /// the local and server flags differ. Each caller in this class does that check.
    /// </summary>
    private void SwitchTurn()
    {
        this.location.IsClientTurn = !this.location.IsClientTurn;
        this.location.IsOvertravel = false;

        this.OnTurnSwitched(new EventArgs());
    }

    /// <summary>
    /// This and the two methods below call the strategy without the null check that SendMessage
    /// makes.
    /// </summary>
    private void SendCollectBattleObjectsOperation(Point first, Point second)
    {
        PhotonServer.Instance.GetStrategy<BattleStrategy>().CollectBattleObjects(first, second);
    }

    private void SendUseSkillOperation(ActiveSkill skill, ContextData context)
    {
        PhotonServer.Instance.GetStrategy<BattleStrategy>().UseBattleSkill(skill, context);
    }

    private void SendUseElixirOperation(ElixirItem elixir)
    {
        PhotonServer.Instance.GetStrategy<BattleStrategy>().UseElixir(elixir);
    }

    /// <summary>
    /// Adds the battle location to the context under "Location" before the check. A skill for which
    /// CanApply returns false is skipped with no message.
    /// </summary>
    private void ApplySkill(Skill skill, ContextData contextData)
    {
        contextData.Set("Location", this.location);

        if (skill.CanApply(contextData))
        {
            skill.Apply(contextData);
        }
    }

    /// <summary>
    /// Builds a fresh context that holds only the local pet, under "PlayerPet". Items therefore get
    /// the pet, not the battle location.
    /// </summary>
    private void UseBattleItem(IPower item)
    {
        ContextData contextData = new ContextData();
        contextData.Set("PlayerPet", Game.MyPet);

        if (item.CanApply(contextData))
        {
            item.Apply(contextData);
        }
    }

    /// <summary>
    /// The server's values overwrite the local ones after every operation. Only the Red, Green and
    /// Blue mana entries are copied, for both sides.
    /// </summary>
    private void SetBattleInfo(BattleOperationEventArgs e)
    {
        this.location.BattleInfo.ClientHealth = e.ClientHealth;
        this.location.BattleInfo.ClientMana[BattleManaTypes.Red] = e.ClientMana[BattleManaTypes.Red];
        this.location.BattleInfo.ClientMana[BattleManaTypes.Green] = e.ClientMana[BattleManaTypes.Green];
        this.location.BattleInfo.ClientMana[BattleManaTypes.Blue] = e.ClientMana[BattleManaTypes.Blue];
        this.location.BattleInfo.EnemyHealth = e.EnemyHealth;
        this.location.BattleInfo.EnemyMana[BattleManaTypes.Red] = e.EnemyMana[BattleManaTypes.Red];
        this.location.BattleInfo.EnemyMana[BattleManaTypes.Green] = e.EnemyMana[BattleManaTypes.Green];
        this.location.BattleInfo.EnemyMana[BattleManaTypes.Blue] = e.EnemyMana[BattleManaTypes.Blue];
    }

    /// <summary>
    /// Experience and money are always added, but the item only when one is awarded. The pet is
    /// then saved with the server timestamp. The callers still pass e.Item, which may be null, to
    /// the share dialog.
    /// </summary>
    private void ApplyWinBattleResults(PlayerWinBattleEventArgs e)
    {
        Game.MyPet.TotalExperience += e.Experience;
        Game.MyPet.AddMoney(e.Money);

        if (e.Item != null)
        {
            Game.MyPet.AddItem(e.Item);
        }

        SavesManager.SavePet(e.ServerTimestamp);
    }
}
