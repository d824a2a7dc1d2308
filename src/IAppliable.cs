/// <summary>
/// Contract for applying something to a context passed as an untyped object.
/// </summary>
public interface IAppliable
{
    void Apply(object context);
}
