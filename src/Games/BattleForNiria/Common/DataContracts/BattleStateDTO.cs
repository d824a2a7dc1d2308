namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Match3Grid is the flat 6x6 grid, column by column.
    /// </summary>
    public class BattleStateDTO : BattleStatsDTO
    {
        public PetDTO EnemyPet { get; set; }

        public BattleObjectKind[] Match3Grid { get; set; }
    }
}
