/*
 * Builds the full game configuration, either entirely from bundled `Resources` text assets
 * (parameterless constructor) or from a version string plus one '#'-separated content string
 * (two-argument constructor). In the second case, eight configs come from that content and the
 * rest still load from `Resources`. Each loader reads a `TextAsset` and hands its bytes or text to
 * `ConfigsSerializer`. The crafting config is also sorted after it is read. The mobs and phrases
 * paths include `Game.Settings.Language`, so that setting must be ready before construction. All
 * properties have private setters and are assigned only during construction.
 */
using System;
using UnityEngine;

public class GameConfiguration
{
    /// <summary>
    /// Set only by the two-argument constructor; it stays null when the parameterless constructor
    /// is used.
    /// </summary>
    public string Version { get; private set; }
    public LevelDependentStatsConfig LevelDependentStatsConfig { get; private set; }
	public ItemsConfig ItemsConfig { get; private set; }
	public SkillsConfig SkillsConfig {get; private set;}
	public MedalsConfig MedalsConfig {get; private set;}
	public CraftingConfig CraftingConfig { get; private set; }
    public MobsConfig MobsConfig { get; private set; }
    public LocationsConfig LocationsConfig { get; private set; }
	public HouseInfo HouseConfig { get; private set; }
    public RigSlotsConfig RigSlotsConfig { get; private set; }
    public BonusesConfig VisitBonusesConfig { get; private set; }
    public PetPartsConfig PetPartsConfig { get; private set; }
    public AnimationsConfig AnimationsConfig { get; private set; }
    public AudioConfig AudioConfig { get; private set; }
    public PhrasesConfig PhrasesConfig { get; private set; }
    public BillingConfig BillingConfig { get; private set; }
    public QuestsConfig QuestsConfig { get; private set; }

    public GameConfiguration()
    {
        InitGameConfiguration();
    }

    public GameConfiguration(string version, string configsContent)
    {
        // Both arguments must be non-empty before any parsing starts.
        AssertUtils.NotEmpty(version, "version");
        AssertUtils.NotEmpty(configsContent, "configsContent");

        Version = version;

       InitGameConfiguration(configsContent);
    }

    private void InitGameConfiguration()
    {
		LevelDependentStatsConfig = LoadLevelDependentConfig();
		ItemsConfig = LoadItemsConfig();
		SkillsConfig = LoadSkillsConfig();
		MedalsConfig = LoadMedalsConfig();
		CraftingConfig = LoadCraftingConfig();
	    VisitBonusesConfig = LoadBonusesConfig();
        MobsConfig = LoadMobsConfig();
        LocationsConfig = LoadLocationsConfig();
		HouseConfig = LoadHouseConfig();
        RigSlotsConfig = LoadRigSlotsConfig();
        PetPartsConfig = LoadPetPartsConfig();
        AnimationsConfig = LoadAnimationsConfig();
        AudioConfig = LoadAudioConfig();
        PhrasesConfig = LoadPhrasesConfig();
        BillingConfig = LoadBillingConfig();
        QuestsConfig = LoadQuestsConfig();
    }

    private void InitGameConfiguration(string configsContent)
    {
        // The content must split into exactly eight segments in a fixed order. For example,
        // "a#b#c#d#e#f#g#h" gives eight, while a '#' inside any segment adds a ninth piece and
        // triggers the exception.
        var configs = configsContent.Split('#');
        if (configs.Length != 8)
        {
            throw new InvalidOperationException("The configs content format is invalid.");
        }

        LevelDependentStatsConfig = ConfigsSerializer.DeserializeConfig<LevelDependentStatsConfig>(configs[0]);
        ItemsConfig = ConfigsSerializer.DeserializeConfig<ItemsConfig>(configs[1]);
        SkillsConfig = ConfigsSerializer.DeserializeConfig<SkillsConfig>(configs[2]);
        MedalsConfig = ConfigsSerializer.DeserializeConfig<MedalsConfig>(configs[3]);
        // The crafting segment goes through `LoadCraftingConfig` so it gets the same sorting as
        // the `Resources` version.
        CraftingConfig = LoadCraftingConfig(configs[4]);
        VisitBonusesConfig = ConfigsSerializer.DeserializeConfig<BonusesConfig>(configs[5]);
        BillingConfig = ConfigsSerializer.DeserializeConfig<BillingConfig>(configs[6]);
        QuestsConfig = ConfigsSerializer.DeserializeConfig<QuestsConfig>(configs[7]);

        // The configs not carried in the content string always come from the local `Resources`.
        PhrasesConfig = LoadPhrasesConfig();
        MobsConfig = LoadMobsConfig();
        LocationsConfig = LoadLocationsConfig();
        HouseConfig = LoadHouseConfig();
        RigSlotsConfig = LoadRigSlotsConfig();
        PetPartsConfig = LoadPetPartsConfig();
        AnimationsConfig = LoadAnimationsConfig();
        AudioConfig = LoadAudioConfig();
    }

    /// <summary>
    /// First puts each rule's `SourceItemIds` into the list's default order, then sorts the rules
    /// with `CraftingRule.SortByName`. For example, ids ["b","a"] become ["a","b"] before the rules
    /// are ordered.
    /// </summary>
    private CraftingConfig LoadCraftingConfig(string content)
    {
        var config = ConfigsSerializer.DeserializeConfig<CraftingConfig>(content);

        foreach (CraftingRule rule in config.CraftingRules)
        {
            rule.SourceItemIds.Sort();
        }

		config.CraftingRules.Sort(new CraftingRule.SortByName());

        return config;
    }

