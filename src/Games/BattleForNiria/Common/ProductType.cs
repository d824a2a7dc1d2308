/*
 * Which currency a product grants: real money (0) or virtual money (1).
 */
namespace Games.BattleForNiria.Common
{
    public enum ProductType
    {
        RealMoney = 0,
        VirtualMoney = 1
    }
}
