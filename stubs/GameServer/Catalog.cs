// Stand-in for the game's Photon server: the catalog read from the game's shipped configs (items, skills, medals, crafting, quests, mobs, bonuses, house).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Games.BattleForNiria.Common;
using Games.BattleForNiria.Common.DataContracts;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class Price
    {
        public int Real { get; set; }

        public int Virtual { get; set; }
    }

    public class VisitBonus
    {
        public BonusType Type { get; set; }

        public int Amount { get; set; }

        public string ItemId { get; set; }
    }

    public class QuestTaskTarget
    {
        public ActionType Type { get; set; }

        public string TargetId { get; set; }

        public int TargetProgress { get; set; }
    }

    public class Catalog
    {
        // The eight sections GameConfiguration(version, content) reads, in its order.
        private static readonly string[] SyncedConfigs =
        {
            "LevelDependentStatsConfig", "Items", "SkillsConfig", "MedalsConfig", "CraftingConfig",
            "VisitBonusesConfig", "BillingConfig", "QuestsConfig"
        };

        public Catalog(string configsDirectory)
        {
            RigItems = new Dictionary<string, Price>();
            ChestItems = new Dictionary<string, Price>();
            MountSlotTypes = new Dictionary<string, string>();
            RecipeItems = new Dictionary<string, CraftingRecipeDTO>();
            ElixirEffects = new Dictionary<string, Dictionary<string, int>>();
            SkillCosts = new Dictionary<string, List<int>>();
            SkillManaCosts = new Dictionary<string, List<int[]>>();
            ActiveSkills = new HashSet<string>();
            Medals = new Dictionary<string, Price>();
            MedalRequirements = new Dictionary<string, string>();
            CraftingRules = new List<CraftingRecipeDTO>();
            QuestIds = new HashSet<string>();
            QuestTasks = new Dictionary<string, List<QuestTaskTarget>>();
            Mobs = new List<KeyValuePair<int, string>>();
            VisitBonuses = new Dictionary<int, VisitBonus>();
            HouseSlots = new Dictionary<int, string>();

            Func<string, string> read = name => File.ReadAllText(Path.Combine(configsDirectory, name + ".json"), Encoding.UTF8);
            string versionFile = Path.Combine(configsDirectory, "ClientVersion.txt");
            ConfigsVersion = File.Exists(versionFile) ? File.ReadAllText(versionFile).Trim() : "1";
            string[] sections = SyncedConfigs.Select(read).ToArray();
            if (sections.Any(section => section.Contains('#')))
            {
                throw new InvalidDataException("A synced config contains '#', the section separator.");
            }
            ConfigsZipped = CompressionHelper.ZipContent(string.Join("#", sections), Encoding.UTF8);

            JObject items = JObject.Parse(sections[1]);
            foreach (var section in items.Properties())
            {
                foreach (var entry in ((JObject)section.Value).Properties())
                {
                    JObject item = (JObject)entry.Value;
                    var price = new Price { Real = (int?)item["Cost"]?["Real"] ?? 0, Virtual = (int?)item["Cost"]?["Virtual"] ?? 0 };
                    if (section.Name == "RigItems")
                    {
                        RigItems[entry.Name] = price;
                        continue;
                    }
                    ChestItems[entry.Name] = price;
                    if (item["SlotType"] != null)
                    {
                        MountSlotTypes[entry.Name] = (string)item["SlotType"];
                    }
                    if (item["Recipe"] is JObject recipe)
                    {
                        RecipeItems[entry.Name] = new CraftingRecipeDTO
                        {
                            ResultItemId = (string)recipe["ResultItemId"],
                            SourceItemIds = recipe["SourceItemIds"].Select(id => (string)id).ToList()
                        };
                    }
                    if (section.Name == "ElixirItems")
                    {
                        ElixirEffects[entry.Name] = item["Effects"].ToObject<Dictionary<string, int>>();
                    }
                }
            }
            ShopItems = RigItems.Keys.Concat(ChestItems.Keys).ToArray();

            foreach (var skill in JObject.Parse(sections[2]).Properties())
            {
                SkillCosts[skill.Name] = skill.Value["Levels"].Select(level => (int?)level["Cost"] ?? 0).ToList();
                SkillManaCosts[skill.Name] = skill.Value["Levels"]
                    .Select(level => new[] { "Red", "Green", "Blue" }.Select(colour => (int?)level["ManaCost"]?[colour] ?? 0).ToArray()).ToList();
                if ((bool?)skill.Value["Active"] == true)
                {
                    ActiveSkills.Add(skill.Name);
                }
            }

            foreach (var medal in JObject.Parse(sections[3]).Properties())
            {
                Medals[medal.Name] = new Price { Real = (int?)medal.Value["Cost"]?["Real"] ?? 0, Virtual = (int?)medal.Value["Cost"]?["Virtual"] ?? 0 };
                if (medal.Value["RequiredMedalId"] != null)
                {
                    MedalRequirements[medal.Name] = (string)medal.Value["RequiredMedalId"];
                }
            }

            foreach (var rule in JObject.Parse(sections[4])["CraftingRules"])
            {
                var sources = rule["SourceItemIds"].Select(id => (string)id).ToList();
                sources.Sort(StringComparer.Ordinal);
                CraftingRules.Add(new CraftingRecipeDTO { ResultItemId = (string)rule["ResultItemId"], SourceItemIds = sources });
            }

            foreach (var bonus in ((JObject)JObject.Parse(sections[5])["Bonuses"]).Properties())
            {
                var type = (BonusType)Enum.Parse(typeof(BonusType), (string)bonus.Value["Type"]);
                JToken content = bonus.Value["Content"];
                VisitBonuses[int.Parse(bonus.Name)] = new VisitBonus
                {
                    Type = type,
                    Amount = type == BonusType.Item ? 0 : (int)content,
                    ItemId = type == BonusType.Item ? (string)content : null
                };
            }

            EnergyCostReal = (int?)JObject.Parse(sections[6])["EnergyCostReal"] ?? 0;

            foreach (var quest in JObject.Parse(sections[7])["Quests"])
            {
                QuestIds.Add((string)quest["Id"]);
                QuestTasks[(string)quest["Id"]] = quest["Tasks"].Select(task => new QuestTaskTarget
                {
                    Type = (ActionType)Enum.Parse(typeof(ActionType), (string)task["TaskType"]),
                    TargetId = (string)task["TargetId"],
                    TargetProgress = (int?)task["TargetProgress"] ?? 0
                }).ToList();
            }

            foreach (var mob in JObject.Parse(read("English/MobsConfig"))["Mobs"])
            {
                Mobs.Add(new KeyValuePair<int, string>((int)mob["TowerLevel"], (string)mob["ID"]));
            }

            foreach (var room in JObject.Parse(read("House"))["Rooms"])
            {
                foreach (var slot in room["HouseSlots"])
                {
                    HouseSlots[HouseKey((int)slot["RoomIndex"], (int)slot["SlotIndex"])] = (string)slot["SlotType"];
                }
            }
        }

        public string ConfigsVersion { get; set; }

        public byte[] ConfigsZipped { get; set; }

        public Dictionary<string, Price> RigItems { get; private set; }

        // Every non-rig item (chest items, recipe items, elixirs): they live in the chest.
        public Dictionary<string, Price> ChestItems { get; private set; }

        public Dictionary<string, string> MountSlotTypes { get; private set; }

        public Dictionary<string, CraftingRecipeDTO> RecipeItems { get; private set; }

        // Effect name (Health, RedStones, GreenStones, BlueStones) -> amount.
        public Dictionary<string, Dictionary<string, int>> ElixirEffects { get; private set; }

        public string[] ShopItems { get; set; }

        // Cost of each level, level 1 first.
        public Dictionary<string, List<int>> SkillCosts { get; private set; }

        // Skill id -> per level the mana cost {red, green, blue}.
        public Dictionary<string, List<int[]>> SkillManaCosts { get; private set; }

        public HashSet<string> ActiveSkills { get; private set; }

        public Dictionary<string, Price> Medals { get; private set; }

        public Dictionary<string, string> MedalRequirements { get; private set; }

        // Source ids sorted, as the client sorts them.
        public List<CraftingRecipeDTO> CraftingRules { get; private set; }

        public HashSet<string> QuestIds { get; private set; }

        // The tasks of each quest, in the config's order.
        public Dictionary<string, List<QuestTaskTarget>> QuestTasks { get; private set; }

        // Tower level and mob id.
        public List<KeyValuePair<int, string>> Mobs { get; private set; }

        // Keyed by the day of the visit sequence (1 to 5).
        public Dictionary<int, VisitBonus> VisitBonuses { get; private set; }

        public int EnergyCostReal { get; set; }

        // Slot type by HouseKey(room, slot).
        public Dictionary<int, string> HouseSlots { get; private set; }

        public static int HouseKey(int room, int slot)
        {
            return room * 256 + slot;
        }

        public string MobForFloor(int floor)
        {
            foreach (var mob in Mobs)
            {
                if (mob.Key == floor)
                {
                    return mob.Value;
                }
            }
            return Mobs.Count > 0 ? Mobs[0].Value : "mob";
        }
    }
}
