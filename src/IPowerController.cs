/// <summary>
/// Exposes the selected power and applies a given power with context data.
/// </summary>
public interface IPowerController
{
    IPower SelectedPower { get; }
    void UsePower(IPower power, ContextData data);
}
