/*
 * Turn event data for a pet using an active skill; the constructor leaves ContextData unset.
 */
using games.BattleForNiria.Client.Networking;

public class BattleSkillUsedEventArgs : BattleOperationEventArgs
{
	public BattleSkillUsedEventArgs(bool isClientTurn, string petId, ActiveSkill skill) : base(isClientTurn)
	{
		PetId = petId;
		ActiveSkill = skill;
	}

	public string PetId { get; set; }
	public ActiveSkill ActiveSkill { get; set; }
    public ContextData ContextData { get; set; }
}
