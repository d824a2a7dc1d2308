/*
 * Kinds of bonus; a BonusDTO's Type says how its Content is read.
 */
namespace Games.BattleForNiria.Common
{
    public enum BonusType
    {
        RealMoney = 0,
        VirtualMoney = 1,
        Item = 2
    }
}
