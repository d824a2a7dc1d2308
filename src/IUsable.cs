/// <summary>
/// Contract for using something with a pet, a controller and extra args.
/// </summary>
public interface IUsable
{
    void Use(PlayerPet pet, Match3Controller controller, params object[] args);
}
