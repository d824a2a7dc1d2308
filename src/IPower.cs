/// <summary>
/// Power contract: Apply, plus Validate and CanApply checks against ContextData.
/// </summary>
public interface IPower
{
    void Apply(ContextData context);
    bool Validate(ContextData context);
    bool CanApply(ContextData context);
}
