/*
 * Sends pet-related requests (rigging, house chest items, recipes, energy, quests, profile
 * changes, Facebook linking) to the Photon server, and turns the server's replies and quest events
 * into static C# events. Each public request method packs its arguments into a parameter
 * dictionary or a DTO and calls SendCustomOperation with an operation code from
 * PetUpdateOperationsEnum. When the reply arrives, HandleOperationResponse picks a private handler
 * by that same code; the handler switches on ErrorReturnCode, reads the reply parameters, and
 * raises an event through a matching On* helper. HandleEvent does the same for server-pushed quest
 * events. Some handlers also write Game.UserInfo or Game.MyPet and persist them through
 * SavesManager before raising their event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;

namespace games.BattleForNiria.Client.Networking
{
    /// <summary>
    /// Inherits from AuthorisedStrategy, whose HandleOperationResponse and HandleEvent run before
    /// this class's own dispatch in both overrides below.
    /// </summary>
    public class PetUpdateStrategy : AuthorisedStrategy
    {
        /// <summary>
        /// Every event here is static, so one subscriber list is shared by all instances. A
        /// subscriber hears replies handled by any instance and stays referenced by the class until
        /// it unsubscribes.
        /// </summary>
        public static event EventHandler<TimestampEventArgs> TimestampUpdated;
        /// <summary>
        /// The three Invalid* events carry the pet and timestamp that the server sends back when it
        /// rejects a rigging, room or chest-item change.
        /// </summary>
        public static event EventHandler<PetDownloadedEventArgs> InvalidRiggingUpdate;
        public static event EventHandler<PetDownloadedEventArgs> InvalidRoomUpdate;
        public static event EventHandler<PetDownloadedEventArgs> InvalidUseChestItem;
        public static event EventHandler<ItemReceivedEventArgs> ChestItemUsed;
        public static event EventHandler<HouseUpdatedEventArgs> ChestItemMounted;
        public static event EventHandler<HouseUpdatedEventArgs> ChestItemUnmounted;
        public static event EventHandler<RecipeBoughtEventArgs> RecipeBought;
        public static event EventHandler<EnergyPurchasedEventArgs> EnergyPurchased;
        public static event EventHandler<QuestsProgressUpdatedEventArgs> QuestsProgressUpdated;
        public static event EventHandler<QuestsCompletedEventArgs> QuestsCompleted;
        /// <summary>
        /// The parameterless events are always raised with EventArgs.Empty; their meaning lies only
        /// in which event fires.
        /// </summary>
        public static event EventHandler CantBuyRecipe;
        public static event EventHandler UpdateProfileSuccess;
        public static event EventHandler UpdateProfileEmailExist;
        public static event EventHandler UpdateProfileUsernameExist;
        public static event EventHandler ImpossibleStartQuest;
        public static event EventHandler<QuestStartedEventArgs> QuestStarted;
        
        public PetUpdateStrategy(PhotonServer photonServer)
            : base(photonServer) {}

        /// <summary>
        /// Sends the complete slot contents of both the bag and the rigging in one
        /// RiggingUpdateDTO, not a diff. The reply comes back as UpdateRigging and is handled by
        /// HandleUpdatePetRiggingResponse. Both arguments are checked with AssertUtils before the
        /// DTO is built.
        /// </summary>
        public void UpdateInventoryRig(Bag bag, Rigging rigging)
        {
            AssertUtils.NotNull(bag, "bag");
            AssertUtils.NotNull(rigging, "rigging");

            RiggingUpdateDTO updateDTO = new RiggingUpdateDTO
            {
                BagItems = FormRigItemDTOList(bag.ItemsInSlots),
                RigItems = FormRigItemDTOList(rigging.ItemsInSlots)
            };

            SendCustomOperation((byte)PetUpdateOperationsEnum.UpdateRigging, ParameterCode.RiggingUpdate, updateDTO);
        }

        /// <summary>
        /// The room and slot indices travel as single bytes, so callers must keep them in 0–255. In
        /// C#'s default unchecked context a larger value wraps, for example 300 is sent as 44. The
        /// reply is handled by HandleMountChestItemResponse.
        /// </summary>
        public void MountChestItem(string itemId, int roomIndex, int slotIndex)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>()
            {
                {ParameterCode.ItemId,itemId },
                {ParameterCode.RoomIndex,(byte)roomIndex },
                {ParameterCode.SlotIndex,(byte)slotIndex }
            };
            SendCustomOperation((byte)PetUpdateOperationsEnum.MountChestItem, parameters);
        }

        /// <summary>
        /// Uses the same three parameters as MountChestItem. Both mount and unmount failures end up
        /// on the shared InvalidRoomUpdate event.
        /// </summary>
        public void UnmountChestItem(string itemId, int roomIndex, int slotIndex)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>()
            {
                {ParameterCode.ItemId,itemId },
                {ParameterCode.RoomIndex,(byte)roomIndex },
                {ParameterCode.SlotIndex,(byte)slotIndex }
            };
            SendCustomOperation((byte)PetUpdateOperationsEnum.UnmountChestItem, parameters);        
        }

        /// <summary>
        /// Sends only the item id. A successful reply is turned into ItemReceivedEventArgs, whose
        /// item must resolve to a ChestItem.
        /// </summary>
        public void UseChestItem(string itemId)
        {
            SendCustomOperation((byte)PetUpdateOperationsEnum.UseChestItem, ParameterCode.ItemId, itemId);
        }

        /// <summary>
        /// This class's HandleOperationResponse has no PurchaseMedal case, so a reply to this
        /// request is not marked handled by this class.
        /// </summary>
        public void BuyMedal(string medalId)
        {
            SendCustomOperation((byte)PetUpdateOperationsEnum.PurchaseMedal, (byte)ParameterCode.MedalId, medalId);
        }

        /// <summary>
        /// The recipe id is sent under ParameterCode.ItemId, not a recipe-specific key.
        /// </summary>
        public void BuyAndLearnRecipe(string recepiId)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>()
            {
                {(byte)ParameterCode.ItemId,recepiId}
            };
            SendCustomOperation((byte)PetUpdateOperationsEnum.BuyAndLearnRecipe, parameters);        
        }

        /// <summary>
        /// Sends no parameters. The reply, with the new timestamp and balance, is parsed by
        /// HadleBuyFullEnergy.
        /// </summary>
        public void ChargeEnergy()
        {
            SendCustomOperation((byte)PetUpdateOperationsEnum.ChargeEnergy);
        }

        /// <summary>
        /// The reply handler throws NotSupportedException for any return code other than OK or
        /// QuestFailed.
        /// </summary>
        public void StartQuest(string questID)
        {
            SendCustomOperation((byte)PetUpdateOperationsEnum.StartQuest, ParameterCode.Quest, questID);
        }

        /// <summary>
        /// Username and password are always put in the dictionary, even when null or empty.
        /// </summary>
        public void UpdateUserProfile(string username, string password, string mail)
        {
            Dictionary<byte, object> parameters = new Dictionary<byte, object>()
            {
                {ParameterCode.Username, username},
                {ParameterCode.Password, password},
            };
            // Mail is left out entirely when it is null or empty, so the request then carries only
            // the two other keys.
            if(!string.IsNullOrEmpty(mail))
            {
                parameters.Add(ParameterCode.Mail, mail);
            }

            SendCustomOperation((byte)PetUpdateOperationsEnum.UpdateProfile, parameters);
        }

        /// <summary>
        /// On success the server answers with the linked FacebookID, which
        /// HandleAttachFacebookResponse stores on Game.UserInfo.
        /// </summary>
        public void LinkFacebookAccount(string atoken)
        {
            SendCustomOperation((byte)PetUpdateOperationsEnum.AttachFacebookAccount, 
                    ParameterCode.AccessToken, atoken);
        }

        /// <summary>
        /// Runs the base handler first, then dispatches by operation code. IsHandled is set only
        /// after the handler returns, so if a handler throws, the flag keeps its earlier value.
        /// Codes without a case leave the flag untouched for other strategies.
        /// </summary>
        public override void HandleOperationResponse(OperationHandlingData operationHandlingData)
        {
            base.HandleOperationResponse(operationHandlingData);
            switch(operationHandlingData.OperationResponse.OperationCode)
            {
                case (byte)PetUpdateOperationsEnum.UpdateRigging:
                    HandleUpdatePetRiggingResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.MountChestItem:
                    HandleMountChestItemResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.UnmountChestItem:
                    HandleUnmountChestItemResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.UseChestItem:
                    HandleUseChestItemResponce(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.BuyAndLearnRecipe:
                    HadleBuyRecipeResponce(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.ChargeEnergy:
                    HadleBuyFullEnergy(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.StartQuest:
                    HandleStartQuestResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.UpdateProfile:
                    HandleUpdateProfileResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                case (byte)PetUpdateOperationsEnum.AttachFacebookAccount:
                    HandleAttachFacebookResponse(operationHandlingData.OperationResponse);
                    operationHandlingData.IsHandled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Follows the same pattern as HandleOperationResponse but keys on the event code. Only
        /// QuestCompleted and QuestsProgressUpdated are claimed here.
        /// </summary>
        public override void HandleEvent(EventHandlingData eventHandlingData)
        {
            base.HandleEvent(eventHandlingData);
            switch (eventHandlingData.EventData.Code)
            {
                case (byte)EventType.QuestCompleted:
                    HandleQuestCompletedEvent(eventHandlingData.EventData);
                    eventHandlingData.IsHandled = true;
                    break;
                case (byte)EventType.QuestsProgressUpdated:
                    HandleQuestsProgressUpdatedEvent(eventHandlingData.EventData);
                    eventHandlingData.IsHandled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On OK with a FacebookID, the id is stored, the user is saved and a localized message box
        /// is shown. On OK without that parameter nothing happens. An invalid token is only logged,
        /// and any other code is ignored.
        /// </summary>
        private void HandleAttachFacebookResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Attach Facebook Response");
            switch((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    object fbid;
                    if (operationResponse.Parameters.TryGetValue(ParameterCode.FacebookID, out fbid))
                    {
                        // Unboxing needs the parameter to be a boxed long exactly. A boxed int
                        // here throws InvalidCastException.
                        Game.UserInfo.FacebookId = (long)fbid;
                        SavesManager.SaveUser();
                        MessageBoxInfo mb = new MessageBoxInfo(
                            LocalizedData.GetString("Code.Facebook.Linked"),
                            false);
                        MessageBox.Show(mb);
                    }
                    break;
                case ErrorReturnCode.InvalidFacebookAccessToken:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Invalid Facebook Access Token");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On OK, all three of Timestamp, Delta and Balance must be present, or no event is raised.
        /// CantPurchaseFullEnergy is only logged.
        /// </summary>
        private void HadleBuyFullEnergy(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Buy Full Energy Response");
            switch ((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    object timestamp;
                    object balance;
                    object delta;
                    if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.Timestamp, out timestamp) &&
                        operationResponse.Parameters.TryGetValue((byte)ParameterCode.Delta, out delta) &&
                        operationResponse.Parameters.TryGetValue((byte)ParameterCode.Balance, out balance))
                    {
                        // Balance and delta are both unboxed as int, so each must arrive as a
                        // boxed int.
                        Money newBalance = new Money((int) balance, (int) delta);

                        EnergyPurchasedEventArgs args =
                            new EnergyPurchasedEventArgs(((DateTimeDTO) timestamp).Value, newBalance);
                        OnEnergyPurchased(args);
                    }
                    break;
                case ErrorReturnCode.CantPurchaseFullEnergy:
                    iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Can't purchase full energy");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On OK, CreateHouseUpdatedEventArgs throws InvalidOperationException if any required
        /// parameter is missing, so a malformed success reply propagates out of
        /// HandleOperationResponse.
        /// </summary>
        private void HandleMountChestItemResponse(OperationResponse operationResponse)
        {
            switch ((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    HouseUpdatedEventArgs args = CreateHouseUpdatedEventArgs(operationResponse);
                    OnChestItemMounted(args);
                    break;
                // These three rejection codes share one branch. It needs both Timestamp and Pet,
                // converts the PetDTO to a PlayerPet, and raises InvalidRoomUpdate. If either
                // parameter is missing, nothing is raised.
                case ErrorReturnCode.StaleUpdate:
                case ErrorReturnCode.InconsistentUpdate:
                case ErrorReturnCode.InvalidData:
                    object timestamp;
                    object pet;
                    if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp) &&
                        operationResponse.Parameters.TryGetValue(ParameterCode.Pet, out pet))
                    {
                        DateTimeDTO timestampVal = (DateTimeDTO)timestamp;
                        PlayerPet playerPet = TypesConverter.PetDtoToPlayerPet((PetDTO)pet);

                        OnInvalidRoomUpdate(new PetDownloadedEventArgs(playerPet, timestampVal.Value));
                    }
                    break;
                default:
                    break;
            }       
        }
        
        /// <summary>
        /// On OK, the server echoes the stored values back. Local user data is updated from the
        /// reply rather than from the arguments sent in UpdateUserProfile.
        /// </summary>
        private void HandleUpdateProfileResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handle Update Profile Response");
            switch((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    object username;
                    object password;
                    object mail;
                    // Mail is applied before, and separately from, the three-parameter check
                    // below, so it is kept even when the warning branch runs. A non-string value
                    // becomes null through the as cast.
                    if(operationResponse.Parameters.TryGetValue(ParameterCode.Mail, out mail))
                    {
                        Game.UserInfo.EMail = mail as string;
                    }

                    object ts;

                    if (operationResponse.Parameters.TryGetValue(ParameterCode.Username, out username) && 
                        operationResponse.Parameters.TryGetValue(ParameterCode.Password, out password) &&                        
                        operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out ts))
                    {
                        // The username is also copied into the pet's name. The user is saved
                        // first, then the pet is saved with the server timestamp, and only after
                        // both does UpdateProfileSuccess fire.
                        Game.UserInfo.Username = username as string;
                        Game.UserInfo.Password = password as string;
                        Game.MyPet.Name = username as string;
                        SavesManager.SaveUser();
                        SavesManager.SavePet(((DateTimeDTO)ts).Value);
                        OnUpdateProfileSuccess();
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("HandleUpdateProfileResponse: Couldn't fetch data from response");
                    }
                    break;
                // Username and email conflicts each raise their own event and leave local data
                // unchanged.
                case ErrorReturnCode.UsernameAlreadyExist:
                    OnUpdateProfileUsernameExist();
                    break;
                case ErrorReturnCode.EmailAlreadyExist:
                    OnUpdateProfileEmailExist();
                    break;
                default:
                    break;
            }        
        }

        private void HandleUnmountChestItemResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handle Unmount Chest Item Response");
            switch((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    HouseUpdatedEventArgs args = CreateHouseUpdatedEventArgs(operationResponse);
                    OnChestItemUnmounted(args);
                    break;
                case ErrorReturnCode.StaleUpdate:
                case ErrorReturnCode.InconsistentUpdate:
                case ErrorReturnCode.InvalidData:
                    object timestamp;
                    object pet;
                    if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp) &&
                        operationResponse.Parameters.TryGetValue(ParameterCode.Pet, out pet))
                    {
                        DateTimeDTO timestampVal = (DateTimeDTO)timestamp;
                        PlayerPet playerPet = TypesConverter.PetDtoToPlayerPet((PetDTO)pet);

                        OnInvalidRoomUpdate(new PetDownloadedEventArgs(playerPet, timestampVal.Value));
                    }
                    break;
                default:
                    break;
            }       
        }

        /// <summary>
        /// On OK, all four of Timestamp, Recipe, Delta and Balance must be present, or no event is
        /// raised. CantBuyCandyForRecipe raises CantBuyRecipe, and other codes are ignored.
        /// </summary>
        private void HadleBuyRecipeResponce(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Buy Recipe Item Response");
            switch ((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    object timestamp;
                    object recipe;
                    object balance;
                    object delta;
                    if (operationResponse.Parameters.TryGetValue((byte)ParameterCode.Timestamp, out timestamp) &&
                        operationResponse.Parameters.TryGetValue((byte)ParameterCode.Recipe, out recipe) &&
                        operationResponse.Parameters.TryGetValue((byte)ParameterCode.Delta, out delta) &&
                        operationResponse.Parameters.TryGetValue((byte)ParameterCode.Balance, out balance))
                    {
                        CraftingRecipeDTO recipeDTO = (CraftingRecipeDTO) recipe;
                        // The cast requires SourceItemIds to be a List<string> at runtime. Any
                        // other collection type makes it throw InvalidCastException.
                        Recipe recipeInfo = new Recipe(recipeDTO.ResultItemId, (List<string>) recipeDTO.SourceItemIds);
                        Money newBalance = new Money((int) balance, (int) delta);

                        // The timestamp object is cast to DateTimeDTO and then converted to
                        // DateTime. Unlike HandleTimestampResponse, no DateTimeKind is set here.
                        RecipeBoughtEventArgs args = new RecipeBoughtEventArgs((DateTime) (DateTimeDTO) timestamp, recipeInfo,
                                                                               newBalance);

                        OnRecipeBought(args);
                    }
                    break;
                case ErrorReturnCode.CantBuyCandyForRecipe:
                    OnCantBuyRecipe();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// On OK, CreateItemReceivedEventArgs throws InvalidOperationException when Timestamp or
        /// ItemId is missing.
        /// </summary>
        private void HandleUseChestItemResponce(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Use Chest Item Response.");
            switch ((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    ItemReceivedEventArgs args = CreateItemReceivedEventArgs(operationResponse);
                    OnChestItemUsed(args);
                    break;
                // Only StaleUpdate and InconsistentUpdate reach this branch here. InvalidData
                // falls to default and raises nothing, unlike in the mount and unmount handlers.
                case ErrorReturnCode.StaleUpdate:
                case ErrorReturnCode.InconsistentUpdate:
                    object timestamp;
                    object pet;
                    if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp) &&
                        operationResponse.Parameters.TryGetValue(ParameterCode.Pet, out pet))
                    {
                        DateTimeDTO timestampVal = (DateTimeDTO)timestamp;
                        PlayerPet playerPet = TypesConverter.PetDtoToPlayerPet((PetDTO)pet);

                        OnInvalidUseChestItem(new PetDownloadedEventArgs(playerPet, timestampVal.Value));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Success raises only TimestampUpdated. The five rejection codes below all raise
        /// InvalidRiggingUpdate with the server's pet.
        /// </summary>
        private void HandleUpdatePetRiggingResponse(OperationResponse operationResponse)
        {
            switch ((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.OK:
                    HandleTimestampResponse(operationResponse);
                    break;
                // NewRigItemPricesAreSmaller and NoMoneyForRigItems share the stale-data branch,
                // so subscribers get the same pet-plus-timestamp payload whatever the reason for
                // rejection.
                case ErrorReturnCode.NewRigItemPricesAreSmaller:
                case ErrorReturnCode.NoMoneyForRigItems:
                case ErrorReturnCode.StaleUpdate:
                case ErrorReturnCode.InconsistentUpdate:
                case ErrorReturnCode.InvalidData:
                    object timestamp;
                    object pet;
                    if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp) &&
                        operationResponse.Parameters.TryGetValue(ParameterCode.Pet, out pet))
                    {
                        DateTimeDTO timestampVal = (DateTimeDTO)timestamp;
                        PlayerPet playerPet = TypesConverter.PetDtoToPlayerPet((PetDTO)pet);

                        OnInvalidRiggingUpdate(new PetDownloadedEventArgs(playerPet, timestampVal.Value));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Raises TimestampUpdated only when the reply carries a Timestamp; otherwise it does
        /// nothing.
        /// </summary>
        private void HandleTimestampResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Timestamp Response");

            object timestamp;
            if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp))
            {
                // SpecifyKind only relabels the value as UTC and does not shift it, so 12:00 stays
                // 12:00 with Kind set to Utc.
                DateTime modificationTimestamp = DateTime.SpecifyKind((DateTime)(DateTimeDTO)timestamp, DateTimeKind.Utc);
                OnTimestampUpdated(modificationTimestamp);
            }
        }

        /// <summary>
        /// Unlike the other handlers, any return code other than QuestFailed or OK throws instead
        /// of being ignored.
        /// </summary>
        private void HandleStartQuestResponse(OperationResponse operationResponse)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Strategy, "Handling Start Quest Response");

            switch((ErrorReturnCode)operationResponse.ReturnCode)
            {
                case ErrorReturnCode.QuestFailed:
                    OnImpossibleStartQuest();
                    break;
                case ErrorReturnCode.OK:
                    // The dictionary indexer is used, not TryGetValue, so a missing Timestamp or
                    // Quest key throws rather than being skipped. A value of the wrong type
                    // becomes null through the as cast.
                    DateTimeDTO timestamp = operationResponse.Parameters[ParameterCode.Timestamp] as DateTimeDTO;
                    string questId = operationResponse.Parameters[ParameterCode.Quest] as string;
                    DateTime questStartTimestamp = DateTime.SpecifyKind((DateTime)timestamp, DateTimeKind.Utc);
                    OnQuestStarted(new QuestStartedEventArgs(questId, questStartTimestamp));
                    break;
                default:
                    throw new NotSupportedException(String.Format("Start quest response {0} not supported.",
                                                                   operationResponse.ReturnCode));
            }
        }

        /// <summary>
        /// Reads ActionProgress and Timestamp through the indexer, so missing keys throw. A missing
        /// or wrongly typed ActionProgress becomes null, and the loop below then throws
        /// NullReferenceException.
        /// </summary>
        private void HandleQuestsProgressUpdatedEvent(EventData eventData)
        {
            ActionProgressDTO progress = eventData.Parameters[ParameterCode.ActionProgress] as ActionProgressDTO;
            DateTime timestamp = (DateTime)(eventData.Parameters[ParameterCode.Timestamp] as DateTimeDTO);
            Dictionary<byte, object> data = new Dictionary<byte, object>();
            // The context data is copied into a new byte-keyed dictionary. Add throws
            // ArgumentException if the source yields the same key twice.
            foreach(var entry in progress.ContextData.InternalData)
            {
                data.Add(entry.Key, entry.Value);
            }

            OnQuestsProgressUpdated(new QuestsProgressUpdatedEventArgs(progress.ActionType, data, timestamp));
        }

        /// <summary>
        /// Builds a QuestAward from the reward DTO field by field. For example, two chest entries
        /// with counts 3 and 1, plus two rig items, give ChestItems quantities 3 and 1 and two
        /// RigItems of quantity 1 each.
        /// </summary>
        private void HandleQuestCompletedEvent(EventData eventData)
        {
            string questId = eventData.Parameters[ParameterCode.Quest] as string;
            DateTime timestamp = (DateTime)(eventData.Parameters[ParameterCode.Timestamp] as DateTimeDTO);
            QuestRewardDTO reward = eventData.Parameters[ParameterCode.QuestReward] as QuestRewardDTO;
            QuestAward award = new QuestAward();
            award.Experience = reward.Experience;
            award.RealMoney = reward.RealMoney;
            award.VirtualMoney = reward.VirtualMoney;
            award.PortalProgress = reward.PortalProgress;
            // A null ChestItems or RigItems list is skipped, so that part of the award stays as
            // QuestAward created it.
            if(reward.ChestItems != null)
            {
                foreach(ChestItemDTO item in reward.ChestItems)
                {
                    award.ChestItems.Add(new AwardItem() { ItemId = item.Id, Quantity = item.ItemsCount });
                }
            }
            if(reward.RigItems != null)
            {
                foreach(RigItemDTO item in reward.RigItems)
                {
                    // Rig items carry no count in the DTO, so each one is recorded with quantity
                    // 1.
                    award.RigItems.Add(new AwardItem() { ItemId = item.Id, Quantity = 1 });
                }
            }

            OnQuestCompleted(new QuestsCompletedEventArgs(questId, award, timestamp));
        }

        /// <summary>
        /// Maps each slot to a RigItemDTO in list order, pre-sizing the result to the input count.
        /// Slot indices are narrowed to byte, so values above 255 wrap in an unchecked context.
        /// </summary>
        private List<RigItemDTO> FormRigItemDTOList(List<ItemInSlot> itemsList)
        {
            List<RigItemDTO> updateList = new List<RigItemDTO>(itemsList.Count);
            foreach (ItemInSlot item in itemsList)
            {
                RigItemDTO rigItemDTO = new RigItemDTO { Id = item.ID, SlotIndex = (byte)item.Index };
                updateList.Add(rigItemDTO);
            }

            return updateList;
        }

        /// <summary>
        /// Checks Timestamp, then ItemId, then RoomIndex, then SlotIndex. The first one missing
        /// throws InvalidOperationException, so a returned args object always has all four set.
        /// </summary>
        private HouseUpdatedEventArgs CreateHouseUpdatedEventArgs(OperationResponse operationResponse)
        {
            object timestamp;
            if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp))
            {
                HouseUpdatedEventArgs args = new HouseUpdatedEventArgs((DateTime)(DateTimeDTO)timestamp);

                object itemId;
                if (operationResponse.Parameters.TryGetValue(ParameterCode.ItemId, out itemId))
                {
                    // Resolves the id through ItemsFactory, so args.Item is whatever that lookup
                    // returns for the id.
                    Item item = ItemsFactory.GetItemByID((string)itemId);
                    args.Item = item;
                }
                else
                {
                    throw new InvalidOperationException("Could not get ItemId from House Updated responce");
                }

                object roomIndex;
                if (operationResponse.Parameters.TryGetValue(ParameterCode.RoomIndex, out roomIndex))
                {
                    // Unboxing needs a boxed byte, which matches how MountChestItem and
                    // UnmountChestItem send these indices.
                    args.RoomIndex = (byte)roomIndex;
                }
                else
                {
                    throw new InvalidOperationException("Could not get RoomIndex from House Updated responce");
                }

                object slotIndex;
                if (operationResponse.Parameters.TryGetValue(ParameterCode.SlotIndex, out slotIndex))
                {
                    args.SlotIndex = (byte)slotIndex;
                }
                else
                {
                    throw new InvalidOperationException("Could not get SlotIndex from House Updated responce");
                }

                return args;
            }
            throw new InvalidOperationException("Could not get Timestamp from Use Chest Item responce");
        }

        /// <summary>
        /// Requires both Timestamp and ItemId and throws InvalidOperationException naming whichever
        /// is missing first.
        /// </summary>
        private ItemReceivedEventArgs CreateItemReceivedEventArgs(OperationResponse operationResponse)
        {
            object timestamp;
            if (operationResponse.Parameters.TryGetValue(ParameterCode.Timestamp, out timestamp))
            {
                object itemId;
                if (operationResponse.Parameters.TryGetValue(ParameterCode.ItemId, out itemId))
                {
                    // The looked-up item is cast to ChestItem, so an id that resolves to any other
                    // item type throws InvalidCastException.
                    ChestItem chestItem = (ChestItem) ItemsFactory.GetItemByID((string) itemId);

                    ItemReceivedEventArgs itemReceivedEventArgs =
                        new ItemReceivedEventArgs((DateTime) (DateTimeDTO) timestamp) {Item = chestItem};

                    return itemReceivedEventArgs;
                }
                throw new InvalidOperationException("Could not get ItemId from Use Chest Item responce");
            }
            throw new InvalidOperationException("Could not get Timestamp from Use Chest Item responce");
        }

        /// <summary>
        /// Wraps the timestamp in TimestampEventArgs before checking for subscribers, then raises
        /// the event with this instance as sender.
        /// </summary>
        private void OnTimestampUpdated(DateTime timestamp)
        {
            TimestampEventArgs args = new TimestampEventArgs(timestamp);
            // Each On* helper below raises its event only when there is at least one subscriber.
            // Raising with no subscribers would otherwise throw NullReferenceException.
            if (TimestampUpdated != null)
                TimestampUpdated(this, args);
        }

        private void OnChestItemMounted(HouseUpdatedEventArgs args)
        {
            if (ChestItemMounted != null)
                ChestItemMounted(this, args);
        }

        private void OnRecipeBought(RecipeBoughtEventArgs args)
        {
            if(RecipeBought != null)
                RecipeBought(this, args);
        }

        private void OnCantBuyRecipe()
        {
            if (CantBuyRecipe != null)
                CantBuyRecipe(this, EventArgs.Empty);
        }

        private void OnChestItemUnmounted(HouseUpdatedEventArgs args)
        {
            if (ChestItemUnmounted != null)
                ChestItemUnmounted(this, args);
        }

        private void OnChestItemUsed(ItemReceivedEventArgs args)
        {
            if (ChestItemUsed != null)
                ChestItemUsed(this, args);
        }

        /// <summary>
        /// Each Invalid* helper passes the server's pet payload through unchanged to its own event.
        /// </summary>
        private void OnInvalidRiggingUpdate(PetDownloadedEventArgs petDownloadedEventArgs)
        {
            if (InvalidRiggingUpdate != null)
                InvalidRiggingUpdate(this, petDownloadedEventArgs);
        }

        private void OnInvalidRoomUpdate(PetDownloadedEventArgs petDownloadedEventArgs)
        {
            if (InvalidRoomUpdate != null)
                InvalidRoomUpdate(this, petDownloadedEventArgs);
        }

        private void OnInvalidUseChestItem(PetDownloadedEventArgs petDownloadedEventArgs)
        {
            if (InvalidUseChestItem != null)
                InvalidUseChestItem(this, petDownloadedEventArgs);
        }

        private void OnEnergyPurchased(EnergyPurchasedEventArgs e)
        {
            if(EnergyPurchased != null)
            {
                EnergyPurchased(this, e);
            }
        }

        private void OnImpossibleStartQuest()
        {
            if(ImpossibleStartQuest != null)
            {
                ImpossibleStartQuest(this, EventArgs.Empty);
            }
        }

        private void OnQuestCompleted(QuestsCompletedEventArgs args)
        {
            if (QuestsCompleted != null)
                QuestsCompleted(this, args);
        }

        private void OnQuestsProgressUpdated(QuestsProgressUpdatedEventArgs args)
        {
            if (QuestsProgressUpdated != null)
                QuestsProgressUpdated(this, args);
        }

        private void OnQuestStarted(QuestStartedEventArgs args)
        {
            if (QuestStarted != null)
                QuestStarted(this, args);
        }

        /// <summary>
        /// The three profile helpers raise parameterless events and are called only from
        /// HandleUpdateProfileResponse.
        /// </summary>
        private void OnUpdateProfileSuccess()
        {
            if(UpdateProfileSuccess != null)
            {
                UpdateProfileSuccess(this, EventArgs.Empty);
            }        
        }

        private void OnUpdateProfileUsernameExist()
        {
            if (UpdateProfileUsernameExist != null)
            {
                UpdateProfileUsernameExist(this, EventArgs.Empty);
            }        
        }

        private void OnUpdateProfileEmailExist()
        {
            if(UpdateProfileEmailExist != null)
            {
                UpdateProfileEmailExist(this, EventArgs.Empty);
            }        
        }
    }
}
