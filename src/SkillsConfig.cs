/*
 * Maps skill IDs to skill definitions. Each definition has a name, an active flag, an effect and a
 * list of per-level settings: description, cooldown, mana cost, cost and pet level.
 */
using System.Collections.Generic;

public class SkillsConfig : Dictionary<string, SkillsConfig.SkillConfig> 
{
	public class SkillConfig
	{
        public string Id { get; set; }
        public string Name {get; set;}
		public bool Active {get; set;}
        public EffectConfig EffectConfig { get; set; }
		public List<LevelSkillConfig> Levels {get; set;} 
	}
	
	public class LevelSkillConfig
	{
		public string Description {get; set;}
		public int Cooldown {get;set;}
		public ManaCost ManaCost {get ; set;}
		public int Cost {get;set;}
		public int PetLevel {get;set;}
	}
}
