/*
 * Holds one pet's saved state: a timestamp; bag, rig and chest slots; skills, recipes, medals and
 * quests; the house and portal progress; the genom as a string and the age as an int; and its ID,
 * energy, mana, experience, balance, stamina, attack, defense and name.
 */
using System;
using System.Collections.Generic;

public class PetSaveData
{
    public DateTime Timestamp { get; set; }
    public List<RigSlotInfo> BagSlots { get; set; }
    public List<RigSlotInfo> RigSlots { get; set; }
    public List<ChestSlotInfo> ChestSlots { get; set; }
    public List<SkillInfo> Skills { get; set; }
	public List<Recipe> Recipies { get; set; }
    public List<MedalInfo> Medals { get; set; }
    public List<QuestInfo> Quests { get; set; }
    public HouseInfo House { get; set; }
    public int PortalProgress { get; set; }
    public string Genom { get; set; }
    public int Age { get; set; }
    public string ID { get; set; }
    public int Energy { get; set; }
    public float Mana { get; set; }
    public int Experience { get; set; }
    public Money Balance { get; set; }
    public float Stamina { get; set; }
    public float Attack { get; set; }
    public float Defense { get; set; }
    public string Name { get; set; }
}
