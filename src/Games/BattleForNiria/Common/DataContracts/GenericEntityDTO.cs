/*
 * Wraps only an id of type T, unlike GenericTypeDTO, which wraps a Value.
 */
namespace Games.BattleForNiria.Common.DataContracts
{
    public class GenericEntityDTO<T>
    {
        public T Id { get; set; }
    }
}
