/*
 * Connects the battle screens to the game server. Public methods turn player actions such as
 * inviting, answering, swapping grid cells, using skills or elixirs and chatting into custom
 * Photon operations. Operation responses go through the base class first and then, by operation
 * code, to a private handler. Server events are dispatched by event code alone. Each handler
 * unpacks the parameter dictionary, converts the DTOs through TypesConverter and the factories,
 * and reports the result only by raising one of the static events through its matching private
 * raiser.
 */
using System;
using System.Collections.Generic;

using ExitGames.Client.Photon;

using Games.BattleForNiria.Common.DataContracts;

using games.BattleForNiria.Client.Networking;

/// <summary>
/// Derives from AuthorisedStrategy, which supplies SendCustomOperation for every outgoing request
/// and a HandleOperationResponse that runs before this class's own dispatch; the class declares no
/// instance fields.
/// </summary>
public class BattleStrategy : AuthorisedStrategy
{
    /// <summary>
    /// Only hands the server connection to the base class; nothing else is set up here.
    /// </summary>
    public BattleStrategy(PhotonServer photonServer) : base(photonServer)
    {
    }

    #region Events

    /// <summary>
    /// Every event is static, so a handler attached once receives raises from every instance of
    /// this class and stays attached until it is removed explicitly.
    /// </summary>
    public static event EventHandler NotYourTurn;

    public static event EventHandler BattleRejected;
    
    public static event EventHandler EnemyPetInBattle;

    public static event EventHandler EnemyPetNotAvailable;

    public static event EventHandler BattleRequestSent;
    
    public static event EventHandler SkillNotAvaliableNow;
    
    public static event EventHandler SkillManaRequired;
    
    public static event EventHandler CantSwapBattleObjects;
    
    public static event EventHandler InvalidBattleObjectsCount;

    public static event EventHandler ElixirNotFound;

    public static event EventHandler ElixirNotAvaliableNow;

    /// <summary>
    /// Shares its argument type with PlayerWinBattle because both are built by CreateWinBattleArgs
    /// from the same parameter keys.
    /// </summary>
    public static event EventHandler<PlayerWinBattleEventArgs> EnemyPetOfflineInBattle;

    /// <summary>
    /// Carries the turn flag plus a health and mana snapshot for both fighters, filled by
    /// InitBattleOperationArgs.
    /// </summary>
    public static event EventHandler<BattleOperationEventArgs> TurnTimeout;

    public static event EventHandler<BattleConfirmedEventArgs> BattleConfirmed;

    public static event EventHandler<BattleSkillUsedEventArgs> BattleSkillUsed;

    public static event EventHandler<BattleItemUsedEventArgs> BattleItemUsed;

    public static event EventHandler<PlayerWinBattleEventArgs> PlayerWinBattle;
    
    public static event EventHandler<GridGeneratedEventArgs> BattleGridGenerated;
    
    public static event EventHandler<EnemyDataReceivedArgs> BattleRequestReceived;

    public static event EventHandler<BattleObjectsCollectedEventArgs> BattleObjectsCollected;

    public static event EventHandler<TextMessageEventArgs> TextMessageReceived;

    public static event EventHandler<TopFightersReceivedEventArgs> TopFightersReceived;

    #endregion Events

    /// <summary>
    /// The base handler runs first for every response, and only then are the five battle operation
    /// codes routed. For any other code this method leaves IsHandled as the base left it.
    /// </summary>
    public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
    {
        base.HandleOperationResponse(operationHandlingData);

        switch (operationHandlingData.OperationResponse.OperationCode)
        {
            case OperationCodes.InviteToBattle:
                this.HandleBattleInviteResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;

            case OperationCodes.UseBattleSkill:
                this.HandleUseBattleSkillResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;

            case OperationCodes.UseElixir:
                this.HandleUseElixirResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;
            case OperationCodes.CollectBattleObjects:
                this.HandleCollectBattleObjectsResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;

            case OperationCodes.GetTopFighters:
                this.HandleGetTopFightersResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;
        }
    }



