/// <summary>
/// Contract that pairs an effect's Apply with a CanApply check on ContextData.
/// </summary>
public interface IEffect
{
    void Apply(ContextData context);
    bool CanApply(ContextData context);
}
