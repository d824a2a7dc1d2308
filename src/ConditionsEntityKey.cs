/// <summary>
/// Condition entity keys; None is 0, the default of an unset field.
/// </summary>
public enum ConditionsEntityKey
{
    None,
    Pet
}
