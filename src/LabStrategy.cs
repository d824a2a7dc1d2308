/*
 * Sends lab requests (crafting, top players, match-3 results) through the inherited server and
 * turns the matching responses into static events. HandleOperationResponse routes each response by
 * operation code to a private handler. That handler reads parameters from the response, builds
 * event args and raises the event through an On method. Any response with a matching code raises
 * an event, whether or not this instance sent the request.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using games.BattleForNiria.Client;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common.DataContracts;
using UnityEngine;

public class LabStrategy : AuthorisedStrategy
{
	public LabStrategy(PhotonServer server) : base(server)
	{
	}

	/// <summary>
	/// Called when top players are successfully received.
	/// </summary>
	public static event EventHandler<TopPlayersReceivedEventArgs> TopPlayersReceived;
	/// <summary>
	/// Called when results of lab game are successfully saved.
	/// </summary>
	public static event EventHandler<LabMatch3EndedEventArgs> GameResultsSaved;
	/// <summary>
	/// Called when craft item is successfully received.
	/// </summary>
	public static event EventHandler<CraftItemReceivedEventArgs> CraftingItem;
	/// <summary>
	/// Raised instead of GameResultsSaved when a save-results response carries EmptyResult; it
	/// passes EventArgs.Empty.
	/// </summary>
	public static event EventHandler<EventArgs> EmptyResultReceived;

	/// <summary>
	/// Runs the base handler first, then claims only the three lab codes; other codes leave
	/// IsHandled as the base left it.
	/// </summary>
	public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
	{
		base.HandleOperationResponse(operationHandlingData);

		switch (operationHandlingData.OperationResponse.OperationCode)
		{
			case OperationCode.GetTopPlayers:
				{
					HandleGetTopPlayersResponse(operationHandlingData.OperationResponse);
					// IsHandled is set after the handler returns, so a handler that throws leaves
					// the response unmarked.
					operationHandlingData.IsHandled = true;
					break;
				}
			case OperationCode.SaveGameResults:
				{
					HandleSaveGameResultsResponse(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
			case OperationCode.CraftItem:
				{
					HandleCraftItemResponse(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
			default:
				break;
		}
	}

	private void HandleCraftItemResponse(OperationResponse operationResponse)
	{
		// Only Ok builds and raises an event; ImpossibleCraftItem is just logged, and other codes
		// are dropped silently.
		if (operationResponse.ReturnCode == (short)ReturnCode.Ok)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Craft Item Response");

			object timestampValue;
			DateTime timestamp;

			// The timestamp is required: without it the method throws before any event fires,
			// while the recipe and item are optional.
			if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestampValue))
			{
				timestamp = (DateTimeDTO)timestampValue;
			}
			else
			{
				throw new InvalidOperationException("Could not get Timestamp from Craft Item Response");
			}

			CraftItemReceivedEventArgs args = new CraftItemReceivedEventArgs(timestamp);

			object recipeValue;
			if (operationResponse.Parameters.TryGetValue(ParameterCode.CraftingRecipe, out recipeValue))
			{
				CraftingRecipeDTO dtoRecipe = (CraftingRecipeDTO)recipeValue;
				Recipe recipe = new Recipe();
				recipe.ResultItemId = dtoRecipe.ResultItemId;
				// The source ids are copied into a new list, so the event's recipe doesn't share
				// the DTO's list.
				recipe.SourceItemIds = new List<string>(dtoRecipe.SourceItemIds);
				args.Recipe = recipe;
			}

			object item;
			if (operationResponse.Parameters.TryGetValue(ParameterCode.InventoryUpdateAction, out item))
			{
				InventoryUpdateActionDTO inventoryUpdateAction = (InventoryUpdateActionDTO)item;
				// Converts the inventory update into the event's item; with no update parameter,
				// Item stays null.
				args.Item = TypesConverter.InventoryActionToItem(inventoryUpdateAction);
			}

			this.OnCraftingItem(args);
		}
		if (operationResponse.ReturnCode == (short)ReturnCode.ImpossibleCraftItem)
		{
			Debug.Log("ImpossibleCraftItem");
		}
	}

	private void HandleSaveGameResultsResponse(OperationResponse operationResponse)
	{
		// Three outcomes: Ok raises GameResultsSaved with whichever fields are present,
		// EmptyResult raises EmptyResultReceived, and other codes are logged as errors.
		if (operationResponse.ReturnCode == (short)ReturnCode.Ok)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Save Game Results Response");

			object timestampValue;
			DateTime timestamp;

			if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestampValue))
			{
				timestamp = (DateTimeDTO)timestampValue;
			}
			else
			{
				throw new InvalidOperationException("Could not get Timestamp from Save Game Results Response");
			}

			LabMatch3EndedEventArgs args = new LabMatch3EndedEventArgs(timestamp);

			object experience;
			if (operationResponse.Parameters.TryGetValue(ParameterCode.Experience, out experience))
			{
				// Unboxing with (short) needs the boxed value to be exactly a short, or it throws
				// InvalidCastException; without the parameter, Experience stays 0.
				args.Experience = (short)experience;
			}

			object cash;
			if (operationResponse.Parameters.TryGetValue(ParameterCode.GameCash, out cash))
			{
				// Cash fills the second Money argument, with zero as the first; without GameCash,
				// Money keeps its default.
				Money money = new Money(0, (short)cash);

				args.Money = money;
			}
			object gameResult;
			if (operationResponse.Parameters.TryGetValue(ParameterCode.GameResult, out gameResult))
			{
				args.GameResults = (short)gameResult;
			}

			object item;
			if (operationResponse.Parameters.TryGetValue(ParameterCode.InventoryUpdateAction, out item))
			{
				InventoryUpdateActionDTO inventoryUpdateAction = (InventoryUpdateActionDTO)item;
				args.Item = TypesConverter.InventoryActionToItem(inventoryUpdateAction);
			}

			this.OnGameResultsSaved(args);
		}
		else if (operationResponse.ReturnCode == (short)ReturnCode.EmptyResult)
		{
			OnEmptyResultReceived(EventArgs.Empty);
		}
		else
		{
			Debug.LogError("Was unable to save player points. Return code: " + operationResponse.ReturnCode);
		}
	}

	private void HandleGetTopPlayersResponse(OperationResponse operationResponse)
	{
		// Unlike the other handlers, this one ignores the return code; only a present Result
		// parameter makes the event fire.
		iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Get Top Players Response");

		object value;

		if (operationResponse.Parameters.TryGetValue(ParameterCode.Result, out value))
		{
			LabGameStatisticsDTO dtoStat = (LabGameStatisticsDTO)value;

			List<FriendScoreItem> dayLeaders = new List<FriendScoreItem>();
			// A null day or month list yields an empty list, so subscribers get two non-null
			// lists.
			if (dtoStat.DayTopPlayers != null)
				foreach (LabGameRatingDTO dtoLeader in dtoStat.DayTopPlayers)
				{
					// The level is derived from the pet's experience, and the server's position is
					// kept as given rather than taken from list order.
					dayLeaders.Add(new FriendScoreItem()
					{
						PetLevel = Pet.GetLevelByExperience(dtoLeader.Pet.Experience),
						PetName = dtoLeader.Pet.Nickname,
						PetScore = dtoLeader.Points,
						PetId = dtoLeader.Pet.Id,
						PetPosition = dtoLeader.Position
					});
				}

			List<FriendScoreItem> monthLeaders = new List<FriendScoreItem>();
			if (dtoStat.MonthTopPlayers != null)
				foreach (LabGameRatingDTO dtoLeader in dtoStat.MonthTopPlayers)
				{
					monthLeaders.Add(new FriendScoreItem()
					{
						PetLevel = Pet.GetLevelByExperience(dtoLeader.Pet.Experience),
						PetName = dtoLeader.Pet.Nickname,
						PetScore = dtoLeader.Points,
						PetId = dtoLeader.Pet.Id,
						PetPosition = dtoLeader.Position
					});
				}

            OnTopPlayersReceived(new TopPlayersReceivedEventArgs(dayLeaders, monthLeaders));
		}
	}

	/// <summary>
	/// Public, unlike the other raisers, so outside code can raise CraftingItem too. The events are
	/// static: every subscriber hears every instance, and that instance is the sender.
	/// </summary>
	public void OnCraftingItem(CraftItemReceivedEventArgs args)
	{
		if (CraftingItem != null)
		{
			CraftingItem.Invoke(this, args);
		}
	}

	private void OnGameResultsSaved(LabMatch3EndedEventArgs args)
	{
		if (GameResultsSaved != null)
		{
			GameResultsSaved.Invoke(this, args);
		}
	}

	private void OnEmptyResultReceived(EventArgs args)
	{
		if (EmptyResultReceived != null)
		{
			EmptyResultReceived.Invoke(this, args);
		}
	}

	private void OnTopPlayersReceived(TopPlayersReceivedEventArgs args)
	{
		if (TopPlayersReceived != null)
		{
			TopPlayersReceived.Invoke(this, args);
		}
	}

	public void TryCraftItem(List<string> sourceIds, string resultId)
	{
		// The log reads sourceIds[0] and sourceIds[1], so a list with fewer than two ids throws
		// before anything is sent.
		iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending items {0} and {1} to crafting {2}", sourceIds[0], sourceIds[1], resultId);
		var operation = new CraftingRecipeDTO() { SourceItemIds = sourceIds, ResultItemId = resultId };
		// The caller's list goes into the DTO as is; the reply comes back later through
		// HandleCraftItemResponse.
		server.SendCustomOperation(OperationCode.CraftItem, ParameterCode.CraftingRecipe, operation);
	}

	public void GetTopPlayers()
	{
		iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending Get top players request");
		server.SendCustomOperation(OperationCode.GetTopPlayers);
	}

	/// <summary>
	/// Sends the match3 minigame points.
	/// </summary>
	/// <param name="points">The points.</param>
	/// <returns>true - when operation was sent.</returns>
	public bool TrySendMatch3Result(int points)
	{
		iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending {0} match3 minigame points", points);
		// In the default unchecked context, points outside the short range wrap, e.g. 40000 is
		// sent as -25536. The method returns true regardless.
		server.SendCustomOperation(OperationCode.SaveGameResults, ParameterCode.GameResult, (short)points);
		return true;
	}
}
