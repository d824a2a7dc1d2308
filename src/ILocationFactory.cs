/// <summary>
/// Contract that creates a Location for a given LocationNames value.
/// </summary>
public interface ILocationFactory
{
    Location CreateGameLocation(LocationNames name);
}
