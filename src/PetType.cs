/// <summary>
/// Whether a pet belongs to a player or is a mob.
/// </summary>
public enum PetType
{
    Pet,
    Mob
}
