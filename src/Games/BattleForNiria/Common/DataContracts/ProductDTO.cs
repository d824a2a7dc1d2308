using Games.BattleForNiria.Common;

namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Content holds a GenericTypeDTO&lt;int&gt; amount.
    /// </summary>
    public class ProductDTO
    {
        public ProductType Type { get; set; }

        public object Content { get; set; }
    }
}
