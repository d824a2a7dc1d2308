using Games.BattleForNiria.Common;

namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Content holds a GenericTypeDTO&lt;int&gt; amount or a GenericTypeDTO&lt;string&gt; item id.
    /// </summary>
    public class BonusDTO
    {
        public BonusType Type { get; set; }

        public object Content { get; set; }
    }
}
