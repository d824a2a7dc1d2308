/*
 * Byte constants 60 to 67, one per battle operation. Being consts, they are compiled into every
 * caller, so renumbering one means rebuilding each place that uses it.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Battle operation codes.
    /// </summary>
    public static class OperationCodes
    {
        public const byte InviteToBattle = 60;
        public const byte AnswerInvitation = 61;
        public const byte StartBattleWithMob = 62;
        public const byte CollectBattleObjects = 63;
        public const byte UseBattleSkill = 64;
        public const byte UseElixir = 65;
        public const byte BattleMessage = 66;
        public const byte GetTopFighters = 67;
    }
}
