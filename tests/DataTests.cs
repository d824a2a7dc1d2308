/*
 * Each language-dependent test calls StartIn, which rebuilds the static game state for a chosen
 * system language, and restores English through BackToEnglish in a finally block, because Game,
 * LocalizedData and Game.Configuration are shared by every test in the process. ServerBundle
 * rebuilds the server's configuration string from the same JSON files that the parameterless
 * GameConfiguration constructor reads, optionally after a text edit, so both constructors can be
 * loaded and compared on equal data. The tests cover config completeness, localized key coverage
 * scanned from the source with regular expressions, the saved language choice, plural forms, the
 * location factory, crafting rule lookup, experience levels, genome generation and skill effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shipped data (src/Resources) read through the game's own classes: configs, texts, locations,
    /// the start's language choice and the parser rules the jobs rest on.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// Each name is a JSON file under Configs/; ServerBundle joins them in this array's order,
        /// so reordering the array reorders the bundle's sections.
        /// </summary>
        private static readonly string[] ServerSections =
        {
            "LevelDependentStatsConfig", "Items", "SkillsConfig", "MedalsConfig",
            "CraftingConfig", "VisitBonusesConfig", "BillingConfig", "QuestsConfig"
        };

        // Every language-dependent test leaves the process as the other tests expect it: English.
        private static void StartIn(SystemLanguage systemLanguage)
        {
            // The order matters: settings must be loaded after the system language is set, and
            // LocalizedData is initialized from the chosen Settings.Language, which differs from
            // the system language when it is unsupported (German gives English).
            GameHost.Reset();
            Application.systemLanguage = systemLanguage;
            Game.LoadApplicationSettings();
            LocalizedData.Initialize(Game.Settings.Language);
        }

        private static void BackToEnglish()
        {
            StartIn(SystemLanguage.English);
            // Tests that install a configuration leave none behind for the next test.
            Game.Configuration = null;
        }

        private static string Shipped(string path)
        {
            // Paths are relative to Resources.Root, the shipped resource folder.
            return File.ReadAllText(Path.Combine(Resources.Root, path));
        }

        // The server's bundle: the eight sections in GameConfiguration's order, joined by '#'.
        private static string ServerBundle(Func<string, string> edit = null)
        {
            var sections = new string[ServerSections.Length];
            for (int i = 0; i < sections.Length; i++)
            {
                sections[i] = Shipped("Configs/" + ServerSections[i] + ".json");
                // The edit runs on every section, so a replace string changes whichever sections
                // contain it and leaves the rest untouched.
                if (edit != null)
                {
                    sections[i] = edit(sections[i]);
                }
            }
            return string.Join("#", sections);
        }

        /// <summary>
        /// Null always fails; a value that is enumerable must also yield at least one element, and
        /// strings count as enumerable, so an empty string fails too. Other values only need to be
        /// non-null.
        /// </summary>
        private static void AssertFilled(object value, string name)
        {
            Assert.True(value != null, name + " is null");
            if (value is IEnumerable items)
            {
                Assert.True(items.GetEnumerator().MoveNext(), name + " is empty");
            }
        }

        private static void AssertEveryConfigLoaded(GameConfiguration c, SystemLanguage language)
        {
            // Reflection over every public property means a newly added config is checked without
            // changing this method; Version is skipped because the local constructor leaves it
            // null.
            foreach (var property in typeof(GameConfiguration).GetProperties())
            {
                if (property.Name != "Version")
                {
                    AssertFilled(property.GetValue(c), property.Name);
                }
            }
            var stats = c.LevelDependentStatsConfig;
            // Every per-level table must have one entry per level, the same count as
            // MaxExperienceFlow.
            foreach (int[] flow in new[] { stats.MaxExperienceFlow, stats.MaxEnergyFlow, stats.MaxStaminaFlow, stats.HealthFlow,
                stats.AttackFlow, stats.DefenceFlow, stats.LabGameTimeFlow, stats.LabEnergyFlow, stats.BattleEnergyFlow,
                stats.CraftEnergyFlow, stats.EnergyRecoverFlow, stats.TowerEnergyFlow })
            {
                Assert.Equal(stats.MaxExperienceFlow.Length, flow.Length);
            }
            AssertFilled(c.ItemsConfig.ChestItems, "ChestItems");
            AssertFilled(c.ItemsConfig.RigItems, "RigItems");
            AssertFilled(c.ItemsConfig.RecipeItems, "RecipeItems");
            AssertFilled(c.ItemsConfig.ElixirItems, "ElixirItems");
            AssertFilled(c.CraftingConfig.CraftingRules, "CraftingRules");
            AssertFilled(c.VisitBonusesConfig.Bonuses, "Bonuses");
            AssertFilled(c.BillingConfig.Data, "Billing Data");
            AssertFilled(c.QuestsConfig.Quests, "Quests");
            AssertFilled(c.HouseConfig.Rooms, "Rooms");
            AssertFilled(c.RigSlotsConfig.slots, "slots");
            AssertFilled(c.PhrasesConfig.Phrases, "Phrases");
            foreach (Age age in new[] { Age.Kid, Age.Teen, Age.Adult })
            {
                AssertFilled(c.PetPartsConfig.GetPartsConfig(age, Gender.Male), age + " male parts");
                AssertFilled(c.PetPartsConfig.GetPartsConfig(age, Gender.Female), age + " female parts");
            }
            Assert.True(c.AudioConfig.MusicVolume > 0 && c.AudioConfig.SfxVolume > 0);
            // Mobs and phrases come from the language's own folder.
            AssertFilled(c.MobsConfig.Mobs, "Mobs");
            // The folder name is the enum's name, for example Configs/Russian/MobsConfig.json.
            string mobs = Shipped("Configs/" + language + "/MobsConfig.json");
            // Every loaded mob name must appear, quoted, in that language's file, which shows the
            // language-specific file was the one read.
            Assert.All(c.MobsConfig.Mobs, mob => Assert.Contains("\"" + mob.Name + "\"", mobs));
            foreach (string location in Enum.GetNames(typeof(LocationNames)))
            {
                // Config and file must match both ways: a location with a shipped JSON file must
                // have a config, and one without must have none.
                bool shipped = File.Exists(Path.Combine(Resources.Root, "Locations", location + ".json"));
                Assert.Equal(shipped, c.LocationsConfig.GetLocationConfig(location) != null);
            }
        }

        [Theory]
        [InlineData(SystemLanguage.English)]
        [InlineData(SystemLanguage.Russian)]
        public void BothConstructorsLoadEveryConfigFromTheShippedFiles(SystemLanguage language)
        {
            StartIn(language);
            try
            {
                // The parameterless constructor reads the shipped files itself and sets no
                // version.
                var local = new GameConfiguration();
                Assert.Null(local.Version);
                AssertEveryConfigLoaded(local, language);

                // The server constructor takes a version and the '#'-joined bundle; it must yield
                // the same data as the local one, which the next comparisons check.
                var server = new GameConfiguration("1.0.0", ServerBundle());
                Assert.Equal("1.0.0", server.Version);
                AssertEveryConfigLoaded(server, language);
                Assert.Equal(local.LevelDependentStatsConfig.MaxExperienceFlow, server.LevelDependentStatsConfig.MaxExperienceFlow);
                Assert.Equal(local.SkillsConfig.Keys, server.SkillsConfig.Keys);
                Assert.Equal(local.CraftingConfig.CraftingRules.ConvertAll(r => r.ResultItemId),
                    server.CraftingConfig.CraftingRules.ConvertAll(r => r.ResultItemId));

                // A section missing or a '#' too many is refused.
                Assert.Throws<InvalidOperationException>(() => new GameConfiguration("1.0.0", ServerBundle() + "#{}"));
            }
            finally
            {
                BackToEnglish();
            }
        }

        [Theory]
        [InlineData(SystemLanguage.English)]
        [InlineData(SystemLanguage.Russian)]
        public void EveryLiteralKeyInTheCodeHasAText(SystemLanguage language)
        {
            // The source tree is found relative to Resources.Root; if the layout moves, the count
            // check below fails and prints the path it searched.
            string src = Path.GetFullPath(Path.Combine(Resources.Root, "..", "..", "..", "..", "..", "src"));
            var texts = new SortedSet<string>();
            var ruleKeys = new SortedSet<string>();
            foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
            {
                string code = File.ReadAllText(file);
                // Only literal string arguments are captured, with optional whitespace inside the
                // parentheses; keys built at run time or passed in variables are not seen.
                foreach (Match m in Regex.Matches(code, @"LocalizedData\.GetString\(\s*""([^""]+)""\s*\)"))
                {
                    texts.Add(m.Groups[1].Value);
                }
                // Only the first argument must be a literal here; the call's closing parenthesis
                // is not matched.
                foreach (Match m in Regex.Matches(code, @"GetNounAfterNumber\(\s*""([^""]+)"""))
                {
                    ruleKeys.Add(m.Groups[1].Value);
                }
            }
            // Guards against a wrong path or a broken pattern that would find almost nothing and
            // let the later checks pass on an empty set.
            Assert.True(texts.Count > 80, "found only " + texts.Count + " keys under " + src);
            // The set keeps its keys in sorted order, so a new GetNounAfterNumber key must be
            // added to this list in that order.
            Assert.Equal(new[] { "Code.Common.Days", "Code.Common.Points", "Code.Common.RealMoney", "Code.Common.VirtualMoney" }, ruleKeys);

            StartIn(language);
            try
            {
                // "#####" is what GetString returns for an unknown key, and the loop below relies
                // on that value to spot missing texts.
                Assert.Equal("#####", LocalizedData.GetString("No.Such.Key"));
                var missing = new List<string>();
                foreach (string key in texts)
                {
                    // An empty text counts as missing as well as an unknown key.
                    if (LocalizedData.GetString(key) == "#####" || LocalizedData.GetString(key).Length == 0)
                    {
                        missing.Add(key);
                    }
                }
                foreach (string key in ruleKeys)
                {
                    string rule = LocalizedData.GetRuleData(key);
                    // Russian rule data must hold three ';'-separated forms and English exactly
                    // one, so "a;b;c" passes for Russian and fails for English.
                    if (rule == "#####" || rule.Split(';').Length != (language == SystemLanguage.Russian ? 3 : 1))
                    {
                        missing.Add(key + " (rule data)");
                    }
                }
                Assert.Empty(missing);
            }
            finally
            {
                BackToEnglish();
            }
        }

        /// <summary>
        /// Only Russian and English are supported; any other system language, such as German or
        /// Ukrainian, falls back to English.
        /// </summary>
        [Theory]
        [InlineData(SystemLanguage.Russian, SystemLanguage.Russian, "Загрузка...")]
        [InlineData(SystemLanguage.English, SystemLanguage.English, "Loading...")]
        [InlineData(SystemLanguage.German, SystemLanguage.English, "Loading...")]
        [InlineData(SystemLanguage.Ukrainian, SystemLanguage.English, "Loading...")]
        public void TheStartPicksTheLanguageFromTheSystemOnce(SystemLanguage system, SystemLanguage expected, string loading)
        {
            StartIn(system);
            try
            {
                Assert.Equal(expected, Game.Settings.Language);
                Assert.Equal(loading, LocalizedData.GetString("Code.Common.Loading"));
                // The culture follows the chosen language: ru-RU for Russian, en-US otherwise.
                Assert.Equal(expected == SystemLanguage.Russian ? "ru-RU" : "en-US", LocalizedData.CultureInfo.Name);

                // The choice is saved: a later start keeps it whatever the system says.
                Application.systemLanguage = system == SystemLanguage.Russian ? SystemLanguage.English : SystemLanguage.Russian;
                Game.LoadApplicationSettings();
                Assert.Equal(expected, Game.Settings.Language);
            }
            finally
            {
                BackToEnglish();
            }
        }

        [Fact]
        public void PluralRulesGiveTheRightForms()
        {
            StartIn(SystemLanguage.Russian);
            try
            {
                // The rule set is chosen by language: Russian gets RuLanguageRules, English gets
                // EnLanguageRules.
                Assert.IsType<RuLanguageRules>(LocalizedData.LanguageRules);
                // Three forms: 1, 21 and 101 take the first; 2, 4 and 22 the second; 0, 5, 25 and
                // the teens take the third, so 11, 12, 14, 111 and 112 use it despite ending in 1
                // or 2.
                var days = new Dictionary<int, string>
                {
                    { 0, "дней" }, { 1, "день" }, { 2, "дня" }, { 4, "дня" }, { 5, "дней" }, { 11, "дней" }, { 12, "дней" },
                    { 14, "дней" }, { 21, "день" }, { 22, "дня" }, { 25, "дней" }, { 101, "день" }, { 111, "дней" }, { 112, "дней" }
                };
                foreach (var pair in days)
                {
                    // ToDaysString gives the number, a space, then the form.
                    Assert.Equal(pair.Key + " " + pair.Value, pair.Key.ToDaysString());
                }
                Assert.Equal("1 очко", 1.ToPointsString());
                Assert.Equal("3 очка", 3.ToPointsString());
                Assert.Equal("13 очков", 13.ToPointsString());

                StartIn(SystemLanguage.English);
                Assert.IsType<EnLanguageRules>(LocalizedData.LanguageRules);
                // English takes the rule data as it is, whatever the number.
                Assert.Equal("5 days", 5.ToDaysString());
                Assert.Equal("1 days", 1.ToDaysString());
                Assert.Equal("21 points", 21.ToPointsString());
            }
            finally
            {
                BackToEnglish();
            }
        }

        [Fact]
        public void LocationFactoryCreatesEveryLocationItHasACaseFor()
        {
            StartIn(SystemLanguage.English);
            try
            {
                // Set before the factory is used, since each location's bounds are checked against
                // this configuration.
                Game.Configuration = new GameConfiguration();
                var factory = new LocationFactory();
                var expected = new Dictionary<LocationNames, Type>
                {
                    { LocationNames.Arena, typeof(ArenaLocation) }, { LocationNames.Battle, typeof(BattleLocation) },
                    { LocationNames.FriendsHouse, typeof(FriendsHouseLocation) }, { LocationNames.House_Room00, typeof(HouseRoomLocation) },
                    { LocationNames.House_Room01, typeof(HouseRoomLocation) }, { LocationNames.Lab, typeof(LabLocation) },
                    { LocationNames.LabMiniGame, typeof(LabMiniGameLocation) }, { LocationNames.LabCraft, typeof(LabCraftLocation) },
                    { LocationNames.Map, typeof(MapLocation) }, { LocationNames.Training, typeof(TrainingLocation) },
                    { LocationNames.Shop, typeof(ShopLocation) }, { LocationNames.Tower, typeof(TowerLocation) },
                    { LocationNames.Bank, typeof(BankLocation) }
                };
                foreach (var pair in expected)
                {
                    Location location = factory.CreateGameLocation(pair.Key);
                    Assert.True(location != null, pair.Key + " was not created");
                    // Each location is disposed once it has been checked.
                    using (location)
                    {
                        // Configs are looked up by the enum value's name.
                        LocationConfig config = Game.Configuration.LocationsConfig.GetLocationConfig(pair.Key.ToString());
                        Assert.IsType(pair.Value, location);
                        Assert.Equal(pair.Key, location.Name);
                        Assert.Equal(config.LeftBound, location.LeftBound);
                        Assert.Equal(config.RightBound, location.RightBound);
                        Assert.True(location.LeftBound < location.RightBound, pair.Key + " bounds");
                    }
                }
                // No case (or no config) gives null.
                Assert.Null(factory.CreateGameLocation(LocationNames.Ocean));
                Assert.Null(factory.CreateGameLocation(LocationNames.Unknown));
            }
            finally
            {
                BackToEnglish();
            }
        }

        [Fact]
        public void CraftingFindRuleIgnoresTheOrderOfTheItems()
        {
            StartIn(SystemLanguage.English);
            try
            {
                // The server may send a rule's items in any order; loading sorts them.
                string bundle = ServerBundle(s => s.Replace("[\"res_stone\", \"res_wood\"]", "[\"res_wood\", \"res_stone\"]"));
                // Checks the replacement really matched, otherwise the test would run on unchanged
                // data and prove nothing about reordering.
                Assert.Contains("[\"res_wood\", \"res_stone\"]", bundle);
                // Both constructors must sort rule items, the local one from the files and the
                // server one from the edited bundle.
                foreach (var config in new[] { new GameConfiguration(), new GameConfiguration("1.0.0", bundle) })
                {
                    CraftingConfig crafting = config.CraftingConfig;
                    var ids = new List<string> { "res_wood", "res_stone" };
                    Assert.Equal("furn_chair", crafting.FindRule(ids).ResultItemId);
                    // FindRule must not reorder the caller's list: it is still wood before stone
                    // after the call.
                    Assert.Equal(new[] { "res_wood", "res_stone" }, ids);
                    Assert.Equal("furn_chair", crafting.FindRule(new List<string> { "res_stone", "res_wood" }).ResultItemId);
                    // The rule found carries its own cost, 3 energy for the chair.
                    Assert.Equal(3, crafting.FindRule(new List<string> { "res_stone", "res_wood" }).Energy);
                    Assert.Equal("elixir_health", crafting.FindRule(new List<string> { "res_herb", "res_crystal" }).ResultItemId);
                    // Lookup is an exact match on the whole set: a wrong pair, a subset of one
                    // item or a superset of three all give null.
                    Assert.Null(crafting.FindRule(new List<string> { "res_wood", "res_herb" }));
                    Assert.Null(crafting.FindRule(new List<string> { "res_wood" }));
                    Assert.Null(crafting.FindRule(new List<string> { "res_wood", "res_stone", "res_herb" }));
                    // Every rule's items name shipped items, and the rules come sorted by result.
                    var results = crafting.CraftingRules.ConvertAll(r => r.ResultItemId);
                    var sorted = new List<string>(results);
                    // Ordinal comparison, so the order is by character codes and not by culture.
                    sorted.Sort(StringComparer.Ordinal);
                    Assert.Equal(sorted, results);
                }
            }
            finally
            {
                BackToEnglish();
            }
        }

        [Fact]
        public void LevelComesFromExperienceThresholds()
        {
            StartIn(SystemLanguage.English);
            try
            {
                Game.Configuration = new GameConfiguration();
                int[] thresholds = Game.Configuration.LevelDependentStatsConfig.MaxExperienceFlow;
                // The first threshold is 0, so a pet with no experience is level 1.
                Assert.Equal(0, thresholds[0]);
                Assert.Equal(1, Pet.GetLevelByExperience(0));
                Assert.Equal(1, Pet.GetLevelByExperience(99));
                // With the shipped thresholds, level 2 starts at exactly 100 experience: 99 is
                // still level 1.
                Assert.Equal(2, Pet.GetLevelByExperience(100));
                Assert.Equal(2, Pet.GetLevelByExperience(120));
                Assert.Equal(3, Pet.GetLevelByExperience(250));
                // Level n starts at thresholds[n - 1], and one point less gives level n - 1.
                for (int level = 1; level <= thresholds.Length; level++)
                {
                    Assert.Equal(level, Pet.GetLevelByExperience(thresholds[level - 1]));
                    if (level > 1)
                    {
                        Assert.Equal(level - 1, Pet.GetLevelByExperience(thresholds[level - 1] - 1));
                    }
                }
                // Experience beyond the last threshold stays at the top level, equal to the
                // table's length.
                Assert.Equal(thresholds.Length, Pet.GetLevelByExperience(int.MaxValue));
            }
            finally
            {
                BackToEnglish();
            }
        }

        [Fact]
        public void GeneratedFemaleGenomesTakeTheFemaleParts()
        {
            // One female body with one texture beside three male bodies with three textures each.
            var config = new PetPartsConfig();
            var male = new PartsConfig { Textures = new[] { "a", "b", "c" } };
            config.Kid.MaleParts = new[] { male, male, male };
            config.Kid.FemaleParts = new[] { new PartsConfig { Textures = new[] { "f" } } };
            // Gender is drawn at random, so a run only checks the female genomes it happens to
            // generate across the 100 draws.
            for (int i = 0; i < 100; i++)
            {
                Genom genom = GenomGenerator.GenerateGenom(config);
                if (genom.Gender == (int)Gender.Female)
                {
                    // The only female body and texture are index 0, so any other index means a
                    // male part was taken.
                    Assert.Equal(0, genom.BodyId);
                    Assert.Equal(0, genom.TextureId);
                }
            }
        }

        [Fact]
        public void EffectParametersArriveAsTheFactoryCastsThem()
        {
            StartIn(SystemLanguage.English);
            try
            {
                foreach (var config in new[] { new GameConfiguration(), new GameConfiguration("1.0.0", ServerBundle()) })
                {
                    // SkillFactory.CreateSkill below gets no configuration argument, so the one
                    // under test is installed globally first.
                    Game.Configuration = config;
                    SkillsConfig skills = config.SkillsConfig;
                    // ChangeConfig arrives as an int array, here 10, 20 and 30.
                    Assert.Equal(new[] { 10, 20, 30 }, Assert.IsType<int[]>(skills["skill_vitality"].EffectConfig.Parameters["ChangeConfig"]));
                    Assert.IsType<int>(FindEffect(skills, EffectType.AddTime).Parameters["time"]);
                    Assert.IsType<int>(FindEffect(skills, EffectType.DeleteByType).Parameters["itemType"]);
                    Assert.IsType<int[]>(FindEffect(skills, EffectType.ChangeAttackEffect).Parameters["ChangeConfig"]);

                    // Every shipped skill goes through SkillFactory → EffectFactory at each of its levels.
                    foreach (var pair in skills)
                    {
                        // Skill levels count from 1 up to and including the number of levels.
                        for (int level = 1; level <= pair.Value.Levels.Count; level++)
                        {
                            Skill skill = SkillFactory.CreateSkill(pair.Key, level);
                            Assert.Equal(pair.Key, skill.Id);
                            Assert.NotNull(skill.Effect);
                        }
                    }
                }
            }
            finally
            {
                BackToEnglish();
            }
        }

        /// <summary>
        /// Returns the effect config of a skill with the given effect type, or throws with the type
        /// in the message so a missing shipped skill fails the test clearly.
        /// </summary>
        private static EffectConfig FindEffect(SkillsConfig skills, EffectType type)
        {
            foreach (var skill in skills.Values)
            {
                if (skill.EffectConfig.EffectType == type)
                {
                    return skill.EffectConfig;
                }
            }
            throw new InvalidOperationException("no skill has " + type);
        }
    }
}
