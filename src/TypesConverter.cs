/*
 * Maps between server data contracts and client game objects: pets in both directions, enemy pets,
 * inventory updates, match-3 boards, quests and skill context data. PetDtoToPlayerPet rebuilds
 * each container from Game.Configuration and item lookups through ItemsFactory and MedalsFactory,
 * so configuration must be loaded before any pet conversion. PlayerPetToPetDto walks those
 * containers back into DTO lists, writing occupied bag, rigging and house slots only. Quest
 * conversion starts from a configured quest and layers stored progress onto it through
 * FillQuestProgress.
 */
using System.Collections.Generic;
using System.Linq;

using Games.BattleForNiria.Common.DataContracts;

using UnityEngine;
using System.Collections;
using Games.BattleForNiria.Common;

public static class TypesConverter
{
    public static PlayerPet PetDtoToPlayerPet(PetDTO petDto)
    {
        // The genome string is parsed here, and PlayerPetToPetDto writes it back with
        // Genom.ToString().
        var genom = new Genom(petDto.Genome);
        var pet = new PlayerPet(petDto.Nickname, genom)
        {
            Id = petDto.Id,
            PortalProgress = petDto.PortalProgress
        };
		
        pet.SetBalance(new Money(petDto.RealMoney, petDto.VirtualMoney));
		
		
        pet.Chest = new Chest();
        if (petDto.Chest != null)
        {
            foreach (ChestItemDTO chestItemDto in petDto.Chest)
            {
                Item itemById = ItemsFactory.GetItemByID(chestItemDto.Id);
                // Chest entries whose id is unknown or not a ChestItem are skipped without
                // logging.
                if (itemById != null && itemById is ChestItem)
                {
                    pet.Chest.AddItem((ChestItem)itemById, chestItemDto.ItemsCount);
                }
            }
        }
		
		
        pet.Bag = new Bag(16);
        if (petDto.Bag != null)
        {
            foreach (RigItemDTO rigItemDto in petDto.Bag)
            {
               // Bag items keep their stored slot index, while rigging below passes only the item
               // to AddRig.
               pet.Bag.AddRig(ItemsFactory.GetRigItemByID(rigItemDto.Id), rigItemDto.SlotIndex);
            }
        }
		
		
        pet.Rigging = new Rigging(Game.Configuration.RigSlotsConfig);
        if (petDto.Rigging != null)
        {
            foreach (RigItemDTO rigItemDto in petDto.Rigging)
            {
                RigItem itemById = ItemsFactory.GetRigItemByID(rigItemDto.Id);
                pet.Rigging.AddRig(itemById);
            }
        }
		
        pet.House = new House(Game.Configuration.HouseConfig);
        if (petDto.House != null)
        {
            foreach (HouseItemDTO houseItemDto in petDto.House)
            {
                // An entry is placed only if its room, slot and item all resolve; any miss logs an
                // error, drops that entry and moves on to the next one.
                Room roomByIndex = pet.House.GetRoomByIndex(houseItemDto.RoomIndex);
                if (roomByIndex != null)
                {
                    HouseSlot slotByIndex = roomByIndex.GetSlotByIndex(houseItemDto.SlotIndex);
                    if (slotByIndex != null)
                    {
                        ChestItem chestItemById = (ChestItem)ItemsFactory.GetItemByID(houseItemDto.Id);
                        if (chestItemById != null)
                            slotByIndex.PlaceItem(chestItemById);
                        else
                        {
                            UnityEngine.Debug.LogError("Could not find item !" + houseItemDto.Id);
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("Slot with index " + houseItemDto.SlotIndex + "not found in config");
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("Room with index " + houseItemDto.RoomIndex + "not found in config");
                }
            }
        }


        pet.Recipies = new List<Recipe>();
        if (petDto.Recipes != null)
        {
            foreach (var recipe in petDto.Recipes)
            {
                var current = new Recipe();
                current.ResultItemId = recipe.ResultItemId;
                // SourceItemIds is copied into a new list, so the Recipe does not share the DTO's
                // list.
                current.SourceItemIds = new List<string>(recipe.SourceItemIds);
                pet.Recipies.Add(current);
            }
        }
		
        pet.Medals = new List<Medal>();
        if (petDto.Medals != null)
        {
            foreach (var medal in petDto.Medals)
            {
                // Medals arrive as plain id strings and are resolved through MedalsFactory.
                pet.Medals.Add(MedalsFactory.GetMedalItemByID(medal));
            }
        }

        pet.Quests = new List<Quest>();
        if (petDto.Quests != null)
        {
            foreach (var questDto in petDto.Quests)
            {
                Quest quest = QuestDtoToQuest(questDto);
                pet.Quests.Add(quest);
            }
        }

        // The helper returns null only when petDto.Skills is null, which selects the parameterless
        // LearnedSkills; otherwise it returns a List, so this cast succeeds.
        List<SkillInfo> skillsInfos = (List < SkillInfo>)SkillDtoToSkillInfo(petDto.Skills);
        pet.LearnedSkills = skillsInfos != null ? new LearnedSkills(skillsInfos) : new LearnedSkills();

        pet.TotalExperience = petDto.Experience;
        pet.PortalProgress = petDto.PortalProgress;
        // A pet that is already loaded carries its current energy over to the rebuilt pet. On
        // first load the pet starts at MaxEnergyWithEffects, read after Rigging and LearnedSkills
        // are set above.
        if (Game.MyPet != null)
        {
            pet.Energy = Game.MyPet.Energy;
        }
        else
        {
            pet.Energy = pet.MaxEnergyWithEffects;
        }
        return pet;
    }

    public static PetDTO PlayerPetToPetDto(PlayerPet pet)
    {
        // Unlike bag and rigging, every chest slot is written, and each slot's ChestItem is read
        // without a null check.
        var chest = new List<ChestItemDTO>();
        if (pet.Chest != null)
        {
            foreach (ChestSlot chestSlot in pet.Chest.Slots)
            {
                var chestitemdto = new ChestItemDTO
                {
                    Id = chestSlot.ChestItem.Id,
                    ItemsCount = chestSlot.ItemsCount
                };
                chest.Add(chestitemdto);
            }
        }

        
        var bag = new List<RigItemDTO>();
        if (pet.Bag != null)
        {
            foreach (BagSlot bagSlot in pet.Bag.BagSlots)
            {
                if (bagSlot.RigItem != null)
                {
                    // Slot indices are stored as bytes, so they must lie in 0 to 255 to
                    // round-trip.
                    var rigitemdto = new RigItemDTO
                    {
                        SlotIndex = (byte)bagSlot.Index,
                        Id = bagSlot.RigItem.Id
                    };
                    bag.Add(rigitemdto);
                }
            }
        }
		
		
        var rigging = new List<RigItemDTO>();
        if (pet.Rigging != null)
        {
            foreach (RigSlot rigSlot in pet.Rigging.RigSlots)
            {
                if (rigSlot.RigItem != null)
                {
                    var rigitemdto = new RigItemDTO
                    {
                        Id = rigSlot.RigItem.Id,
                        SlotIndex = (byte)rigSlot.Index
                    };
                    rigging.Add(rigitemdto);
                }
            }
        }
		

        var house = new List<HouseItemDTO>();
        if (pet.House != null)
        {
            foreach(Room room in pet.House.Rooms)
			{
				foreach(HouseSlot slot in room.HouseSlots)
				{
					// Each entry records room and slot index, so PetDtoToPlayerPet can place the
					// item back into the same HouseSlot.
					if (slot.IsTaken)
					{
						house.Add(new HouseItemDTO{
						          	Id = slot.Item.Id,
			                 		RoomIndex = (byte)slot.RoomIndex,
			                 		SlotIndex = (byte)slot.Index	});
					}
				}
			}
        }
		

        var skills = new List<SkillDTO>();
        // LearnedSkills is read without a null check, so the pet must have one; PetDtoToPlayerPet
        // always assigns it.
        if (pet.LearnedSkills.Count > 0)
        {
            foreach (var learnedskill in pet.LearnedSkills)
            {
                var skilldto = new SkillDTO
                {
                    Id = learnedskill.Id,
                    Level = (byte)learnedskill.SkillLevel
                };
                skills.Add(skilldto);
            }
        }

        var recepies = new List<CraftingRecipeDTO>();
        if (pet.Recipies != null)
        {
            foreach (Recipe recipe in pet.Recipies)
            {
                var recipedto = new CraftingRecipeDTO();
                recipedto.ResultItemId = recipe.ResultItemId;
                recipedto.SourceItemIds = recipe.SourceItemIds;
                recepies.Add(recipedto);
            }
        }

        var medals = new List<string>();
        if (pet.Medals != null)
        {
            foreach (var medal in pet.Medals)
            {
                medals.Add(medal.Id);
            }
        }

        var petdto = new PetDTO();
        petdto.Id = pet.Id;
        petdto.Genome = pet.Genom.ToString();
        petdto.Experience = pet.TotalExperience;       
        petdto.Nickname = pet.Name;
        petdto.Chest = chest;
        petdto.Bag = bag;
        petdto.Rigging = rigging;
        petdto.House = house;
        petdto.Skills = skills;
        petdto.Recipes = recepies;
        petdto.Medals = medals;
        petdto.PortalProgress = (byte)pet.PortalProgress;
	
        return petdto;
    }

    public static EnemyPet PetDtoToEnemyPet(PetDTO petDto)
    {
        Genom genom = new Genom(petDto.Genome);
        string name = petDto.Nickname;
        string id = petDto.Id;
        // For mobs the DTO nickname holds the mob's config ID. The first matching MobConfig
        // supplies the display name and id, and with no match the DTO values are kept.
        if (genom.PetType == PetType.Mob) // this is mob, data should be overriden from config
        {
            MobsConfig mobsConfig = Game.Configuration.MobsConfig;
            foreach (var mobConfig in mobsConfig.Mobs)
            {
                if (mobConfig.ID == name)
                {
                    name = mobConfig.Name;
                    id = mobConfig.ID;
                    break;
                }
            }
        }
        // Apart from name, genome, experience and user id, only rigging is restored for enemies;
        // chest, bag, house and skills are not.
        var enemyPet = new EnemyPet(name, genom) { Id = id, TotalExperience = petDto.Experience, UserID = petDto.UserId};
		
		
        enemyPet.Rigging = new Rigging(Game.Configuration.RigSlotsConfig);
        if (petDto.Rigging != null)
        {
            foreach (RigItemDTO rigItemDto in petDto.Rigging)
            {
                RigItem itemById = ItemsFactory.GetRigItemByID(rigItemDto.Id);
                enemyPet.Rigging.AddRig(itemById);
            }
        }		
        return enemyPet;
    }

    public static Item InventoryActionToItem(InventoryUpdateActionDTO dto)
    {
        Item item;
        // The ItemDTO cast must match dto.Source: Rig expects a RigItemDTO and Chest a
        // ChestItemDTO, and a mismatch throws InvalidCastException. Any other source throws
        // NotSupportedException.
        switch (dto.Source)
        {
            case InventoryItemSource.Rig:
                var rigItemDto = (RigItemDTO)dto.ItemDTO;
                item = ItemsFactory.GetRigItemByID(rigItemDto.Id);
                break;
                
            case InventoryItemSource.Chest:
                var chestItemDto = (ChestItemDTO)dto.ItemDTO;
                item = ItemsFactory.GetChestItemByID(chestItemDto.Id);
                break;
                
            default:
                throw new System.NotSupportedException(string.Format("Inventory item source {0} is not supported.", dto.Source));
        }
        return item;
    }

    public static Match3Item[][] CreateMatch3Grid(BattleObjectKind[] dto, int dimX, int dimY)
    {
        AssertUtils.NotNull(dto, "dto");
        // The flat array is column-major: index / dimY gives the column and index % dimY the row,
        // so with dimY = 8, index 13 lands at column 1, row 5. Max turns a negative dimX into an
        // empty grid. dto must hold at most dimX * dimY entries, and cells past dto.Length stay
        // null.
        var match3Grid = new Match3Item[System.Math.Max(dimX, 0)][];
        for (int colIndex = 0; colIndex < dimX; ++colIndex)
        {
            match3Grid[colIndex] = new Match3Item[dimY];
        }
		
        for (int index = 0; index < dto.Length; ++index)
        {
            var item = new Match3Item(index / dimY, index % dimY, ConvertBattleObjectKind(dto[index]));
            match3Grid[item.Col][item.Row] = item;
        }
		
        return match3Grid;
    }
	
    static Match3ItemType ConvertBattleObjectKind(BattleObjectKind kind)
    {
        // Kinds without a case here map to Match3ItemType.None.
        switch (kind)
        {
            case BattleObjectKind.Blue:
                return Match3ItemType.Blue;
            case BattleObjectKind.Green:
                return Match3ItemType.Green;
            case BattleObjectKind.Red:
                return Match3ItemType.Red;
            case BattleObjectKind.Skull:
                return Match3ItemType.Skull;
            default:
                return Match3ItemType.None;
        }
    }

    private static IEnumerable<SkillInfo> SkillDtoToSkillInfo(IEnumerable<SkillDTO> skillsDTO)
    {
        // Returning null rather than an empty list lets PetDtoToPlayerPet tell a missing skills
        // list from an empty one.
        if (skillsDTO == null)
            return null;

        List<SkillInfo> infos = new List<SkillInfo>();
        foreach (var skillDTO in skillsDTO)
        {
            infos.Add(new SkillInfo { Id = skillDTO.Id, Level = skillDTO.Level });
        }

        return infos;
    }

    private static Quest QuestDtoToQuest(QuestDTO dto)
    {
        // State and progress are set on the Clone() result, not on the QuestsConfig entry itself.
        Quest result = Game.Configuration.QuestsConfig.GetById(dto.Id).Clone();
        result.State = dto.IsCompleted ? QuestState.Finished : QuestState.InProgress;
        if (dto.Progress != null)
        {
	        foreach (ActionProgressDTO actionProgress in dto.Progress)
	        {
	            FillQuestProgress(result, actionProgress);
	        }
        }
        
        // This runs after the stored progress is applied, so a completed quest always ends with
        // every task at its TargetProgress, whatever progress was saved.
        if (dto.IsCompleted)
        {
            foreach (QuestTask task in result.Tasks)
            {
                task.CurrentProgress = task.TargetProgress;
            }
        }
	        
        return result;
    }

    private static void FillQuestProgress(Quest quest, ActionProgressDTO dto)
    {
        // ContextData is indexed by the byte value of ContextDataParameters, and each value is a
        // GenericTypeDTO converted to string or int. UseOnItem, UseSkill and KillMob update the
        // single task whose target id matches. Craft and InteractWithObject give one shared
        // progress value to every task of that type. Any other ActionType throws
        // NotImplementedException, which aborts the whole pet conversion.
        switch (dto.ActionType)
        {
            case ActionType.UseOnItem:
                {
                    string itemId = (dto.ContextData[(byte)ContextDataParameters.ItemId] as GenericTypeDTO<string>);
                    int current = (int)(dto.ContextData[(byte)ContextDataParameters.CurrentProggress] as GenericTypeDTO<int>);
                    quest.GetTaskByTargetId(itemId).CurrentProgress = current;
                } break;

            case ActionType.Craft:
                {
                    int current = (int)(dto.ContextData[(byte)ContextDataParameters.CurrentProggress] as GenericTypeDTO<int>);
                    foreach (QuestTask task in quest.GetTasksOfType(ActionType.Craft))
                    {
                        task.CurrentProgress = current;
                    }
                } break;

            case ActionType.UseSkill:
                {
                    string skillId = (dto.ContextData[(byte)ContextDataParameters.SkillId] as GenericTypeDTO<string>);
                    int current = (int)(dto.ContextData[(byte)ContextDataParameters.CurrentProggress] as GenericTypeDTO<int>);
                    quest.GetTaskByTargetId(skillId).CurrentProgress = current;
                } break;

            case ActionType.KillMob:
                {
                    // KillMob reads the mob id from the ItemId parameter.
                    string itemId = (dto.ContextData[(byte)ContextDataParameters.ItemId] as GenericTypeDTO<string>);
                    int current = (int)(dto.ContextData[(byte)ContextDataParameters.CurrentProggress] as GenericTypeDTO<int>);
                    quest.GetTaskByTargetId(itemId).CurrentProgress = current;
                } break;

            case ActionType.InteractWithObject:
                {
                    int current = (int)(dto.ContextData[(byte)ContextDataParameters.CurrentProggress] as GenericTypeDTO<int>);
                    foreach (QuestTask task in quest.GetTasksOfType(ActionType.InteractWithObject))
                    {
                        task.CurrentProgress = current;
                    }
                } break;
                
            default: throw new System.NotImplementedException(string.Format("ActionType {0} is not supported", dto.ActionType));
        }
    }

    public static ContextDataDTO CreateSkillContextDTO(ContextData data)
    {
        var contextDTO = new ContextDataDTO();

        // Only the "Point" key is converted, with its coordinates cast to byte; other keys are
        // ignored.
        foreach (string key in data)
        {
            switch (key)
            {
                case "Point":
                    {
                        Point value = data.Get<Point>(key);
                        PointDTO pointDTO = new PointDTO() { X = (byte)value.x, Y = (byte)value.y };
                        contextDTO[(byte)ContextDataParameters.Position] = pointDTO;

                    } break;
            }
        }
        
        return contextDTO;
    }

    public static ContextData CreateSkillcontext(ContextDataDTO dto)
    {
        var context = new ContextData();
        // Only the Position key is read back, as "Point", mirroring CreateSkillContextDTO; other
        // keys are ignored.
        foreach (byte key in dto.InternalData.Keys)
        {
            switch ((ContextDataParameters)key)
            {
                case ContextDataParameters.Position: 
                        PointDTO point = (PointDTO)dto[(byte)ContextDataParameters.Position];
                        context.Set<Point>("Point", new Point(point.X, point.Y));
                    break;
            }
        }
        return context;
    }
}
