// Stand-in for the game's Photon server: shop, skills, lab and pet update operations on the stored pet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using games.BattleForNiria.Client.Networking;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        private readonly List<Score> labScores = new List<Score>();

        private class Score
        {
            public string PetId;
            public int Points;
            public DateTime Time;
        }

        private bool HandlePetOperation(Session session, byte op, Dictionary<byte, object> p)
        {
            User user = session.User;
            PetDTO pet = user.Pet;
            switch (op)
            {
                case OperationCode.GetAvailableItems:
                    Respond(session, op, 0, new Dictionary<byte, object> { { ParameterCode.ItemId, Catalog.ShopItems } });
                    return true;
                case OperationCode.BuyItem:
                    BuyItem(session, op, Get<string>(p, ParameterCode.ItemId));
                    return true;
                case OperationCode.LearnSkill:
                case OperationCode.LevelUpSkill:
                    LearnSkill(session, op, Get<string>(p, ParameterCode.SkillId));
                    return true;
                case OperationCode.GetTopPlayers:
                    Respond(session, op, 0, new Dictionary<byte, object>
                    {
                        { ParameterCode.Result, new LabGameStatisticsDTO { DayTopPlayers = TopPlayers(TimeSpan.FromDays(1)), MonthTopPlayers = TopPlayers(TimeSpan.FromDays(30)) } }
                    });
                    return true;
                case OperationCode.SaveGameResults:
                    SaveGameResults(session, op, Get<short>(p, ParameterCode.GameResult));
                    return true;
                case OperationCode.CraftItem:
                    CraftItem(session, op, Get<CraftingRecipeDTO>(p, ParameterCode.CraftingRecipe));
                    return true;
                case (byte)PetUpdateOperationsEnum.UpdateRigging:
                    UpdateRigging(session, op, Get<RiggingUpdateDTO>(p, ParameterCode.RiggingUpdate));
                    return true;
                case (byte)PetUpdateOperationsEnum.MountChestItem:
                case (byte)PetUpdateOperationsEnum.UnmountChestItem:
                    MoveHouseItem(session, op, Get<string>(p, ParameterCode.ItemId), Get<byte>(p, ParameterCode.RoomIndex), Get<byte>(p, ParameterCode.SlotIndex));
                    return true;
                case (byte)PetUpdateOperationsEnum.UseChestItem:
                    UseChestItem(session, op, Get<string>(p, ParameterCode.ItemId));
                    return true;
                case (byte)PetUpdateOperationsEnum.PurchaseMedal:
                    PurchaseMedal(user, Get<string>(p, ParameterCode.MedalId));
                    return true;
                case (byte)PetUpdateOperationsEnum.BuyAndLearnRecipe:
                    BuyRecipe(session, op, Get<string>(p, ParameterCode.ItemId));
                    return true;
                case (byte)PetUpdateOperationsEnum.ChargeEnergy:
                    if (pet.RealMoney < Catalog.EnergyCostReal)
                    {
                        Respond(session, op, (short)ErrorReturnCode.CantPurchaseFullEnergy);
                        return true;
                    }
                    pet.RealMoney -= Catalog.EnergyCostReal;
                    Respond(session, op, 0, Balance(user));
                    return true;
                case (byte)PetUpdateOperationsEnum.StartQuest:
                    StartQuest(session, op, Get<string>(p, ParameterCode.Quest));
                    return true;
                case (byte)PetUpdateOperationsEnum.UpdateProfile:
                    UpdateProfile(session, op, Get<string>(p, ParameterCode.Username), Get<string>(p, ParameterCode.Password), Get<string>(p, ParameterCode.Mail));
                    return true;
                case (byte)PetUpdateOperationsEnum.AttachFacebookAccount:
                    string token = Get<string>(p, ParameterCode.AccessToken);
                    if (string.IsNullOrEmpty(token))
                    {
                        Respond(session, op, (short)ErrorReturnCode.InvalidFacebookAccessToken);
                        return true;
                    }
                    user.FacebookToken = token;
                    user.FacebookId = Store.StableHash(token);
                    Respond(session, op, 0, new Dictionary<byte, object> { { ParameterCode.FacebookID, user.FacebookId.Value } });
                    return true;
            }
            return false;
        }

        private void BuyItem(Session session, byte op, string itemId)
        {
            PetDTO pet = session.User.Pet;
            Price price;
            if (itemId == null || !(Catalog.RigItems.TryGetValue(itemId, out price) || Catalog.ChestItems.TryGetValue(itemId, out price)) ||
                pet.RealMoney < price.Real || pet.VirtualMoney < price.Virtual)
            {
                Respond(session, op, (short)OperationReturnCode.ImpossibleBuyItem);
                return;
            }
            InventoryUpdateActionDTO action = GiveItem(pet, itemId);
            if (action == null)
            {
                Respond(session, op, (short)OperationReturnCode.ImpossibleBuyItem, null, "The bag is full");
                return;
            }
            pet.RealMoney -= price.Real;
            pet.VirtualMoney -= price.Virtual;
            Store.Touch(session.User);
            Respond(session, op, 0, new Dictionary<byte, object>
            {
                { ParameterCode.InventoryUpdateAction, action },
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.VirtualMoney, pet.VirtualMoney },
                { ParameterCode.RealMoney, pet.RealMoney }
            });
        }

        // Level n costs the n-th level's Cost of SkillsConfig, in virtual money.
        private void LearnSkill(Session session, byte op, string skillId)
        {
            PetDTO pet = session.User.Pet;
            bool learn = op == OperationCode.LearnSkill;
            short impossible = (short)(learn ? OperationReturnCode.ImpossibleToLearnSkill : OperationReturnCode.ImpossibleLevelUpSkill);
            List<int> costs;
            SkillDTO skill = pet.Skills.FirstOrDefault(s => s.Id == skillId);
            if (skillId == null || !Catalog.SkillCosts.TryGetValue(skillId, out costs) || (learn ? skill != null : skill == null || skill.Level >= costs.Count))
            {
                Respond(session, op, impossible);
                return;
            }
            int level = learn ? 1 : skill.Level + 1;
            if (pet.VirtualMoney < costs[level - 1])
            {
                Respond(session, op, impossible, null, "Not enough money");
                return;
            }
            pet.VirtualMoney -= costs[level - 1];
            if (skill == null)
            {
                skill = new SkillDTO { Id = skillId };
                pet.Skills.Add(skill);
            }
            skill.Level = (byte)level;
            Store.Touch(session.User);
            Respond(session, op, 0, new Dictionary<byte, object>
            {
                { ParameterCode.Skill, new SkillDTO { Id = skillId, Level = skill.Level } },
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.VirtualMoney, pet.VirtualMoney },
                { ParameterCode.RealMoney, pet.RealMoney }
            });
        }

        private void SaveGameResults(Session session, byte op, short points)
        {
            if (points <= 0)
            {
                Respond(session, op, (short)ReturnCode.EmptyResult);
                return;
            }
            PetDTO pet = session.User.Pet;
            labScores.Add(new Score { PetId = pet.Id, Points = points, Time = DateTime.UtcNow });
            short reward = (short)(points / 10);
            pet.Experience += reward;
            pet.VirtualMoney += reward;
            Store.Touch(session.User);
            Respond(session, op, (short)ReturnCode.Ok, new Dictionary<byte, object>
            {
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.Experience, reward },
                { ParameterCode.GameCash, reward },
                { ParameterCode.GameResult, points }
            });
        }

        private List<LabGameRatingDTO> TopPlayers(TimeSpan period)
        {
            DateTime since = DateTime.UtcNow - period;
            var top = labScores
                .Where(s => s.Time >= since && Store.FindByPetId(s.PetId) != null)
                .GroupBy(s => s.PetId)
                .Select(g => new { PetId = g.Key, Points = g.Max(s => s.Points) })
                .OrderByDescending(s => s.Points)
                .Take(10)
                .ToList();
            return top.Select((s, i) => new LabGameRatingDTO { Pet = Store.FindByPetId(s.PetId).Pet, Points = s.Points, Position = i + 1 }).ToList();
        }

        private void CraftItem(Session session, byte op, CraftingRecipeDTO recipe)
        {
            PetDTO pet = session.User.Pet;
            List<string> sources = recipe == null || recipe.SourceItemIds == null ? new List<string>() : recipe.SourceItemIds.OrderBy(id => id, StringComparer.Ordinal).ToList();
            bool known = recipe != null && Catalog.CraftingRules.Any(rule => rule.ResultItemId == recipe.ResultItemId && rule.SourceItemIds.SequenceEqual(sources));
            if (!known || sources.GroupBy(id => id).Any(g => Store.ChestCount(pet, g.Key) < g.Count()))
            {
                Respond(session, op, (short)ReturnCode.ImpossibleCraftItem);
                return;
            }
            foreach (string id in sources)
            {
                Store.RemoveFromChest(pet, id, 1);
            }
            Store.AddToChest(pet, recipe.ResultItemId, 1);
            if (!Store.HasRecipe(pet, recipe.ResultItemId))
            {
                pet.Recipes.Add(new CraftingRecipeDTO { ResultItemId = recipe.ResultItemId, SourceItemIds = sources });
            }
            Store.Touch(session.User);
            Respond(session, op, (short)ReturnCode.Ok, new Dictionary<byte, object>
            {
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.CraftingRecipe, recipe },
                { ParameterCode.InventoryUpdateAction, new InventoryUpdateActionDTO { Source = InventoryItemSource.Chest, ItemDTO = new ChestItemDTO { Id = recipe.ResultItemId, ItemsCount = 1 } } }
            });
        }

        // The new bag and rig may only hold items the pet already has (the client can throw items away).
        private void UpdateRigging(Session session, byte op, RiggingUpdateDTO update)
        {
            PetDTO pet = session.User.Pet;
            List<RigItemDTO> bag = update == null ? null : update.BagItems ?? new List<RigItemDTO>();
            List<RigItemDTO> rig = update == null ? null : update.RigItems ?? new List<RigItemDTO>();
            Dictionary<string, int> owned = pet.Bag.Concat(pet.Rigging).GroupBy(i => i.Id).ToDictionary(g => g.Key, g => g.Count());
            if (update == null || bag.Concat(rig).GroupBy(i => i.Id).Any(g => !owned.ContainsKey(g.Key) || owned[g.Key] < g.Count()) ||
                bag.Any(i => i.SlotIndex >= BagSize) || bag.GroupBy(i => i.SlotIndex).Any(g => g.Count() > 1))
            {
                Respond(session, op, (short)ErrorReturnCode.InvalidData, PetParameters(session.User));
                return;
            }
            pet.Bag = bag;
            pet.Rigging = rig;
            Store.Touch(session.User);
            Respond(session, op, 0, new Dictionary<byte, object> { { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) } });
        }

        private void MoveHouseItem(Session session, byte op, string itemId, byte room, byte slot)
        {
            PetDTO pet = session.User.Pet;
            string slotType;
            string itemSlotType;
            HouseItemDTO placed = pet.House.FirstOrDefault(h => h.RoomIndex == room && h.SlotIndex == slot);
            bool mount = op == (byte)PetUpdateOperationsEnum.MountChestItem;
            bool possible = mount
                ? placed == null && itemId != null && Store.ChestCount(pet, itemId) > 0 &&
                  Catalog.HouseSlots.TryGetValue(Catalog.HouseKey(room, slot), out slotType) &&
                  Catalog.MountSlotTypes.TryGetValue(itemId, out itemSlotType) && itemSlotType == slotType
                : placed != null && placed.Id == itemId;
            if (!possible)
            {
                Respond(session, op, (short)ErrorReturnCode.InvalidData, PetParameters(session.User));
                return;
            }
            if (mount)
            {
                Store.RemoveFromChest(pet, itemId, 1);
                pet.House.Add(new HouseItemDTO { Id = itemId, RoomIndex = room, SlotIndex = slot });
            }
            else
            {
                pet.House.Remove(placed);
                Store.AddToChest(pet, itemId, 1);
            }
            Store.Touch(session.User);
            Respond(session, op, 0, new Dictionary<byte, object>
            {
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.ItemId, itemId },
                { ParameterCode.RoomIndex, room },
                { ParameterCode.SlotIndex, slot }
            });
        }

        private void UseChestItem(Session session, byte op, string itemId)
        {
            PetDTO pet = session.User.Pet;
            if (itemId == null || Store.ChestCount(pet, itemId) <= 0)
            {
                Respond(session, op, (short)ErrorReturnCode.InconsistentUpdate, PetParameters(session.User));
                return;
            }
            Store.RemoveFromChest(pet, itemId, 1);
            CraftingRecipeDTO recipe;
            // A used recipe item teaches its recipe, as the client's Pet.UseItem does.
            if (Catalog.RecipeItems.TryGetValue(itemId, out recipe) && !Store.HasRecipe(pet, recipe.ResultItemId))
            {
                pet.Recipes.Add(new CraftingRecipeDTO { ResultItemId = recipe.ResultItemId, SourceItemIds = new List<string>(recipe.SourceItemIds) });
            }
            Store.Touch(session.User);
            Respond(session, op, 0, new Dictionary<byte, object>
            {
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.ItemId, itemId }
            });
        }

        // The client has no handler for a response: success comes as event 224, a refusal as nothing.
        private void PurchaseMedal(User user, string medalId)
        {
            PetDTO pet = user.Pet;
            Price price;
            string required;
            if (medalId == null || !Catalog.Medals.TryGetValue(medalId, out price) || pet.Medals.Contains(medalId) ||
                (Catalog.MedalRequirements.TryGetValue(medalId, out required) && !pet.Medals.Contains(required)) ||
                pet.RealMoney < price.Real || pet.VirtualMoney < price.Virtual)
            {
                Console.Error.WriteLine("GameServer: medal " + medalId + " refused to " + user.Username);
                return;
            }
            pet.RealMoney -= price.Real;
            pet.VirtualMoney -= price.Virtual;
            pet.Medals.Add(medalId);
            Store.Touch(user);
            SendEvent(user, MedalEarnedEvent, new Dictionary<byte, object>
            {
                { (byte)CommonDataCodes.Timestamp, new DateTimeDTO(user.Timestamp) },
                { (byte)CommonDataCodes.VirtualMoney, pet.VirtualMoney },
                { (byte)CommonDataCodes.RealMoney, pet.RealMoney },
                { (byte)CommonDataCodes.MedalIds, new ArrayList { medalId } }
            });
        }

        private void BuyRecipe(Session session, byte op, string recipeItemId)
        {
            PetDTO pet = session.User.Pet;
            CraftingRecipeDTO recipe;
            Price price = null;
            if (recipeItemId == null || !Catalog.RecipeItems.TryGetValue(recipeItemId, out recipe) || !Catalog.ChestItems.TryGetValue(recipeItemId, out price) ||
                Store.HasRecipe(pet, recipe.ResultItemId) || pet.RealMoney < price.Real || pet.VirtualMoney < price.Virtual)
            {
                Respond(session, op, (short)ErrorReturnCode.CantBuyCandyForRecipe);
                return;
            }
            pet.RealMoney -= price.Real;
            pet.VirtualMoney -= price.Virtual;
            var learned = new CraftingRecipeDTO { ResultItemId = recipe.ResultItemId, SourceItemIds = new List<string>(recipe.SourceItemIds) };
            pet.Recipes.Add(learned);
            Dictionary<byte, object> parameters = Balance(session.User);
            parameters.Add(ParameterCode.Recipe, learned);
            Respond(session, op, 0, parameters);
        }

        // Touches the pet and gives Timestamp, Balance (real money) and Delta (virtual money).
        private static Dictionary<byte, object> Balance(User user)
        {
            Store.Touch(user);
            return new Dictionary<byte, object>
            {
                { ParameterCode.Timestamp, new DateTimeDTO(user.Timestamp) },
                { ParameterCode.Balance, user.Pet.RealMoney },
                { ParameterCode.Delta, user.Pet.VirtualMoney }
            };
        }

        private void StartQuest(Session session, byte op, string questId)
        {
            PetDTO pet = session.User.Pet;
            if (questId == null || !Catalog.QuestIds.Contains(questId) || pet.Quests.Any(q => q.Id == questId))
            {
                Respond(session, op, (short)ErrorReturnCode.QuestFailed);
                return;
            }
            pet.Quests.Add(new QuestDTO { Id = questId, Progress = new List<ActionProgressDTO>() });
            Store.Touch(session.User);
            Respond(session, op, 0, new Dictionary<byte, object>
            {
                { ParameterCode.Timestamp, new DateTimeDTO(session.User.Timestamp) },
                { ParameterCode.Quest, questId }
            });
        }

        private void UpdateProfile(Session session, byte op, string username, string password, string mail)
        {
            User user = session.User;
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                Respond(session, op, (short)ErrorReturnCode.InvalidData);
                return;
            }
            if (Store.Users.Any(u => u != user && u.Username == username))
            {
                Respond(session, op, (short)ErrorReturnCode.UsernameAlreadyExist);
                return;
            }
            if (!string.IsNullOrEmpty(mail) && Store.Users.Any(u => u != user && u.Mail == mail))
            {
                Respond(session, op, (short)ErrorReturnCode.EmailAlreadyExist);
                return;
            }
            user.Username = username;
            user.Password = password;
            if (!string.IsNullOrEmpty(mail))
            {
                user.Mail = mail;
            }
            user.Pet.Nickname = username;
            Store.Touch(user);
            var parameters = new Dictionary<byte, object>
            {
                { ParameterCode.Username, username },
                { ParameterCode.Password, password },
                { ParameterCode.Timestamp, new DateTimeDTO(user.Timestamp) }
            };
            if (user.Mail != null)
            {
                parameters.Add(ParameterCode.Mail, user.Mail);
            }
            Respond(session, op, 0, parameters);
        }
    }
}
