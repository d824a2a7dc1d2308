/*
 * Kinds of news; values start at 1, so a default of 0 matches no named kind.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public enum NewsType
    {
        Info = 1,
        Promotion = 2,
        Update = 3
    }
}
