/*
 * Kind of each cell in BattleStateDTO's flat match-3 grid.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public enum BattleObjectKind : byte
    {
        Red = 0,
        Green = 1,
        Blue = 2,
        Skull = 3
    }
}
