/*
 * Config version together with the bundle compressed by CompressionHelper.ZipContent.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class ClientConfigsDTO
    {
        public string Version { get; set; }

        public byte[] ConfigsDataZipped { get; set; }
    }
}
