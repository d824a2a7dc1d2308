namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Wraps one primitive value so it can travel in an object-typed member or a ContextDataDTO.
    /// </summary>
    public class GenericTypeDTO<T>
    {
        public GenericTypeDTO()
        {
        }

        public GenericTypeDTO(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator T(GenericTypeDTO<T> dto)
        {
            return (object)dto == null ? default(T) : dto.Value;
        }

        public static explicit operator GenericTypeDTO<T>(T value)
        {
            return new GenericTypeDTO<T>(value);
        }
    }
}
