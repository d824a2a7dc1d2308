/// <summary>
/// Location names; Unknown is 0, which is the default of an unset field.
/// </summary>
public enum LocationNames
{
    Unknown,
    Arena,
    Bank,
    Battle,
    FriendsHouse,
    House_Room00,
    House_Room01,
    Lab,
    LabCraft,
    LabMiniGame,
    Map,
    Ocean,
    Park,
    Shop,
    Tower,
    Training,
    Portal
}