    /// <summary>
    /// Routes server-pushed battle events purely by event code; each listed code is marked handled
    /// after its handler returns, and any other code leaves IsHandled untouched.
    /// </summary>
    public override void HandleEvent(EventHandlingData eventHandlingData)
    {
        switch (eventHandlingData.EventData.Code)
        {
            case EventCodes.DecideStartBattle:
                this.HandleDecideStartBattleEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.StartBattleRejected:
                this.HandleStartBattleRejectedEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.StartBattleConfirmed:
                this.HandleStartBattleConfirmedEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.BattleTurnTimeout:
                this.HandleBattleTurnTimeoutEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.BattleObjectsCollected:
                this.HandleBattleObjectsCollectedEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.SkillUsedEvent:
                this.HandleBattleSkillUsedEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.ItemUsedEvent:
                this.HandleBattleItemUsedEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.PlayerWinBattle:
                this.HandlePlayerWinBattleEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.EnemyPetOfflineInBattle:
                this.HandleEnemyPetOfflineEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;

            case EventCodes.BattleGridGenerated:
                this.HandleBattleGridGeneratedEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;
            
            case EventCodes.BattleMessageReceive:
                this.HandleBattleMessageEvent(eventHandlingData.EventData);
                eventHandlingData.IsHandled = true;
                break;
        }
    }
    
    #region Outgoing Operations

    /// <summary>
    /// Sends a swap of two grid cells; success is not reported by the response handler but by the
    /// later BattleObjectsCollected event, while refusals come back through
    /// HandleCollectBattleObjectsResponse.
    /// </summary>
    public void CollectBattleObjects(Point first, Point second)
    {
        // Each coordinate is cast to byte, which in an unchecked context keeps only the low 8
        // bits, so coordinates must stay in 0..255. For example, cells (2,3) and (2,4) go out as
        // X1=2, Y1=3, X2=2, Y2=4, well inside the 6-by-6 grid this class builds.
        var swapInfoDTO =
            new BattleObjectsSwapDTO { X1 = (byte)first.x, Y1 = (byte)first.y, X2 = (byte)second.x, Y2 = (byte)second.y };
        var collectParams = new Dictionary<byte, object> { { ParameterCode.FieldSwapInfo, swapInfoDTO } };
        this.SendCustomOperation(OperationCodes.CollectBattleObjects, collectParams);
    }

    /// <summary>
    /// Only the skill id and the converted context are sent; the server answers failures through
    /// HandleUseBattleSkillResponse, and the applied skill returns for both fighters through the
    /// SkillUsedEvent.
    /// </summary>
    public void UseBattleSkill(ActiveSkill skill, ContextData context)
    {
        var contextDTO = TypesConverter.CreateSkillContextDTO(context);

        var useSkillParams = new Dictionary<byte, object> { { ParameterCode.SkillId, skill.Id }, { ParameterCode.ContextData, contextDTO } };
        this.SendCustomOperation(OperationCodes.UseBattleSkill, useSkillParams);
    }

    /// <summary>
    /// Sends just the elixir id through the single-parameter overload; the outcome arrives as
    /// HandleUseElixirResponse for refusals and as ItemUsedEvent when applied.
    /// </summary>
    public void UseElixir(ElixirItem elixir)
    {
        this.SendCustomOperation(OperationCodes.UseElixir, ParameterCode.ItemId, elixir.Id);
    }

    /// <summary>
    /// The user id is sent under the UserName key; the server's verdict on the invitation comes
    /// back in HandleBattleInviteResponse.
    /// </summary>
    public void InviteToBattle(string userId)
    {
        var invitationParams = new Dictionary<byte, object> { { ParameterCode.UserName, userId } };
        this.SendCustomOperation(OperationCodes.InviteToBattle, invitationParams);
    }

    /// <summary>
    /// Accept and decline use the same operation code and differ only in the boolean sent under the
    /// Response key.
    /// </summary>
    public void AcceptBattle()
    {
        var answerParams = new Dictionary<byte, object> { { ParameterCode.Response, true } };
        this.SendCustomOperation(OperationCodes.AnswerInvitation, answerParams);
    }

    /// <summary>
    /// Sends false under the same Response key, through the single-parameter overload.
    /// </summary>
    public void DeclineBattle()
    {
        this.SendCustomOperation(OperationCodes.AnswerInvitation, ParameterCode.Response, false);
    }

    /// <summary>
    /// The tower level is narrowed to a byte, so it must stay within 0..255; in an unchecked
    /// context 300 would wrap to 44.
    /// </summary>
    public void FightWithMob(int towerLevel)
    {
        var battleParams = new Dictionary<byte, object>
                               {
                                   { ParameterCode.FloorLevel, (byte)towerLevel }
                               };
        this.SendCustomOperation(OperationCodes.StartBattleWithMob, battleParams);
    }