    private MobsConfig LoadMobsConfig()
    {
        // The path is built as "Configs/" + language + "/MobsConfig", so each language needs its
        // own asset.
        var textAsset = (TextAsset)Resources.Load(string.Concat("Configs/", Game.Settings.Language, "/MobsConfig"), typeof(TextAsset));
        MobsConfig mobsConfig = DeserializeConfig<MobsConfig>(textAsset);
        return mobsConfig;
    }

    private PhrasesConfig LoadPhrasesConfig()
    {
        var textAsset = (TextAsset) Resources.Load(string.Concat("Configs/",Game.Settings.Language, "/PhrasesConfig"),
            typeof (TextAsset));
        var phrasesConfig = DeserializeConfig<PhrasesConfig>(textAsset);
        return phrasesConfig;
    }

    private BillingConfig LoadBillingConfig()
    {
        var textAsset = (TextAsset)Resources.Load("Configs/BillingConfig", typeof(TextAsset));
        var billingConfig = DeserializeConfig<BillingConfig>(textAsset);
        return billingConfig;
    }

    private QuestsConfig LoadQuestsConfig()
    {
        var textAsset = (TextAsset)Resources.Load("Configs/QuestsConfig", typeof(TextAsset));
        var questsConfig = DeserializeConfig<QuestsConfig>(textAsset);
        return questsConfig;
    }

    private LocationsConfig LoadLocationsConfig()
    {
        var locationsConfig = new LocationsConfig();

        // Loads every text asset under the "Locations" resource folder and turns each one into a
        // `LocationConfig`. Lookups later return the first config whose name matches.
        UnityEngine.Object[] dataObjects = Resources.LoadAll("Locations", typeof (UnityEngine.TextAsset));

        foreach (TextAsset textAsset in dataObjects)
        {
            var config = DeserializeConfig<LocationConfig>(textAsset);
            locationsConfig.AddLocationConfig(config);
        }

        return locationsConfig;
    }

	private HouseInfo LoadHouseConfig()
	{
		var houseConfig = Resources.Load("Configs/House", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
		HouseInfo config = DeserializeConfig<HouseInfo>(houseConfig);
		return config;
	}

    private RigSlotsConfig LoadRigSlotsConfig()
    {
        var slotsConfig = Resources.Load("Configs/RigSlotsConfig", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
        RigSlotsConfig config = DeserializeConfig<RigSlotsConfig>(slotsConfig);
        return config;
    }

    private PetPartsConfig LoadPetPartsConfig()
    {
        var partsConfig = Resources.Load("Configs/PartsConfig", typeof (UnityEngine.TextAsset)) as UnityEngine.TextAsset;
        PetPartsConfig config = DeserializeConfig<PetPartsConfig>(partsConfig);
        return config;
    }

    private AnimationsConfig LoadAnimationsConfig()
    {
        var animsConfig = Resources.Load("Configs/AnimsConfig", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
        AnimationsConfig config = DeserializeConfig<AnimationsConfig>(animsConfig);
        return config;
    }

    private AudioConfig LoadAudioConfig()
    {
        var audioConfig = Resources.Load("Configs/AudioConfig", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
        AudioConfig config = DeserializeConfig<AudioConfig>(audioConfig);
        return config;
    }

	private LevelDependentStatsConfig LoadLevelDependentConfig()
	 {
		 TextAsset  textAsset = Resources.Load("Configs/LevelDependentStatsConfig", typeof(TextAsset)) as TextAsset;
		 LevelDependentStatsConfig config = DeserializeConfig<LevelDependentStatsConfig>(textAsset);
		 return  config ;
	 }

	private ItemsConfig LoadItemsConfig()
	{
		var textAsset = Resources.Load("Configs/Items", typeof(TextAsset)) as TextAsset;
		ItemsConfig config = DeserializeConfig<ItemsConfig>(textAsset);
		return config;
	}

	private SkillsConfig LoadSkillsConfig()
	{
		var textAsset = Resources.Load("Configs/SkillsConfig", typeof(TextAsset)) as TextAsset;
		SkillsConfig config = DeserializeConfig<SkillsConfig>(textAsset);
		return config;
	}

	private MedalsConfig LoadMedalsConfig()
	{
		var textAsset = Resources.Load("Configs/MedalsConfig", typeof(TextAsset)) as TextAsset;
		MedalsConfig config = DeserializeConfig<MedalsConfig>(textAsset);
		return config;
	}

	private CraftingConfig LoadCraftingConfig()
	{
		var textAsset = Resources.Load("Configs/CraftingConfig", typeof(TextAsset)) as TextAsset;
		// Goes through the text overload so assets from `Resources` and from the content string
		// share one parsing and sorting path.
		return LoadCraftingConfig(textAsset.text);
	}

	private BonusesConfig LoadBonusesConfig()
	{
		var textAsset = Resources.Load("Configs/VisitBonusesConfig", typeof(TextAsset)) as TextAsset;
		BonusesConfig config = DeserializeConfig<BonusesConfig>(textAsset);
		return config;
	}


    /// <summary>
    /// If `Resources.Load` found no asset, `textAsset` is null and reading `bytes` throws before
    /// deserialization starts.
    /// </summary>
    private T DeserializeConfig<T>(TextAsset textAsset)
    {
        T config = ConfigsSerializer.DeserializeConfig<T>(textAsset.bytes);
        return config;
    }
}
