namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Kinds of quest task actions.
    /// </summary>
    public enum ActionType
    {
        UseOnItem = 0,
        Craft = 1,
        UseSkill = 2,
        KillMob = 3,
        InteractWithObject = 4,
        FindItem = 5,
        CollectItem = 6,
        KillEnemy = 7,
        VisitRoom = 8
    }
}