    /// <summary>
    /// The text goes under the String key, the same key HandleBattleMessageEvent reads when a
    /// message arrives.
    /// </summary>
    public void SendMessage(string message)
    {
        this.SendCustomOperation(OperationCodes.BattleMessage, ParameterCode.String, message);
    }


    /// <summary>
    /// Needs no parameters; the two ranking lists come back in HandleGetTopFightersResponse.
    /// </summary>
    public void GetTopFighters()
    {
        this.SendCustomOperation(OperationCodes.GetTopFighters);
    }
    
    #endregion

    #region Incoming Operations

    /// <summary>
    /// The log line is written for every return code before the switch, and each known code is
    /// turned into one static event. Each event shows no payload.
    /// </summary>
    private void HandleBattleInviteResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Battle invite sent, waiting for confrimation");

        switch ((OperationReturnCodes) operationResponse.ReturnCode)
        {
            case OperationReturnCodes.OkInvitationSended:
                this.OnBattleRequestSent(new EventArgs());
                break;

            case OperationReturnCodes.InvitedToBattle:
                this.OnEnemyPetInBattle(new EventArgs());
                break;

            case OperationReturnCodes.InvitedPetNotAvaliable:
                this.OnEnemyPetNotAvailable(new EventArgs());
                break;
            // An unrecognised return code only logs a warning and raises no event.
            default:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Unknown Return code recieved for InviteToBattle Operation Responce");
                break;
        }
    }

    /// <summary>
    /// Builds two ranking lists, one from the day's top fighters and one from the overall top
    /// fighters, mapped identically, and raises a single event carrying both.
    /// </summary>
    private void HandleGetTopFightersResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Get Top Fighters Response");

        object fighters;
        // If the TopFighters parameter is absent, nothing is raised at all, so listeners receive
        // no empty result.
        if (operationResponse.Parameters.TryGetValue(ParameterCode.TopFighters, out fighters))
        {
            // A direct cast: a value of any other type throws InvalidCastException out of the
            // response dispatch.
            var battleStatistics = (BattleStatisticsDTO)fighters;

            var dayList = new List<FriendScoreItem>();
            // A null list on the DTO yields an empty list rather than null. For example,
            // DayTopFighters null with three TopFighters entries gives an empty day list and an
            // overall list of three.
            if (battleStatistics.DayTopFighters != null)
            {
                foreach (var item in battleStatistics.DayTopFighters)
                {
                    // The level is not sent by the server; it is derived from the pet's
                    // experience, and the ELO value becomes the displayed score.
                    dayList.Add(new FriendScoreItem
                                    {
                                        PetLevel = Pet.GetLevelByExperience(item.Pet.Experience),
                                        PetName = item.Pet.Nickname,
                                        PetScore = item.ELO,
                                        PetPosition = item.Position,
                                        PetId = item.Pet.Id
                                    });
                }
            }

            var allList = new List<FriendScoreItem>();
            if (battleStatistics.TopFighters != null)
            {
                foreach (var item in battleStatistics.TopFighters)
                {
                    allList.Add(new FriendScoreItem
                                    {
                                        PetLevel = Pet.GetLevelByExperience(item.Pet.Experience),
                                        PetName = item.Pet.Nickname,
                                        PetScore = item.ELO,
                                        PetPosition = item.Position,
                                        PetId = item.Pet.Id
                                    });
                }
            }

            // Raised once with both lists, even when both are empty.
            this.OnTopFightersReceived(new TopFightersReceivedEventArgs(dayList, allList));
        }
    }

    /// <summary>
    /// Each listed refusal is logged as a warning, and every refusal except SkillNotLearned also
    /// raises an event. Return codes not listed, including success, produce nothing here.
    /// </summary>
    private void HandleUseBattleSkillResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handle Use Battle Skill Response");
        
        switch ((OperationReturnCodes)operationResponse.ReturnCode)
        {
            case OperationReturnCodes.SkillRequireMana:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Skill Mana Required");
                this.OnSkillManaRequired();
                break;
            
            case OperationReturnCodes.SkillNotAvaliable:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Skill Not Avaliable Now");
                this.OnSkillNotAvaliableNow();
                break;
            
            // Only logged; no event is raised for this code.
            case OperationReturnCodes.SkillNotLearned:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Skill Not Learned");
                break;
            
            case OperationReturnCodes.NotYourTurn:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Not Your turn");
                this.OnNotYourTurn(EventArgs.Empty);
                break;
        }
    }

    /// <summary>
    /// Same pattern as the skill response: listed refusals are logged and turned into events, and
    /// all other codes are ignored here.
    /// </summary>
    private void HandleUseElixirResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handle Use Elixir Response");

        switch ((OperationReturnCodes)operationResponse.ReturnCode)
        {
            case OperationReturnCodes.ElixirNotFound:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Elixir is not found");
                this.OnElixirNotFound();
                break;

            case OperationReturnCodes.ElixirNotAvaliableNow:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Elixir is not avaliable now");
                this.OnElixirNotAvaliableNow();
                break;

            // The NotYourTurn event is shared by the skill, elixir and swap responses, so its
            // listeners cannot tell which action was refused.
            case OperationReturnCodes.NotYourTurn:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Not Your turn");
                this.OnNotYourTurn(EventArgs.Empty);
                break;
        }
    }

    /// <summary>
    /// Unlike the sibling handlers, ReturnCode is compared against enum values cast to short rather
    /// than being cast to the enum, with the same matching result.
    /// </summary>
    private void HandleCollectBattleObjectsResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Collect Battle Objects Response");
        
        switch (operationResponse.ReturnCode)
        {
            case (short)OperationReturnCodes.CantSwapBattleObjects:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Cant Swap Battle Objects");
                this.OnCantSwapBattleObjects(new EventArgs());
                break;

            case (short)OperationReturnCodes.NotYourTurn:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Not Your turn");
                this.OnNotYourTurn(EventArgs.Empty);
                break;
        }
    }

    #endregion Incoming Operations

    #region Ingoning Events

    /// <summary>
    /// Reads the new board as a flat array of object kinds and reshapes it into a 6-by-6 matrix, so
    /// the array is expected to hold 36 entries.
    /// </summary>
    private void HandleBattleGridGeneratedEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Grid Generated Event");

        const byte FieldKey = ParameterCode.Field;

        object field;
        if (eventData.Parameters.TryGetValue(FieldKey, out field))
        {
            var battleObjectKinds = (BattleObjectKind[])field;

            // The same 6-by-6 size is hard-coded in HandleStartBattleConfirmedEvent, so a
            // different board size needs both places changed together.
            var itemsMatrix = TypesConverter.CreateMatch3Grid(battleObjectKinds, 6, 6);

            this.OnBattleGridGenerated(new GridGeneratedEventArgs(itemsMatrix));
        }
    }

    /// <summary>
    /// An opponent going offline is reported with the same payload as a win, built by
    /// CreateWinBattleArgs.
    /// </summary>
    private void HandleEnemyPetOfflineEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Enemy Pet Offline Event");
        PlayerWinBattleEventArgs eventArgs = this.CreateWinBattleArgs(eventData);

        this.OnEnemyPetOfflineInBattle(eventArgs);
    }

    private void HandlePlayerWinBattleEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Player Win Battle Event");
        PlayerWinBattleEventArgs eventArgs = this.CreateWinBattleArgs(eventData);

        this.OnPlayerWinBattle(eventArgs);
    }

    /// <summary>
    /// SenderId is required, while the timestamp, experience, money and item are each optional.
    /// Missing optional values are left at their defaults, and DateTime.MinValue stands in for the
    /// timestamp.
    /// </summary>
    private PlayerWinBattleEventArgs CreateWinBattleArgs(EventData eventData)
    {
        // Get Pet ID.
        object petId;
        string loserId;
        // A missing SenderId throws InvalidOperationException, which is not caught here and
        // propagates out of HandleEvent before any event is raised.
        if (eventData.Parameters.TryGetValue(ParameterCode.SenderId, out petId))
        {
            loserId = (string)petId;
        }
        else
        {
            throw new InvalidOperationException("Could not get Pet Id from End Battle event data.");
        }

        // Get Server Timestamp
        object serverTimestampObject;
        // The DTO is converted to DateTime through an explicit conversion; without the parameter
        // the value is DateTime.MinValue.
        var serverTimestamp = eventData.Parameters.TryGetValue(ParameterCode.ServerTimestamp, out serverTimestampObject)
                                  ? (DateTime)(DateTimeDTO)serverTimestampObject
                                  : DateTime.MinValue;

        var eventArgs = new PlayerWinBattleEventArgs(loserId, serverTimestamp);

        // Get Experience, if any.
        object experienceObject;
        // Unboxing with (short) succeeds only if the boxed value is exactly a short; any other
        // numeric type throws InvalidCastException.
        if (eventData.Parameters.TryGetValue(ParameterCode.Experience, out experienceObject))
        {
            eventArgs.Experience = (short)experienceObject;
        }

        // Get Money, if any.
        object moneyObject;
        if (eventData.Parameters.TryGetValue(ParameterCode.Money, out moneyObject))
        {
            // The received amount becomes the second constructor argument, with zero passed as the
            // first.
            var money = new Money(0, (short)moneyObject);
            eventArgs.Money = money;
        }

        // Get Item, if any.
        object itemObject;
        // The reward item arrives as an inventory update action and is turned into an item by
        // TypesConverter.
        if (eventData.Parameters.TryGetValue(ParameterCode.InventoryAction, out itemObject))
        {
            var itemDTO = (InventoryUpdateActionDTO)itemObject;
            eventArgs.Item = TypesConverter.InventoryActionToItem(itemDTO);
        }

        return eventArgs;
    }

    /// <summary>
    /// Reports an incoming invitation together with the inviting pet's data, after conversion to an
    /// enemy pet; the player answers with AcceptBattle or DeclineBattle.
    /// </summary>
    private void HandleDecideStartBattleEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Request Received Event");

        // Get Enemy Info.
        object petObject;
        if (eventData.Parameters.TryGetValue(ParameterCode.PetInfo, out petObject))
        {
            var enemyPetDTO = (PetDTO)petObject;
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Battle request received from {0}, waiting for confrimation", enemyPetDTO.Nickname);
            this.OnBattleRequestReceived(new EnemyDataReceivedArgs(TypesConverter.PetDtoToEnemyPet(enemyPetDTO)));
        }
        else
        {
            // Without pet data, the error goes to the Unity console and no event is raised.
            UnityEngine.Debug.LogError("Could not get pet dto from data received");
        }
    }

    /// <summary>
    /// All three parameters must be present for the event to be raised; if any is missing, the
    /// event is dropped silently. The &amp;&amp; chain stops at the first lookup that fails.
    /// </summary>
    private void HandleBattleSkillUsedEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Skill Used Event");

        object isClientTurn;
        object senderId;
        object skillObject;
        if (eventData.Parameters.TryGetValue(ParameterCode.IsClientTurn, out isClientTurn) &&
            eventData.Parameters.TryGetValue(ParameterCode.SenderId, out senderId) &&
            eventData.Parameters.TryGetValue(ParameterCode.UseSkillInfo, out skillObject))
        {
            var useSkillInfo = (UseBattleSkillDTO)skillObject;
            // The skill is rebuilt locally from its id and level through SkillFactory, and the
            // cast throws if the factory returns something other than an ActiveSkill.
            var skill = (ActiveSkill)SkillFactory.CreateSkill(useSkillInfo.Skill.Id, useSkillInfo.Skill.Level);
            var eventArgs = new BattleSkillUsedEventArgs((bool)isClientTurn, (string)senderId, skill);

            // UseBattleSkillDTO is passed where BattleStatsDTO is expected, so it also carries the
            // post-skill health and mana of both fighters.
            this.InitBattleOperationArgs(eventArgs, useSkillInfo);

            // The context received from the server is converted back into client context data, the
            // reverse of the conversion in UseBattleSkill.
            eventArgs.ContextData = TypesConverter.CreateSkillcontext(useSkillInfo.ContextData);

            this.OnBattleSkillUsed(eventArgs);
        }
    }

    /// <summary>
    /// Requires the same turn and sender parameters as the skill event, plus the item info; the
    /// server timestamp is attached only when present.
    /// </summary>
    private void HandleBattleItemUsedEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Item Used Event");

        object isClientTurn;
        object senderId;
        object itemObject;
        if (eventData.Parameters.TryGetValue(ParameterCode.IsClientTurn, out isClientTurn) &&
            eventData.Parameters.TryGetValue(ParameterCode.SenderId, out senderId) &&
            eventData.Parameters.TryGetValue(ParameterCode.UseItemInfo, out itemObject))
        {
            var useItemInfo = (UseBattleItemDTO)itemObject;
            // The item is looked up by id in ItemsFactory, and the cast throws if the id resolves
            // to an item that is not an ElixirItem.
            var item = (ElixirItem)ItemsFactory.GetChestItemByID(useItemInfo.ItemId);
            var eventArgs = new BattleItemUsedEventArgs((bool)isClientTurn, (string)senderId, item);

            this.InitBattleOperationArgs(eventArgs, useItemInfo);

            object serverTimestamp;
            // When the timestamp is absent, ServerTimestamp keeps whatever value
            // BattleItemUsedEventArgs gives it by default.
            if (eventData.Parameters.TryGetValue(ParameterCode.ServerTimestamp, out serverTimestamp))
            {
                eventArgs.ServerTimestamp = (DateTimeDTO)serverTimestamp;
            }

            this.OnBattleItemUsed(eventArgs);
        }
    }

    /// <summary>
    /// Raised when a battle actually begins. It needs both the turn flag and the full battle state,
    /// and it builds the initial BattleInfo from them: both fighters' health and red, green and
    /// blue mana, the enemy pet and the starting grid.
    /// </summary>
    private void HandleStartBattleConfirmedEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Request Confirmed Event");

        object isClientTurn;
        object battleStateObject;

        if (eventData.Parameters.TryGetValue(ParameterCode.IsClientTurn, out isClientTurn) &&
            eventData.Parameters.TryGetValue(ParameterCode.BattleState, out battleStateObject))
        {
            var battleState = (BattleStateDTO)battleStateObject;

            // Fresh dictionaries are filled with exactly three colour keys per fighter, taken from
            // the stone counts.
            var clientMana = new Dictionary<BattleManaTypes, int>();
            var enemyMana = new Dictionary<BattleManaTypes, int>();

            clientMana[BattleManaTypes.Red] = battleState.ClientStats.RedStones;
            clientMana[BattleManaTypes.Green] = battleState.ClientStats.GreenStones;
            clientMana[BattleManaTypes.Blue] = battleState.ClientStats.BlueStones;

            enemyMana[BattleManaTypes.Red] = battleState.EnemyStats.RedStones;
            enemyMana[BattleManaTypes.Green] = battleState.EnemyStats.GreenStones;
            enemyMana[BattleManaTypes.Blue] = battleState.EnemyStats.BlueStones;

            // The grid is reshaped with the same fixed 6-by-6 size used by
            // HandleBattleGridGeneratedEvent.
            var battleInfo = new BattleInfo
            {
                ClientMana = clientMana,
                ClientHealth = battleState.ClientStats.HitPoints,
                EnemyMana = enemyMana,
                EnemyHealth = battleState.EnemyStats.HitPoints,
                EnemyPet = TypesConverter.PetDtoToEnemyPet(battleState.EnemyPet),
                ItemsMartix = TypesConverter.CreateMatch3Grid(battleState.Match3Grid, 6, 6)
            };

            var eventArgs = new BattleConfirmedEventArgs(battleInfo, (bool)isClientTurn);

            this.OnBattleConfirmed(eventArgs);
        }
        else
        {
            // If either parameter is missing, the error goes to the Unity console and no event is
            // raised, so listeners never see a half-built battle.
            UnityEngine.Debug.LogError("Could not get parameters from StartBattleConfirmedEvent");
        }
    }

    /// <summary>
    /// No parameters are read; the event only signals that the invitation was refused.
    /// </summary>
    private void HandleStartBattleRejectedEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Request Rejected Event");

        this.OnBattleRejected(new EventArgs());
    }

    /// <summary>
    /// The turn flag and the collect data are checked separately, each with its own warning, and
    /// the event is raised only when both are present.
    /// </summary>
    private void HandleBattleObjectsCollectedEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Objects Collected Event");

        object isClientTurn;
        if (eventData.Parameters.TryGetValue(ParameterCode.IsClientTurn, out isClientTurn))
        {
            object collectObjects;
            if (eventData.Parameters.TryGetValue(ParameterCode.CollectObjects, out collectObjects))
            {
                var collectObjectsInfo = (CollectBattleObjectsDTO)collectObjects;
                // The swapped cells are rebuilt from the byte coordinates, mirroring
                // CollectBattleObjects; X1=2, Y1=3, X2=2, Y2=4 becomes Points (2,3) and (2,4).
                var eventArgs = new BattleObjectsCollectedEventArgs(
                    (bool)isClientTurn,
                    new Point(collectObjectsInfo.BattleObjectsSwap.X1, collectObjectsInfo.BattleObjectsSwap.Y1),
                    new Point(collectObjectsInfo.BattleObjectsSwap.X2, collectObjectsInfo.BattleObjectsSwap.Y2));
                // CollectBattleObjectsDTO is passed where BattleStatsDTO is expected, so the same
                // message also carries both fighters' health and mana after the swap.
                this.InitBattleOperationArgs(eventArgs, collectObjectsInfo);
                this.OnBattleObjectsCollected(eventArgs);
            }
            else
            {
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Can't get \"BattleObjectsCountDTO\"");
            }
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Can't get \"IsClientTurn\" value");
        }
    }

    /// <summary>
    /// Reports that a turn ran out, with the turn flag and a full stats snapshot; both parameters
    /// are required.
    /// </summary>
    private void HandleBattleTurnTimeoutEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Turn Timeout Event");

        object isClientTurn;
        if (eventData.Parameters.TryGetValue(ParameterCode.IsClientTurn, out isClientTurn))
        {
            object fighterStats;
            if (eventData.Parameters.TryGetValue(ParameterCode.FighterStats, out fighterStats))
            {
                var fighterStatsEntity = (BattleStatsDTO)fighterStats;
                var eventArgs = new BattleOperationEventArgs((bool)isClientTurn);
                this.InitBattleOperationArgs(eventArgs, fighterStatsEntity);
                this.OnTurnTimeout(eventArgs);
            }
            else
            {
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Can't get \"FighterStatsDTO\"");
            }
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Can't get \"IsClientTurn\" value");
        }
    }

    /// <summary>
    /// Copies hit points and the three mana colours for both sides into the args. Writes go through
    /// the dictionary indexers, so ClientMana and EnemyMana must already exist on the args, and
    /// each key is added or overwritten.
    /// </summary>
    private void InitBattleOperationArgs(BattleOperationEventArgs args, BattleStatsDTO dto)
    {
        args.ClientHealth = dto.ClientStats.HitPoints;
        args.ClientMana[BattleManaTypes.Red] = dto.ClientStats.RedStones;
        args.ClientMana[BattleManaTypes.Green] = dto.ClientStats.GreenStones;
        args.ClientMana[BattleManaTypes.Blue] = dto.ClientStats.BlueStones;

        args.EnemyHealth = dto.EnemyStats.HitPoints;
        args.EnemyMana[BattleManaTypes.Red] = dto.EnemyStats.RedStones;
        args.EnemyMana[BattleManaTypes.Green] = dto.EnemyStats.GreenStones;
        args.EnemyMana[BattleManaTypes.Blue] = dto.EnemyStats.BlueStones;
    }

    /// <summary>
    /// Reads the chat text from the same String key that SendMessage writes; a message without it
    /// is ignored without any log line.
    /// </summary>
    private void HandleBattleMessageEvent(EventData eventData)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Battle Message Event");

        const byte StringKey = ParameterCode.String;

        object message;
        if (eventData.Parameters.TryGetValue(StringKey, out message))
        {
            this.OnTextMessageReceived(new TextMessageEventArgs((string)message));
        }
    }

    /// <summary>
    /// Each raiser checks for null because an event with no subscribers holds a null delegate; the
    /// instance itself is passed as the sender even though the event is static.
    /// </summary>
    private void OnTextMessageReceived(TextMessageEventArgs args)
    {
        if (TextMessageReceived != null)
        {
            TextMessageReceived(this, args);
        }
    }

    #endregion Events

    private void OnCantSwapBattleObjects(EventArgs args)
    {
        if (CantSwapBattleObjects != null)
        {
            CantSwapBattleObjects(this, args);
        }
    }

    private void OnInvalidBattleObjectsCount(EventArgs args)
    {
        if (InvalidBattleObjectsCount != null)
        {
            InvalidBattleObjectsCount(this, args);
        }
    }

    private void OnNotYourTurn(EventArgs args)
    {
        if (NotYourTurn != null)
        {
            NotYourTurn(this, args);
        }
    }

    private void OnBattleGridGenerated(GridGeneratedEventArgs args)
    {
        if (BattleGridGenerated != null)
        {
            BattleGridGenerated.Invoke(this, args);
        }
    }

    private void OnEnemyPetOfflineInBattle(PlayerWinBattleEventArgs args)
    {
        if (EnemyPetOfflineInBattle != null)
        {
            EnemyPetOfflineInBattle(this, args);
        }
    }

    private void OnPlayerWinBattle(PlayerWinBattleEventArgs args)
    {
        if (PlayerWinBattle != null)
        {
            PlayerWinBattle.Invoke(this, args);
        }
    }

    private void OnBattleObjectsCollected(BattleObjectsCollectedEventArgs args)
    {
        if (BattleObjectsCollected != null)
        {
            BattleObjectsCollected.Invoke(this, args);
        }
    }

    /// <summary>
    /// Shows a localized message box before raising the event, so the player sees the notice
    /// whether or not anything is subscribed.
    /// </summary>
    private void OnEnemyPetInBattle(EventArgs args)
    {
        var msgBox = new MessageBoxInfo(LocalizedData.GetString("Code.BattleStrategy.UserInBattle"), false, null);
        MessageBox.Show(msgBox, false);

        if (EnemyPetInBattle != null)
        {
            EnemyPetInBattle.Invoke(this, args);
        }
    }

    /// <summary>
    /// Likewise shows its localized message box first; the event is raised with EventArgs.Empty,
    /// not the args passed in.
    /// </summary>
    private void OnEnemyPetNotAvailable(EventArgs args)
    {
        var msgBox = new MessageBoxInfo(LocalizedData.GetString("Code.BattleStrategy.UserUnavailable"), false, null);
        MessageBox.Show(msgBox, false);

        if (EnemyPetNotAvailable != null)
        {
            EnemyPetNotAvailable.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnBattleRejected(EventArgs args)
    {
        if (BattleRejected != null)
        {
            BattleRejected.Invoke(this, args);
        }
    }

    /// <summary>
    /// Raisers without a parameter always pass EventArgs.Empty, since these events carry no
    /// payload.
    /// </summary>
    private void OnSkillNotAvaliableNow()
    {
        if (SkillNotAvaliableNow != null)
        {
            SkillNotAvaliableNow.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnSkillManaRequired()
    {
        if (SkillManaRequired != null)
        {
            SkillManaRequired.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnElixirNotFound()
    {
        if (ElixirNotFound != null)
        {
            ElixirNotFound.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnElixirNotAvaliableNow()
    {
        if (ElixirNotAvaliableNow != null)
        {
            ElixirNotAvaliableNow.Invoke(this, EventArgs.Empty);
        }
    }

    private void OnBattleConfirmed(BattleConfirmedEventArgs args)
    {
        if (BattleConfirmed != null)
        {
            BattleConfirmed.Invoke(this, args);
        }
    }

    private void OnBattleRequestSent(EventArgs args)
    {
        if (BattleRequestSent != null)
        {
            BattleRequestSent.Invoke(this, args);
        }
    }

    private void OnBattleRequestReceived(EnemyDataReceivedArgs args)
    {
        if (BattleRequestReceived != null)
        {
            BattleRequestReceived.Invoke(this, args);
        }
    }

    private void OnTurnTimeout(BattleOperationEventArgs args)
    {
        if (TurnTimeout != null)
        {
            TurnTimeout.Invoke(this, args);
        }
    }

    private void OnBattleSkillUsed(BattleSkillUsedEventArgs args)
    {
        if (BattleSkillUsed != null)
        {
            BattleSkillUsed.Invoke(this, args);
        }
    }

    private void OnBattleItemUsed(BattleItemUsedEventArgs args)
    {
        if (BattleItemUsed != null)
        {
            BattleItemUsed.Invoke(this, args);
        }
    }

    /// <summary>
    /// Hands the day and overall ranking lists to subscribers, such as a leaderboard screen, in a
    /// single call.
    /// </summary>
    private void OnTopFightersReceived(TopFightersReceivedEventArgs args)
    {
        if (TopFightersReceived != null)
        {
            TopFightersReceived.Invoke(this, args);
        }
    }
}
