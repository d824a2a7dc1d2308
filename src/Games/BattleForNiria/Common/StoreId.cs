/*
 * Byte ids of app stores; Google, with 1, is the only one defined.
 */
namespace Games.BattleForNiria.Common
{
    public enum StoreId : byte
    {
        Google = 1
    }
}
