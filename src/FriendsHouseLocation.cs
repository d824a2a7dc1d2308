/// <summary>
/// A Location subclass that adds nothing, so every member is inherited.
/// </summary>
public class FriendsHouseLocation : Location
{
}
