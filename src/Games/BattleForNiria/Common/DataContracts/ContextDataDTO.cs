using System.Collections.Generic;

namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Byte-keyed bag of values (GenericTypeDTO or PointDTO), keyed by ContextDataParameters,
    /// PhotonStrategy or the client's ParameterKeys.
    /// </summary>
    public class ContextDataDTO
    {
        public ContextDataDTO()
        {
            InternalData = new Dictionary<byte, object>();
        }

        public Dictionary<byte, object> InternalData { get; private set; }

        public object this[byte key]
        {
            get { return InternalData[key]; }
            set { InternalData[key] = value; }
        }
    }
}
