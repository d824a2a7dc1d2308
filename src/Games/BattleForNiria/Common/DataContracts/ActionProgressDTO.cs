/*
 * One quest task action, reported together with its context data bag.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class ActionProgressDTO
    {
        public ActionType ActionType { get; set; }

        public ContextDataDTO ContextData { get; set; }
    }
}
