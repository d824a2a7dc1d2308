/*
 * Sends the shop requests to the server and turns their responses into pet updates and static
 * events. GetAvailableItems and BuyItem send custom operations through the base strategy;
 * HandleOperationResponse routes a response by operation code to a handler, which reads the
 * parameters and raises ShopItemsReceived, ItemBought or ImpossibleBuyItem. A successful purchase
 * adds the item to Game.MyPet, sets the new balance and saves the pet before ItemBought fires. The
 * events are static, so subscribers hear responses handled by any instance.
 */
using System;
using System.Collections;
using games.BattleForNiria.Client.Networking;
using UnityEngine;
using Games.BattleForNiria.Common.DataContracts;
using ExitGames.Client.Photon;
using System.Collections.Generic;

public class ShopStrategy : AuthorisedStrategy
{
    #region .ctor

    public ShopStrategy(PhotonServer photonServer)
        : base(photonServer)
    {
    }

    #endregion

    #region Public events

    public static event EventHandler<ShopItemsReceivedEventArgs> ShopItemsReceived;

    public static event EventHandler<games.BattleForNiria.Client.Networking.ItemBoughtEventArgs> ItemBought;

    /// <summary>
    /// Raised when the server answers BuyItem with ImpossibleBuyItem; it carries no data.
    /// </summary>
    public static event EventHandler ImpossibleBuyItem;

    #endregion

    #region Public methods

    public void GetAvailableItems()
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending Get available items in shop request");

        SendCustomOperation(OperationCode.GetAvailableItems);
    }

    public void BuyItem(string itemId)
    {
        AssertUtils.NotNull(itemId, "itemId");

        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending Buy item in shop request");

        // The id is sent as the ItemId parameter; the answer arrives later through
        // HandleOperationResponse, not as a return value.
        SendCustomOperation(OperationCode.BuyItem, ParameterCode.ItemId, itemId);
    }

    #endregion

    #region Overriden methods

    public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
    {
        // The base handler runs first; only the two shop codes are marked handled here, and other
        // codes keep whatever state the base left.
        base.HandleOperationResponse(operationHandlingData);

        switch (operationHandlingData.OperationResponse.OperationCode)
        {
            case (byte)OperationCode.GetAvailableItems:
                HandleGetAvailableItemsResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;
            case (byte)OperationCode.BuyItem:
                HandleBuyItemResponse(operationHandlingData.OperationResponse);
                operationHandlingData.IsHandled = true;
                break;
        }
    }

    #endregion

    #region Private methods

    protected virtual void OnShopItemsReceived(ShopItemsReceivedEventArgs e)
    {
        if (ShopItemsReceived != null)
        {
            ShopItemsReceived(this, e);
        }
    }

    protected virtual void OnItemBought(games.BattleForNiria.Client.Networking.ItemBoughtEventArgs e)
    {
        if (ItemBought != null)
        {
            ItemBought(this, e);
        }
    }

    protected virtual void OnImpossibleBuyItem(EventArgs e)
    {
        if (ImpossibleBuyItem != null)
        {
            ImpossibleBuyItem(this, e);
        }
    }

    private void HandleGetAvailableItemsResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling GetAvailableItems response");

        // Only Ok produces an event; any other code is logged as a warning and subscribers hear
        // nothing.
        switch (operationResponse.ReturnCode)
        {
            case (short)OperationReturnCode.Ok:
                var args = ParseGetAvailableItemsResponse(operationResponse);
                OnShopItemsReceived(args);
                break;

            default:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Unknow operation return code received for the GetAvailableItems response. Return code: {0}. Dubug Message: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage);
                break;
        }
    }

    private void HandleBuyItemResponse(OperationResponse operationResponse)
    {
        iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling BuyItem response");

        switch (operationResponse.ReturnCode)
        {
            case (short)OperationReturnCode.Ok:
                // Parsing throws before any local change when a parameter is missing, so a
                // malformed response leaves the pet untouched and the exception propagates out of
                // HandleOperationResponse.
                var args = ParseBuyItemResponse(operationResponse);

                // The pet is updated and saved with the server time before ItemBought is raised,
                // so subscribers see the new item and balance.
                Game.MyPet.AddItem(args.Item);
                Game.MyPet.SetBalance(args.Balance);
                SavesManager.SavePet(args.ServerTimestamp);

                // Only RigItem purchases queue the ClothBought phrase.
                if (args.Item is RigItem)
                {
                    PetPhrasesController.EnqeuePhrase(PhraseType.ClothBought);
                }

                OnItemBought(args);
                break;

            // A refused purchase changes nothing locally and only raises ImpossibleBuyItem.
            case (short)OperationReturnCode.ImpossibleBuyItem:
                OnImpossibleBuyItem(new EventArgs());
                break;

            default:
                iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Unknow operation return code received for the BuyItem response. Return code: {0}. Dubug Message: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage);
                break;
        }
    }

    private ShopItemsReceivedEventArgs ParseGetAvailableItemsResponse(OperationResponse operationResponse)
    {
        object availableItemIds;
        var itemIds = new List<string>();

        // The ItemId parameter holds a collection; each element is cast to string, so a non-string
        // element throws InvalidCastException, and an empty collection gives an empty id list.
        if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.ItemId, out availableItemIds))
        {
            var ids = (IEnumerable)availableItemIds;

            foreach (string id in ids)
            {
                itemIds.Add(id);
            }

            return new ShopItemsReceivedEventArgs(itemIds);
        }
        else
        {
            throw new InvalidOperationException("Can't get AvailableItemIds from GetAvailableItems response.");
        }
    }

    private games.BattleForNiria.Client.Networking.ItemBoughtEventArgs ParseBuyItemResponse(OperationResponse operationResponse)
    {
        Item item;
        DateTime serverTimestamp;
        int realMoney;
        int virtualMoney;
        object parameter;

        // The four parameters are read in order, and the first missing one throws
        // InvalidOperationException.
        if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.InventoryUpdateAction, out parameter))
        {
            item = TypesConverter.InventoryActionToItem((InventoryUpdateActionDTO)parameter);
        }
        else
        {
            throw new InvalidOperationException("Can't get InventoryUpdateActionDTO from BuyItem response.");
        }

        if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.Timestamp, out parameter))
        {
            serverTimestamp = (DateTimeDTO)parameter;
        }
        else
        {
            throw new InvalidOperationException("Can't get DateTimeDTO from BuyItem response.");
        }

        if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.VirtualMoney, out parameter))
        {
            virtualMoney = (int)parameter;
        }
        else
        {
            throw new InvalidOperationException("Can't get VirtualMoney from BuyItem response.");
        }

        if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.RealMoney, out parameter))
        {
            realMoney = (int)parameter;
        }
        else
        {
            throw new InvalidOperationException("Can't get RealMoney from BuyItem response.");
        }

        // Money takes real money first, then virtual.
        return new games.BattleForNiria.Client.Networking.ItemBoughtEventArgs(item, new Money(realMoney, virtualMoney), serverTimestamp);
    }

    #endregion
}
