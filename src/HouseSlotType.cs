/// <summary>
/// House slot kinds stored as a byte, with Unknown as 0.
/// </summary>
public enum HouseSlotType : byte
{
    Unknown,
    Bed,
    Chair,
    Stand,
    Books,
    Cabinet,
    Computer,
    Carpet
}
