/*
 * Stores the current user and pet in PlayerPrefs as JSON and rebuilds them on load. A save first
 * copies live game state from Game.UserInfo and Game.MyPet into the cached UserSaveData and
 * PetSaveData records. It then serializes them with JsonFx, writing dates as UTC round-trip
 * strings, and stores them under "User_" and "Pet_" keys suffixed with the user id. A load runs
 * the other way: the id kept under "LastUser" picks the records, which are deserialized and
 * written back into Game. All methods share the two cached records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JsonFx.Json;
using UnityEngine;

public static class SavesManager
{
    /// <summary>
    /// Pet record cached from the last load or save; SaveEnergy replaces it with a fresh copy read
    /// from PlayerPrefs.
    /// </summary>
    public static PetSaveData PetSaveData { get; set; }

    /// <summary>
    /// User record cached from the last load or save; SavePet writes its HasPet flag, so it must be
    /// non-null before a pet is saved.
    /// </summary>
    public static UserSaveData UserSaveData { get; set; }

    /// <summary>
    /// Id of the user saved most recently, kept under "LastUser"; reading returns an empty string
    /// when nothing is stored, and setting it flushes PlayerPrefs at once.
    /// </summary>
    public static string LastUserId
    {
        get { return PlayerPrefs.GetString("LastUser", string.Empty); }
        
        set
        {
            PlayerPrefs.SetString("LastUser", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// True once LastUserId has been set, even to an empty string, whereas LoadLastUser treats an
    /// empty id as no user.
    /// </summary>
    public static bool HasUserId
    {
        get { return PlayerPrefs.HasKey("LastUser"); }
    }

    #region save
    /// <summary>
    /// Saves only when a pet exists; the callers in ServerEventListener pass the server timestamp
    /// of the event, which is stamped onto the record.
    /// </summary>
    public static void SavePet(DateTime timestamp)
    {
        if (Game.MyPet != null)
        {
            iPetLogger.Log(iPetLogger.LogTypes.Domain, "Saving Pet @ {0}", timestamp);
            // Refreshes the cached record from Game.MyPet before serializing, so the stored JSON
            // matches the live pet.
            ReadPetFromStatics();
            PetSaveData.Timestamp = timestamp;

            var json = new StringBuilder();
            
            using (var jsonWriter = new JsonWriter(json))
            {
                // Routes every DateTime through SerializeDateTime so stored times are UTC
                // round-trip strings.
                jsonWriter.Settings.DateTimeSerializer = SerializeDateTime;
                        
                jsonWriter.Write(PetSaveData);
            }

            // The key is "Pet_" plus the user id, e.g. "Pet_42" for id 42; LoadUser reads the same
            // key.
            PlayerPrefs.SetString(string.Concat("Pet_", Game.UserInfo.ID), json.ToString());
            // This changes only the in-memory user record; it reaches storage when SaveUser next
            // runs, and LoadUser reads a pet only if the stored flag is set.
            UserSaveData.HasPet = true;
            
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Updates only the energy field of the stored pet record and keeps every other field as last
    /// saved. The record is re-read from PlayerPrefs, and when nothing is stored the "null" default
    /// deserializes to null. The cached PetSaveData is therefore replaced by the stored copy.
    /// </summary>
    public static void SaveEnergy()
    {
        PetSaveData = JsonReader.Deserialize<PetSaveData>(PlayerPrefs.GetString("Pet_" + LastUserId, "null"));

        // Nothing is written when no pet record is stored or no pet is loaded.
        if (PetSaveData != null && Game.MyPet != null)
        {
            PetSaveData.Energy = Game.MyPet.Energy;
            
            var json = new StringBuilder();

            using (var jsonWriter = new JsonWriter(json))
            {
                jsonWriter.Settings.DateTimeSerializer = SerializeDateTime;

                jsonWriter.Write(PetSaveData);
            }

            PlayerPrefs.SetString(string.Concat("Pet_", Game.UserInfo.ID), json.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Copies Game.UserInfo into the cached record, remembers its id as LastUserId, then stores the
    /// JSON under "User_" plus the id.
    /// </summary>
    public static void SaveUser()
    {
        ReadUserFromStatics();
        iPetLogger.Log(iPetLogger.LogTypes.Domain, "Saving User @ {0}", UserSaveData.ID);

        // Set before writing, so the next LoadLastUser picks this user.
        LastUserId = UserSaveData.ID;

        var json = new StringBuilder();

        using (var jsonWriter = new JsonWriter(json))
        {
            jsonWriter.Settings.DateTimeSerializer = SerializeDateTime;

            jsonWriter.Write(UserSaveData);
        }

        PlayerPrefs.SetString(string.Concat("User_", Game.UserInfo.ID), json.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes dates in the round-trip "o" format. Local times are converted to UTC first, so 14:00
    /// local at UTC+2 becomes 12:00 with a trailing Z. Utc values are written as they are.
    /// Unspecified values are written unchanged with no offset marker, since the kind gives no zone
    /// to convert from.
    /// </summary>
    private static void SerializeDateTime(JsonWriter writer, DateTime value)
    {
        switch (value.Kind)
        {
            case DateTimeKind.Utc:
                break;
            case DateTimeKind.Local:
                value = value.ToUniversalTime();
                break;
            default:
                writer.Write(string.Format("{0:o}", value));
                return;
        }

        writer.Write(string.Format("{0:o}", value));
    }
    #endregion

    #region load
    /// <summary>
    /// Loads the user whose id was last saved. Returns false only when no id is stored or it is
    /// empty; it returns true even if LoadUser finds no record for that id.
    /// </summary>
    public static bool LoadLastUser()
    {
        if (!string.IsNullOrEmpty(LastUserId))
        {
            LoadUser(LastUserId);
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does nothing if no "User_" record exists for the id. Otherwise it rebuilds Game.UserInfo
    /// and, when the record says the user has a pet, deserializes and rebuilds the pet as well.
    /// </summary>
    public static void LoadUser(string id)
    {
        if (PlayerPrefs.HasKey("User_" + id))
        {
            iPetLogger.Log(iPetLogger.LogTypes.Domain, "Loading user {0}", id);
                        
            var userSaveDataString = PlayerPrefs.GetString("User_" + id, "null");
            UserSaveData = JsonReader.Deserialize<UserSaveData>(userSaveDataString);
            WriteUserToStatics(UserSaveData);

            if (UserSaveData.HasPet)
            {
                var petSaveDataString = PlayerPrefs.GetString("Pet_" + id, "null");
                PetSaveData = JsonReader.Deserialize<PetSaveData>(petSaveDataString);
                
                // A missing pet record yields the "null" default, which deserializes to null; the
                // user is then re-saved with HasPet cleared so later loads skip the pet.
                if (PetSaveData != null)
                {
                    WritePetToStatics(PetSaveData);
                }
                else
                {
                    Debug.LogWarning("Error when loading pet from registry!");
                    UserSaveData.HasPet = false;
                    SaveUser();
                }
            }
        }
    }
    #endregion

    #region clear
    /// <summary>
    /// Deletes every PlayerPrefs key, not only the saves, so LastUser, CradleTimeStamp and any
    /// other stored settings go too; it then clears the in-memory records and logs out of Facebook.
    /// </summary>
    public static void ClearAllSaves()
    {
        PetSaveData = null;
        UserSaveData = null;
        Game.MyPet = null;
        
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        FacebookUtility.Logout();
    }

    /// <summary>
    /// Removes only the last user's pet record; the user record and its stored HasPet flag stay as
    /// they are.
    /// </summary>
    public static void ClearPetSaves()
    {
        PetSaveData = null;
        Game.MyPet = null;
        if (HasUserId && PlayerPrefs.HasKey("Pet_" + LastUserId)) PlayerPrefs.DeleteKey("Pet_" + LastUserId);
        PlayerPrefs.Save();

        FacebookUtility.Logout();
    }
    #endregion

    #region statics_write
    /// <summary>
    /// Replaces Game.UserInfo with a new object built from the loaded record.
    /// </summary>
    private static void WriteUserToStatics(UserSaveData userSaveData)
    {
        Game.UserInfo = new UserInfo
        {
            EMail = userSaveData.EMail,
            ID = userSaveData.ID,
            Username = userSaveData.Username,
            Password = userSaveData.Password,
            FacebookId = userSaveData.FacebookId
        };
    }

    /// <summary>
    /// Builds Game.MyPet from a save record only when no pet is loaded yet; an existing pet is left
    /// untouched. Chest, rig and bag item ids that ItemsFactory cannot resolve are skipped, so
    /// those items are dropped instead of failing the load.
    /// </summary>
    private static void WritePetToStatics(PetSaveData saveData)
    {
        if (Game.MyPet == null)
        {
            Game.MyPet = new PlayerPet(saveData.Name, new Genom(saveData.Genom));
            Game.MyPet.Id = saveData.ID;
            Game.MyPet.SetBalance(saveData.Balance);
            Game.MyPet.Chest = new Chest();
            foreach (ChestSlotInfo slotInfo in saveData.ChestSlots)
            {
                var item = (ChestItem)ItemsFactory.GetItemByID(slotInfo.ItemID);
                if (item != null)
                {
                    Game.MyPet.Chest.Slots.Add(new ChestSlot
                    {
                        ChestItem = item,
                        ItemsCount = (short)slotInfo.ItemsCount,
                        ChestCategory = item.Category
                    });
                }
            }
            // Rig slots come from configuration and saved rig items are then added to them by id;
            // a null saved list counts as empty.
            Game.MyPet.Rigging = new Rigging(Game.Configuration.RigSlotsConfig);
            if (saveData.RigSlots != null)
            {
                foreach (RigSlotInfo slotInfo in saveData.RigSlots)
                {
                    var rigItem = ItemsFactory.GetRigItemByID(slotInfo.ItemID);
                    if (rigItem != null)
                    {
                        Game.MyPet.Rigging.AddRig(rigItem);
                    }
                }
            }

            Game.MyPet.Bag = new Bag(16);
            if (saveData.BagSlots != null)
            {
                foreach (var slotInfo in saveData.BagSlots)
                {
                    var rigItem = ItemsFactory.GetRigItemByID(slotInfo.ItemID);
                    if (rigItem != null)
                    {
                        // Each saved bag item goes back to its stored slot index.
                        Game.MyPet.Bag.AddRig(ItemsFactory.GetRigItemByID(rigItem.Id), slotInfo.Index);
                    }
                }
            }
            // A save without rooms falls back to the configured default house.
            HouseInfo house = null;
            if (saveData.House != null && saveData.House.Rooms != null)
            {
                house = saveData.House;
            }
            else
            {
                house = Game.Configuration.HouseConfig;
            }
            Game.MyPet.House = new House(house);
            Game.MyPet.Recipies = new List<Recipe>();
            if (saveData.Recipies != null)
            {
                foreach (var recipeInfo in saveData.Recipies)
                {
                    Game.MyPet.Recipies.Add(recipeInfo);
                }
            }
            Game.MyPet.Medals = new List<Medal>();
            if (saveData.Medals != null)
            {
                foreach (MedalInfo medalInfo in saveData.Medals)
                {
                    // Medals are looked up in configuration by id, so only the saved id is used.
                    Game.MyPet.Medals.Add(Game.Configuration.MedalsConfig.GetById(medalInfo.Id));
                }
            }
            Game.MyPet.Quests = new List<Quest>();
            // Quests come from configuration by id. Their state and each task's progress are then
            // overwritten from the save, matching tasks by type and target id.
            foreach (var questInfos in saveData.Quests)
            {
                var quest = Game.Configuration.QuestsConfig.GetById(questInfos.QuestId);
                quest.State = questInfos.State;
                foreach (var taskDao in quest.Tasks)
                {
                    taskDao.CurrentProgress = questInfos.GetTaskInfo(taskDao.TaskType, taskDao.TargetId).CurrentProgress;
                }
                Game.MyPet.Quests.Add(quest);
            }
            Game.MyPet.LearnedSkills = new LearnedSkills(saveData.Skills);
            Game.MyPet.TotalExperience = saveData.Experience;
            Game.MyPet.Energy = saveData.Energy;
            Game.MyPet.PortalProgress = saveData.PortalProgress;
        }
    }
    #endregion

    #region statics_read
    /// <summary>
    /// Creates the cached user record on first use and copies the five account fields from
    /// Game.UserInfo.
    /// </summary>
    private static void ReadUserFromStatics()
    {
        if (UserSaveData == null)
        {
            UserSaveData = new UserSaveData();
        }

        UserSaveData.EMail = Game.UserInfo.EMail;
        UserSaveData.ID = Game.UserInfo.ID;
        UserSaveData.Username = Game.UserInfo.Username;
        UserSaveData.Password = Game.UserInfo.Password;
        UserSaveData.FacebookId = Game.UserInfo.FacebookId;
    }

    /// <summary>
    /// Copies the live pet into the cached record and creates the record on first use. Scalar
    /// fields are overwritten and every list is rebuilt from scratch, so entries from an earlier
    /// save never carry over. Empty rig, chest and bag slots are left out. House slots are always
    /// written, with a null item id when the slot is free.
    /// </summary>
    private static void ReadPetFromStatics()
    {
        if (PetSaveData == null)
        {
            PetSaveData = new PetSaveData();
        }

        PetSaveData.ID = Game.MyPet.Id;
        PetSaveData.Energy = Game.MyPet.Energy;
        PetSaveData.Experience = Game.MyPet.TotalExperience;
        PetSaveData.Balance = Game.MyPet.Balance;
        PetSaveData.Genom = Game.MyPet.Genom.ToString();
        PetSaveData.Name = Game.MyPet.Name;
        PetSaveData.Attack = Game.MyPet.Attack;
        PetSaveData.Defense = Game.MyPet.Defence;
        PetSaveData.RigSlots = new List<RigSlotInfo>();
        PetSaveData.PortalProgress = Game.MyPet.PortalProgress;

        foreach (RigSlot rigSlot in Game.MyPet.Rigging.RigSlots)
        {
            if (rigSlot != null && rigSlot.RigItem != null)
            {
                PetSaveData.RigSlots.Add(new RigSlotInfo
                {
                    ItemID = rigSlot.RigItem.Id,
                    RigType = rigSlot.RigType,
                });
            }
        }
        PetSaveData.ChestSlots = new List<ChestSlotInfo>();
        if (Game.MyPet.Chest != null)
        {
            foreach (ChestSlot chestSlot in Game.MyPet.Chest.Slots)
            {
                if (chestSlot.ChestItem != null)
                {
                    PetSaveData.ChestSlots.Add(new ChestSlotInfo
                    {
                        ItemID = chestSlot.ChestItem.Id,
                        ItemsCount = chestSlot.ItemsCount
                    });
                }
            }
        }
        PetSaveData.BagSlots = new List<RigSlotInfo>();
        if (Game.MyPet.Bag != null)
        {
            foreach (BagSlot bagSlot in Game.MyPet.Bag.BagSlots)
            {
                if (bagSlot != null && bagSlot.RigItem != null)
                {
                    PetSaveData.BagSlots.Add(new RigSlotInfo
                    {
                        ItemID = bagSlot.RigItem.Id,
                        RigType = bagSlot.RigItem.RigType,
                        Index = bagSlot.Index,
                        IsLocked = bagSlot.IsLocked
                    });
                }
            }
        }
        PetSaveData.House = new HouseInfo();
        if (Game.MyPet.House != null)
        {
            foreach (var room in Game.MyPet.House.Rooms)
            {
                var roomInfo = new RoomInfo
                {
                    RoomIndex = room.RoomIndex,
                    HouseSlots = new List<HouseSlotInfo>(),
                    RoomName = room.RoomName
                };
                foreach (HouseSlot slot in room.HouseSlots)
                {
                    var slotInfo = new HouseSlotInfo
                    {
                        RoomIndex = roomInfo.RoomIndex,
                        SlotIndex = slot.Index,
                        SlotType = slot.SlotType,
                        ItemID = slot.IsTaken ? slot.Item.Id : null
                    };
                    roomInfo.HouseSlots.Add(slotInfo);
                }
                PetSaveData.House.Rooms.Add(roomInfo);
            }
        }
        PetSaveData.Recipies = new List<Recipe>();
        if (Game.MyPet.Recipies != null)
        {
            // The pet's own list is stored rather than a copy, so later changes to the pet's
            // recipes also show up in this record.
            PetSaveData.Recipies = Game.MyPet.Recipies;
        }
        PetSaveData.Medals = new List<MedalInfo>();
        if (Game.MyPet.Medals != null)
        {
            foreach (Medal medal in Game.MyPet.Medals)
            {
                // Only the medal id is kept; the second value is always 0 here.
                PetSaveData.Medals.Add(new MedalInfo(medal.Id, 0));
            }
        }
        PetSaveData.Skills = new List<SkillInfo>();
        foreach (Skill skill in Game.MyPet.LearnedSkills)
        {
            PetSaveData.Skills.Add(new SkillInfo
            {
                Id = skill.Id,
                Level = skill.SkillLevel
            });
        }
        // Quest state and per-task progress are saved so that WritePetToStatics can reapply them
        // to the configured quests.
        PetSaveData.Quests = new List<QuestInfo>();
        foreach (Quest quest in Game.MyPet.Quests)
        {
            var questInfo = new QuestInfo();
            questInfo.QuestId = quest.Id;
            questInfo.State = quest.State;
            questInfo.Tasks = new List<QuestTaskInfo>();
            foreach (var taskDao in quest.Tasks)
            {
                var taskInfo = new QuestTaskInfo();
                taskInfo.TargetId = taskDao.TargetId;
                taskInfo.TaskType = taskDao.TaskType;
                taskInfo.CurrentProgress = taskDao.CurrentProgress;
                questInfo.Tasks.Add(taskInfo);
            }
            PetSaveData.Quests.Add(questInfo);
        }
    }
    #endregion
}
