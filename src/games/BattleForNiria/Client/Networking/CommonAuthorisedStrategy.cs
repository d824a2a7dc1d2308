/*
 * Handles the requests and server notifications of a logged-on player outside chat. Public methods
 * build byte-keyed parameter dictionaries and send custom operations, and the two Handle overrides
 * dispatch incoming event and response codes to private handlers. Most handlers read typed values
 * out of the parameter dictionary, some update Game.MyPet and save it through SavesManager, and
 * then raise one of the static events through an On method. Missing required parameters throw
 * InvalidOperationException, while missing optional ones keep defaults or are only logged. Event
 * codes and operation codes are separate number spaces, so a value such as 235 appears in both
 * groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
	/** Strategy that handles the common requests and notifications of a logged on user.
	**/
	public class CommonAuthorisedStrategy : AuthorisedStrategy
	{
		#region Codes
		/// <summary>
		/// Event codes compared with EventData.Code in HandleEvent.
		/// </summary>
		const byte AwardLabGamePlayerEventCode = 235;
		const byte AwardBattleFighterEventCode = 234;
		const byte MedalEarnedEventCode = 224;
		const byte VisitBonusEventCode = 233;
		const byte ExitGameEventCode = 200;
		
		/// <summary>
		/// Operation codes, used both to send requests and to match OperationResponse.OperationCode
		/// in HandleOperationResponse.
		/// </summary>
		const byte FindEnemyOperationCode = 220;
		const byte PurchaseProductOperationCode = 235;
		const byte EnterToMapOperationCode = 234;
		const byte EnterToArenaLobbyOperationCode = 233;
		const byte EnterToHouseOperationCode = 232;
		const byte EnterToLabOperationCode = 231;
		const byte EnterToShopOperationCode = 230;
		const byte EnterToTowerOperationCode = 229;
		const byte EnterToBankOperationCode = 228;
		const byte GetPetFriendsOperationCode = 227;
		const byte UpdateUserFriendsOperationCode = 226;
		const byte EnterToTrainingOperationCode = 225;
		const byte NewsOperationCode = 160;
		
		/// <summary>
		/// Keys inside an event or response parameter dictionary. StartIndexCode and CountCode are
		/// shared by FindEnemy and GetPetFriends.
		/// </summary>
		const byte UseFriendsFilterCode = 251;
		const byte StartIndexCode = 255;
		const byte CountCode = 254;
		const byte PetsCode = 253;
		const byte AccessTokenCode = 252;
		const byte IsOnlineCode = 193;
		const byte StoreIdCode = 247;
		const byte ContextDataCode = 14;
		const byte ProductCode = 17;
		const byte TimestampCode = 4;
		const byte InventoryActionCode = 5;
		const byte VirtualMoneyCode = 197;
		const byte RealMoneyCode = 196;
		const byte EloCode = 195;
		const byte VisitSequenceLengthCode = 194;
		const byte MedalIdsCode = 248;
		const byte FriendsCountCode = 179;
		const byte PointsCode = 150;
		const byte AwardDateCode = 140;
		const byte IsDailyAwardCode = 139;
		const byte BonusCode = 21;
		const byte NewsCode = 22;
		
		/// <summary>
		/// Return codes compared with OperationResponse.ReturnCode. Handlers that check them ignore
		/// any other value.
		/// </summary>
		const short OkReturnCode = 0;
		const short PurchaseFailedReturnCode = 11;
		const short StateChangedReturnCode = 12;
		
		/// <summary>
		/// The product type values are cast from plain numbers, so they must stay in step with the
		/// shared enum values.
		/// </summary>
		const ProductType RealMoneyProductType = (ProductType)0;
		const ProductType VirtualMoneyProductType = (ProductType)1;
		
		/// <summary>
		/// Aliases that ProcessVisitBonusReceivedEvent compares against to decide how a bonus
		/// changes the pet.
		/// </summary>
		const BonusType RealMoneyBonusType = BonusType.RealMoney;
		const BonusType VirtualMoneyBonusType = BonusType.VirtualMoney;
		const BonusType ItemBonusType = BonusType.Item;
		
		/// <summary>
		/// Kept const because they serve as case labels in CreateNewsReceivedEventArgs, and a
		/// switch needs compile-time constants.
		/// </summary>
		const Games.BattleForNiria.Common.DataContracts.NewsType InfoNewsType = Games.BattleForNiria.Common.DataContracts.NewsType.Info;
		const Games.BattleForNiria.Common.DataContracts.NewsType PromotionNewsType = Games.BattleForNiria.Common.DataContracts.NewsType.Promotion;
		const Games.BattleForNiria.Common.DataContracts.NewsType UpdateNewsType = Games.BattleForNiria.Common.DataContracts.NewsType.Update;
		#endregion Codes
		
		public CommonAuthorisedStrategy(PhotonServer photonServer): base(photonServer)
		{
		}
		
		#region Events
		/// <summary>
		/// All events are static: any instance raises them, and every subscriber hears them until
		/// it unsubscribes.
		/// </summary>
		public static event EventHandler<FriendsReceivedEventArgs> FriendsReceived;
		public static event EventHandler<FriendsCountReceivedEventArgs> FriendsCountReceived;
		public static event EventHandler<EnemyReceivedEventArgs> EnemyReceived;
		public static event EventHandler<LabAwardReceivedEventArgs> AwardLabGamePlayer;
		public static event EventHandler<BattleAwardReceivedEventArgs> AwardBattleFighter;
		public static event EventHandler<MedalEarnedEventArgs> MedalEarned;
		public static event EventHandler<VisitBonusReceivedEventArgs> VisitBonusReceived;
		public static event EventHandler<NewsReceivedEventArgs> NewsReceived;
		public static event EventHandler<EventArgs> PurchaseSucceded;
		public static event EventHandler<EventArgs> PurchaseFailed;
		public static event EventHandler<EventArgs> ClientStateChanged;
		public static event EventHandler<EventArgs> ExitGame;
		#endregion Events
		
		public override void HandleEvent (EventHandlingData eventHandlingData)
		{
			// Unlike HandleOperationResponse, this override does not call the base handler, so
			// events reach only the five cases below. Any other code leaves IsHandled untouched.
			switch (eventHandlingData.EventData.Code)
			{
				case AwardLabGamePlayerEventCode :
				{
					HandleAwardLabGamePlayerEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case AwardBattleFighterEventCode :
				{
					HandleAwardBattleFighterEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case MedalEarnedEventCode :
				{
					HandleMedalEarnedEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case VisitBonusEventCode :
				{
					HandleGetVisitBonusEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
				
				case ExitGameEventCode :
				{
					HandleExitGameEvent(eventHandlingData.EventData);
					eventHandlingData.IsHandled = true;
					break;
				}
			}
		}
		
		public override void HandleOperationResponse (OperationHandlingData operationHandlingData)
		{
			// The base handler sees every response first. IsHandled is then set only for the codes
			// listed here.
			base.HandleOperationResponse (operationHandlingData);
			switch (operationHandlingData.OperationResponse.OperationCode)
			{
				case FindEnemyOperationCode :
				{
					HandleGetEnemyResponce(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
				
				case PurchaseProductOperationCode :
				{
					HandleGetPurchasedProduct(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
				
				// All eight enter-location operations share one response handler, which looks only
				// at the return code.
				case EnterToBankOperationCode :
				case EnterToTowerOperationCode :
				case EnterToShopOperationCode :
				case EnterToLabOperationCode :
				case EnterToHouseOperationCode :
				case EnterToArenaLobbyOperationCode :
				case EnterToMapOperationCode :
				case EnterToTrainingOperationCode :
				{
					HandleStateChangeOperationResponse(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
				
				case GetPetFriendsOperationCode :
				{
					HandleGetPetFriends(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
				
				case UpdateUserFriendsOperationCode :
				{
					HandleUpdateUserFriends(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
				
				case NewsOperationCode :
				{
					HandleNewsOperationResponse(operationHandlingData.OperationResponse);
					operationHandlingData.IsHandled = true;
					break;
				}
			}
		}
		
		void HandleStateChangeOperationResponse (OperationResponse operationResponse)
		{
			// Only StateChangedReturnCode raises ClientStateChanged; OkReturnCode or any other
			// code produces no notification.
			if (operationResponse.ReturnCode == StateChangedReturnCode)
			{
				OnClientStateChanged(new EventArgs());
			}
		}
		
		public void Logout ()
		{
			// The connection is closed first, and the local state is set to Disconnected right
			// after Disconnect returns.
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Sending logout request.");
			server.Disconnect();
			server.SetCurrentState(StateType.Disconnected);
		}
		
		public void FindEnemy (int startIndex, int count)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Getting enemy");
			// UseFriendsFilter is always sent as false here. HandleGetEnemyResponce later branches
			// on the flag it reads back from the response.
			var parameters = new Dictionary<byte, object>();
			parameters.Add(UseFriendsFilterCode, false);
			// Index and count are cast to byte, which wraps in an unchecked context: a startIndex
			// of 300 is sent as 44, and -1 becomes 255.
			parameters.Add(StartIndexCode, (byte)startIndex);
			parameters.Add(CountCode, (byte)count);
			SendCustomOperation(FindEnemyOperationCode, parameters);
		}
		
		public void RefreshFriendList (string fbAccessToken)
		{
			AssertUtils.NotNull(fbAccessToken, "fbAccessToken");
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Refreshing friend list");
			var parameters = new Dictionary<byte, object>();
			parameters.Add(AccessTokenCode, fbAccessToken);
			SendCustomOperation(UpdateUserFriendsOperationCode, parameters);
		}
		
		public void GetPetFriends (int startIndex, int count, bool isOnline)
		{
			var parameters = new Dictionary<byte, object>();
			parameters.Add(IsOnlineCode, isOnline);
			// Same byte narrowing as FindEnemy, so values outside 0 to 255 wrap before sending.
			parameters.Add(StartIndexCode, (byte)startIndex);
			parameters.Add(CountCode, (byte)count);
			SendCustomOperation(GetPetFriendsOperationCode, parameters);
		}
		
		/// <summary>
		/// Each entry of data is converted to a string DTO and stored under its own key. A null
		/// data dictionary therefore throws in the loop before anything is sent.
		/// </summary>
		public void ProceedPurchaseToServer (StoreId storeId, Dictionary<byte, string> data)
		{
			var contextData = new ContextDataDTO();
			var parameters = new Dictionary<byte, object>();
			foreach (byte key in data.Keys)
			{
				contextData[key] = (GenericTypeDTO<string>)data[key];
			}
			parameters.Add(StoreIdCode, storeId);
			parameters.Add(ContextDataCode, contextData);
			// The reply comes back under PurchaseProductOperationCode and is processed by
			// HandleGetPurchasedProduct.
			SendCustomOperation(PurchaseProductOperationCode, parameters, true);
		}
		
		public void EnterToArenaLobby ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to Arena Lobby");
			SendCustomOperation(EnterToArenaLobbyOperationCode);
		}
		
		public void EnterToHouse ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to House");
			SendCustomOperation(EnterToHouseOperationCode);
		}
		
		public void EnterToMap ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to Map");
			SendCustomOperation(EnterToMapOperationCode);
		}
		
		public void EnterToLab ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to Laboratory");
			SendCustomOperation(EnterToLabOperationCode);
		}
		
		public void EnterToTraining ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to TrainingCenter");
			SendCustomOperation(EnterToTrainingOperationCode);
		}
		
		public void EnterToShop ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to Shop");
			SendCustomOperation(EnterToShopOperationCode);
		}
		
		public void EnterToTower ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to Tower");
			SendCustomOperation(EnterToTowerOperationCode);
		}
		
		public void EnterToBank ()
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Entering to Bank");
			SendCustomOperation(EnterToBankOperationCode);
		}
		
		public void RequestNews (string locale, DateTime timeStamp)
		{
			var parameters = new Dictionary<byte, object>();
			// The DateTime is converted to DateTimeDTO for transport, the same type the handlers
			// convert back to DateTime.
			parameters.Add(TimestampCode, (DateTimeDTO)timeStamp);
			parameters.Add((byte)CommonDataCodes.Locale, locale);
			SendCustomOperation(NewsOperationCode, parameters);
		}
		
		void HandleGetPurchasedProduct (OperationResponse operationResponse)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Get Purchased Product Response.");
			// Only OkReturnCode and PurchaseFailedReturnCode are acted on. Any other return code
			// raises neither purchase event.
			if (operationResponse.ReturnCode == OkReturnCode)
			{
				object value;
				if (operationResponse.Parameters.TryGetValue(ProductCode, out value))
				{
					var product = (ProductDTO)value;
					// Both amounts start at zero and at most one is set. A real-money product with
					// content 100 adds Money(100, 0), a virtual-money one adds Money(0, 100), and
					// any other product type adds Money(0, 0).
					int realMoney = 0;
					int virtualMoney = 0;
					if (product.Type == RealMoneyProductType)
					{
						realMoney = (int)(GenericTypeDTO<int>)product.Content;
					}
					else if (product.Type == VirtualMoneyProductType)
					{
						virtualMoney = (int)(GenericTypeDTO<int>)product.Content;
					}
					Game.MyPet.AddMoney(new Money(realMoney, virtualMoney));
				}
				
				// The pet is saved only when the response carries a timestamp. PurchaseSucceded is
				// raised either way, and also when the product parameter is missing.
				if (operationResponse.Parameters.TryGetValue(TimestampCode, out value))
				{
					DateTime timestamp = (DateTime)(DateTimeDTO)value;
					SavesManager.SavePet(timestamp);
				}
				OnPurchaseSucceded(new EventArgs());
			}
			else if (operationResponse.ReturnCode == PurchaseFailedReturnCode)
			{
				// Raised through a static method, so subscribers get a null sender, unlike
				// PurchaseSucceded.
				OnPurchaseFailed(EventArgs.Empty);
			}
		}
		
		void HandleGetEnemyResponce (OperationResponse operationResponse)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Find Enemy Response.");
			object value;
			// The flag read from the response picks the branch: true leads to FriendsReceived and
			// false to EnemyReceived. Without the flag, only an error is logged and no event is
			// raised.
			if (operationResponse.Parameters.TryGetValue(UseFriendsFilterCode, out value))
			{
				bool useFriendsFilter = (bool)value;
				if (useFriendsFilter)
				{
					ProcessGetEnemyFromFriends(operationResponse);
				}
				else
				{
					ProcessGetEnemy(operationResponse);
				}
			}
			else
			{
				UnityEngine.Debug.LogError("Error handling find enemy response. Can't get CommonDataCodes.UseFriendsFilter value from operation response.");
			}
		}
		
		void HandleMedalEarnedEvent (EventData eventData)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Medal Earned Event");
			object value;
			DateTime timestamp;
			// Timestamp, virtual money, real money and medal ids are all required and are read in
			// that order. The first missing one throws before any state changes or any event is
			// raised.
			if (eventData.Parameters.TryGetValue(TimestampCode, out value))
			{
				timestamp = (DateTime)(DateTimeDTO)value;
			}
			else
			{
				throw new InvalidOperationException("Could not get Timestamp from Medal Earned event");
			}
			
			int virtualMoney;
			if (eventData.Parameters.TryGetValue(VirtualMoneyCode, out value))
			{
				virtualMoney = (int)value;
			}
			else
			{
				throw new InvalidOperationException("Can't get VirtualMoney from Medal Earned event.");
			}
			
			int realMoney;
			if (eventData.Parameters.TryGetValue(RealMoneyCode, out value))
			{
				realMoney = (int)value;
			}
			else
			{
				throw new InvalidOperationException("Can't get RealMoney from Medal Earned event.");
			}
			
			if (eventData.Parameters.TryGetValue(MedalIdsCode, out value))
			{
				var medals = new List<Medal>();
				// The ids must arrive as an ArrayList of strings. Each one is resolved through
				// MedalsFactory in turn, so the medals list keeps the payload's order.
				var medalIds = (ArrayList)value;
				foreach (string medalId in medalIds)
				{
					Medal medal = MedalsFactory.GetMedalItemByID(medalId);
					medals.Add(medal);
				}
				// Money takes real money first and virtual money second, the reverse of the order
				// in which the values were read above.
				OnMedalEarned(new MedalEarnedEventArgs(medals, new Money(realMoney, virtualMoney), timestamp));
			}
			else
			{
				throw new InvalidOperationException("Could not get MedalId from Medal Earned event.");
			}
		}
		
		void HandleAwardLabGamePlayerEvent (EventData eventData)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Award Lab Game Player Event");
			// The award helpers throw on a missing timestamp, so a malformed event propagates out
			// of HandleEvent before IsHandled is set.
			var eventArgs = CreateLabAwardReceivedEventArgs(eventData);
			OnAwardLabGamePlayer(eventArgs);
		}
		
		void HandleAwardBattleFighterEvent (EventData eventData)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Award Lab Game Player Event");
			var eventArgs = CreateBattleAwardReceivedEventArgs(eventData);
			OnAwardBattlePlayer(eventArgs);
		}
		
		void HandleGetVisitBonusEvent (EventData eventData)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Get Visit Bonus Event");
			var eventArgs = ProcessVisitBonusReceivedEvent(eventData);
			OnVisitBonusReceived(eventArgs);
		}
		
		void HandleNewsOperationResponse (OperationResponse responseData)
		{
			// A failed news request is dropped without logging and without raising NewsReceived.
			if (responseData.ReturnCode != OkReturnCode)
			{
				return;
			}
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling News Operation Response");
			var eventArgs = CreateNewsReceivedEventArgs(responseData);
			OnNewsReceived(eventArgs);
		}
		
		void HandleExitGameEvent (EventData eventData)
		{
			iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Exit Game Event");
			// The exit event's parameters are not read; subscribers receive EventArgs.Empty.
			OnExitGame(EventArgs.Empty);
		}
		
		void HandleUpdateUserFriends (OperationResponse operationResponse)
		{
			object value;
			int friendsCount = 0;
			// A missing count is reported as zero, and the event is raised whatever the return
			// code.
			if (operationResponse.Parameters.TryGetValue(FriendsCountCode, out value))
			{
				friendsCount = (int)value;
			}
			OnFriendsCountReceived(new FriendsCountReceivedEventArgs(friendsCount));
		}
		
		void HandleGetPetFriends (OperationResponse operationResponse)
		{
			object value;
			// The return code is not checked. When the Pets parameter is absent, the error is
			// logged and subscribers still receive an empty list.
			var users = new List<ArenaLobbyUserInfo>();
			if (operationResponse.Parameters.TryGetValue(PetsCode, out value))
			{
				var friends = (IEnumerable)value;
				foreach (PetFriendDTO friend in friends)
				{
					// Each element must be a PetFriendDTO. The level is derived from experience,
					// and the id comes from casting the friend to GenericEntityDTO<string>.
					users.Add(new ArenaLobbyUserInfo(friend.Genome, Pet.GetLevelByExperience(friend.Experience), friend.Nickname, ((GenericEntityDTO<string>)friend).Id));
				}
			}
			else
			{
				UnityEngine.Debug.LogError("Error handling find enemy response. Can't get pet list from operation response.");
			}
			OnFriendsReceived(new FriendsReceivedEventArgs(users));
		}
		
		void ProcessGetEnemyFromFriends (OperationResponse operationResponse)
		{
			// Unlike ProcessGetEnemy, this checks the return code. FriendsReceived is raised only
			// when the code is OK and the Pets parameter is present; otherwise nothing is raised.
			if (operationResponse.ReturnCode == OkReturnCode)
			{
				object value;
				if (operationResponse.Parameters.TryGetValue(PetsCode, out value))
				{
					// Cast to ArrayList so the count can be logged, whereas ProcessGetEnemy
					// accepts any IEnumerable.
					var friends = (ArrayList)value;
					iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Number of friends: " + friends.Count);
					var users = new List<ArenaLobbyUserInfo>();
					// Elements here are PetDTO rather than the PetFriendDTO used in
					// HandleGetPetFriends, and the user id comes from PetDTO.UserId.
					foreach (PetDTO pet in friends)
					{
						iPetLogger.Log(iPetLogger.LogTypes.Strategy, pet.Nickname);
						users.Add(new ArenaLobbyUserInfo(pet.Genome, Pet.GetLevelByExperience(pet.Experience), pet.Nickname, pet.UserId));
					}
					OnFriendsReceived(new FriendsReceivedEventArgs(users));
				}
			}
			else
			{
				iPetLogger.LogWarning(iPetLogger.LogTypes.Strategy, "Friends Receive error with code: " + operationResponse.ReturnCode);
			}
		}
		
		void ProcessGetEnemy (OperationResponse operationResponse)
		{
			object value;
			// There is no return code check: EnemyReceived is always raised, with an empty list
			// when Pets is absent.
			var users = new List<ArenaLobbyUserInfo>();
			if (operationResponse.Parameters.TryGetValue(PetsCode, out value))
			{
				var pets = (IEnumerable)value;
				foreach (PetDTO pet in pets)
				{
					users.Add(new ArenaLobbyUserInfo(pet.Genome, Pet.GetLevelByExperience(pet.Experience), pet.Nickname, pet.UserId));
				}
			}
			else
			{
				UnityEngine.Debug.LogError("Error handling find enemy response. Can't get pet list from operation response.");
			}
			OnEnemyReceived(new EnemyReceivedEventArgs(users));
		}
		
		LabAwardReceivedEventArgs CreateLabAwardReceivedEventArgs (EventData eventData)
		{
			object value;
			DateTime timestamp;
			// Only the timestamp is required. Item, points, award date and daily flag are filled
			// in when present and otherwise keep the args' defaults.
			if (eventData.Parameters.TryGetValue(TimestampCode, out value))
			{
				timestamp = (DateTime)(DateTimeDTO)value;
			}
			else
			{
				throw new InvalidOperationException("Could not get Timestamp from Award Lab Game Player event");
			}
			
			var eventArgs = new LabAwardReceivedEventArgs(timestamp);
			if (eventData.Parameters.TryGetValue(InventoryActionCode, out value))
			{
				var inventoryAction = (InventoryUpdateActionDTO)value;
				eventArgs.Item = TypesConverter.InventoryActionToItem(inventoryAction);
			}
			if (eventData.Parameters.TryGetValue(PointsCode, out value))
			{
				eventArgs.Points = (int)value;
			}
			if (eventData.Parameters.TryGetValue(AwardDateCode, out value))
			{
				eventArgs.AwardDate = (DateTime)(DateTimeDTO)value;
			}
			if (eventData.Parameters.TryGetValue(IsDailyAwardCode, out value))
			{
				eventArgs.IsDailyAward = (bool)value;
			}
			return eventArgs;
		}
		
		BattleAwardReceivedEventArgs CreateBattleAwardReceivedEventArgs (EventData eventData)
		{
			object value;
			DateTime timestamp;
			if (eventData.Parameters.TryGetValue(TimestampCode, out value))
			{
				timestamp = (DateTime)(DateTimeDTO)value;
			}
			else
			{
				throw new InvalidOperationException("Could not get Timestamp from Award Battle Fighter event");
			}
			
			var eventArgs = new BattleAwardReceivedEventArgs(timestamp);
			if (eventData.Parameters.TryGetValue(InventoryActionCode, out value))
			{
				var inventoryAction = (InventoryUpdateActionDTO)value;
				eventArgs.Item = TypesConverter.InventoryActionToItem(inventoryAction);
			}
			// Same pattern as the lab award helper, except ELO takes the place of Points.
			if (eventData.Parameters.TryGetValue(EloCode, out value))
			{
				eventArgs.ELO = (int)value;
			}
			if (eventData.Parameters.TryGetValue(AwardDateCode, out value))
			{
				eventArgs.AwardDate = (DateTime)(DateTimeDTO)value;
			}
			if (eventData.Parameters.TryGetValue(IsDailyAwardCode, out value))
			{
				eventArgs.IsDailyAward = (bool)value;
			}
			return eventArgs;
		}
		
		VisitBonusReceivedEventArgs ProcessVisitBonusReceivedEvent (EventData eventData)
		{
			object value;
			DateTime timestamp;
			if (eventData.Parameters.TryGetValue(TimestampCode, out value))
			{
				timestamp = (DateTime)(DateTimeDTO)value;
			}
			else
			{
				throw new InvalidOperationException("Could not get Timestamp from Visit Bonus Received event");
			}
			
			// The pet is changed and saved here, before VisitSequenceLength is checked. An event
			// that lacks that value therefore still has its bonus applied and saved before the
			// exception is thrown.
			if (eventData.Parameters.TryGetValue(BonusCode, out value))
			{
				var bonus = (BonusDTO)value;
				// Content is a string item id for item bonuses and an int amount for money
				// bonuses. Real-money content 50 adds Money(50, 0), and virtual-money content 50
				// adds Money(0, 50). An unknown bonus type changes nothing, but the pet is still
				// saved.
				if (bonus.Type == ItemBonusType)
				{
					Item item = ItemsFactory.GetItemByID((string)(GenericTypeDTO<string>)bonus.Content);
					Game.MyPet.AddItem(item);
				}
				else if (bonus.Type == RealMoneyBonusType)
				{
					var money = new Money((int)(GenericTypeDTO<int>)bonus.Content, 0);
					Game.MyPet.AddMoney(money);
				}
				else if (bonus.Type == VirtualMoneyBonusType)
				{
					var money = new Money(0, (int)(GenericTypeDTO<int>)bonus.Content);
					Game.MyPet.AddMoney(money);
				}
				SavesManager.SavePet(timestamp);
			}
			else
			{
				throw new InvalidOperationException("Could not get BonusDTO from Visit Bonus Received event");
			}
			
			// The returned args carry only the sequence length, read as a byte; the timestamp is
			// used only for the save.
			var eventArgs = new VisitBonusReceivedEventArgs();
			if (eventData.Parameters.TryGetValue(VisitSequenceLengthCode, out value))
			{
				eventArgs.VisitSequenceLength = (byte)value;
			}
			else
			{
				throw new InvalidOperationException("Could not get VisitSequenceLength from Visit Bonus Received event");
			}
			return eventArgs;
		}
		
		NewsReceivedEventArgs CreateNewsReceivedEventArgs (OperationResponse responseData)
		{
			object value;
			if (responseData.Parameters.TryGetValue(NewsCode, out value))
			{
				var newsList = (ArrayList)value;
				IList<NewsData> news = new List<NewsData>();
				// Each entry's contract type is converted case by case. One unsupported type
				// throws NotSupportedException and discards the whole list, so NewsReceived is not
				// raised.
				foreach (NewsDTO newsEntry in newsList)
				{
					NewsType newsType;
					switch (newsEntry.Type)
					{
						case InfoNewsType :
							newsType = NewsType.Info;
							break;
						case PromotionNewsType :
							newsType = NewsType.Promotion;
							break;
						case UpdateNewsType :
							newsType = NewsType.Update;
							break;
						default :
							throw new NotSupportedException("The news type " + newsEntry.Type + " is not supported.");
					}
					var newsData = new NewsData(newsEntry.Title, newsEntry.Text, newsType, newsEntry.CreatedDate);
					news.Add(newsData);
				}
				return new NewsReceivedEventArgs(news);
			}
			// Reached only when an OK news response lacks the News parameter.
			throw new InvalidOperationException("Could not get News list from News event");
		}
		
		void OnClientStateChanged (EventArgs args)
		{
			// Each On method raises its event only when at least one handler is attached, so a
			// strategy with no subscribers raises nothing.
			if (ClientStateChanged != null)
				ClientStateChanged (this, args);
		}
		
		void OnMedalEarned (MedalEarnedEventArgs args)
		{
			if (MedalEarned != null)
				MedalEarned (this, args);
		}
		
		/// <summary>
		/// The enemy and friends raisers are protected virtual, so a derived strategy can change
		/// how these results reach subscribers.
		/// </summary>
		protected virtual void OnEnemyReceived (EnemyReceivedEventArgs args)
		{
			if (EnemyReceived != null)
				EnemyReceived (this, args);
		}
		
		protected virtual void OnFriendsReceived (FriendsReceivedEventArgs args)
		{
			if (FriendsReceived != null)
				FriendsReceived (this, args);
		}
		
		protected virtual void OnFriendsCountReceived (FriendsCountReceivedEventArgs args)
		{
			if (FriendsCountReceived != null)
				FriendsCountReceived (this, args);
		}
		
		protected void OnAwardLabGamePlayer (LabAwardReceivedEventArgs args)
		{
			if (AwardLabGamePlayer != null)
				AwardLabGamePlayer (this, args);
		}
		
		protected void OnAwardBattlePlayer (BattleAwardReceivedEventArgs args)
		{
			if (AwardBattleFighter != null)
				AwardBattleFighter (this, args);
		}
		
		void OnPurchaseSucceded (EventArgs args)
		{
			if (PurchaseSucceded != null)
				PurchaseSucceded (this, args);
		}
		
		static void OnPurchaseFailed (EventArgs e)
		{
			if (PurchaseFailed != null)
				PurchaseFailed (null, e);
		}
		
		void OnVisitBonusReceived (VisitBonusReceivedEventArgs args)
		{
			if (VisitBonusReceived != null)
				VisitBonusReceived (this, args);
		}
		
		void OnNewsReceived (NewsReceivedEventArgs args)
		{
			if (NewsReceived != null)
				NewsReceived (this, args);
		}
		
		void OnExitGame (EventArgs args)
		{
			if (ExitGame != null)
				ExitGame (this, args);
		}
	}
	
	/// <summary>
	/// Represents event arguments for EnergyPurchased event.
	/// </summary>
	public class EnergyPurchasedEventArgs : TimestampEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the EnergyPurchasedEventArgs class with the specified timestamp.
		/// </summary>
		/// <param name='timestamp'>
		/// Timestamp value.
		/// </param>
		/// <param name='balance'>
		/// The new user's balance.
		/// </param>
		public EnergyPurchasedEventArgs (DateTime timestamp, Money balance) : base (timestamp)
		{
			// The timestamp is kept by the TimestampEventArgs base; only the balance is stored
			// here.
			this.Balance = balance;
		}
		
		
		public Money Balance
		{
			get;
			set;
		}
	}
	
	#region Current Project Events Arguments
	
	/// <summary>
	/// Represents event arguments for BattleAwardReceived event.
	/// </summary>
	public class BattleAwardReceivedEventArgs : ItemReceivedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the BattleAwardReceivedEventArgs class with the specified timestamp.
		/// </summary>
		/// <param name='timestamp'>
		/// Timestamp value.
		/// </param>
		public BattleAwardReceivedEventArgs (DateTime timestamp) : base (timestamp)
		{
		}
		
		
		/// <summary>
		/// Gets or sets ELO value.
		/// </summary>
		public int ELO
		{
			// Left at 0 when the award event has no ELO parameter.
			get;
			set;
		}
		
		/// <summary>
		/// Gets awarding date.
		/// </summary>
		public DateTime AwardDate
		{
			// Left at default(DateTime) when the award event has no AwardDate parameter.
			get;
			set;
		}
		
		/// <summary>
		/// Means whether given award is daily
		/// </summary>
		public bool IsDailyAward
		{
			// Left false when the award event has no IsDailyAward parameter.
			get;
			set;
		}
	}
	#endregion
}

/// <summary>
/// Declared after the namespace block closes, so this class belongs to the global namespace rather
/// than the networking namespace.
/// </summary>
public class BattleConfirmedEventArgs : EventArgs
{
	public BattleConfirmedEventArgs (BattleInfo info, bool turn)
	{
		this.Info = info;
		this.IsClientTurn = turn;
	}
	
	public BattleInfo Info
	{
		get;
		set;
	}
	
	public bool IsClientTurn
	{
		get;
		set;
	}
}
