using System;

namespace Games.BattleForNiria.Common.DataContracts
{
    /// <summary>
    /// Wraps a DateTime. The kind is not kept on the wire, so readers mark it as UTC themselves.
    /// </summary>
    public class DateTimeDTO
    {
        public DateTimeDTO()
        {
        }

        public DateTimeDTO(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; set; }

        public static implicit operator DateTime(DateTimeDTO dto)
        {
            return dto.Value;
        }

        public static explicit operator DateTimeDTO(DateTime value)
        {
            return new DateTimeDTO(value);
        }
    }
}
