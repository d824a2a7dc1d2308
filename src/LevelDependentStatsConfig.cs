/// <summary>
/// Holds one integer array per stat: experience, energy and stamina caps, health, attack and
/// defence, energy and time costs for lab, battle, craft and tower activities, and energy recovery.
/// </summary>
public class LevelDependentStatsConfig
{
    public int[] MaxExperienceFlow { get; set; }
    public int[] MaxEnergyFlow { get; set; }
    public int[] MaxStaminaFlow { get; set; }
    public int[] HealthFlow { get; set; }
    public int[] AttackFlow { get; set; }
    public int[] DefenceFlow { get; set; }
	public int[] LabGameTimeFlow {get; set;}
	public int[] LabEnergyFlow {get; set; }
	public int[] BattleEnergyFlow { get; set; }
	public int[] CraftEnergyFlow { get; set; }
	public int[] EnergyRecoverFlow { get; set; }
    public int[] TowerEnergyFlow { get; set;}
}
