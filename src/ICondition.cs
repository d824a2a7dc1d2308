/// <summary>
/// Contract for a true or false test made against a ContextData.
/// </summary>
public interface ICondition
{
    bool Check(ContextData context);
}
