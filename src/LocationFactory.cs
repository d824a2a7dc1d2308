/// <summary>
/// Creates the location object for a name, but only when the locations config has an entry under
/// the enum's text; otherwise it logs a warning and returns null. Each known name maps to its own
/// location class, and both house rooms share HouseRoomLocation. A name that has a config but no
/// case also yields null, without a warning. A created location gets its name and left and right
/// bounds from the config. It is not loaded here, so callers such as LocationManager must call
/// Load.
/// </summary>
public class LocationFactory : ILocationFactory
{
    public Location CreateGameLocation(LocationNames name)
    {
        LocationConfig config = Game.Configuration.LocationsConfig.GetLocationConfig(name.ToString());
        Location location = null;

        if (config != null)
        {
            switch (name)
            {
                case LocationNames.Arena:
                    location = new ArenaLocation();
                    break;
                case LocationNames.Battle:
                    location = new BattleLocation();
                    break;
                case LocationNames.FriendsHouse:
                    location = new FriendsHouseLocation();
                    break;
                case LocationNames.House_Room00:
                case LocationNames.House_Room01:
                    location = new HouseRoomLocation();
                    break;
                case LocationNames.Lab:
                    location = new LabLocation();
                    break;
                case LocationNames.LabMiniGame:
                    location = new LabMiniGameLocation();
                    break;
                case LocationNames.LabCraft:
                    location = new LabCraftLocation();
                    break;
                case LocationNames.Map:
                    location = new MapLocation();
                    break;
                case LocationNames.Training:
                    location = new TrainingLocation();
                    break;
                case LocationNames.Shop:
                    location = new ShopLocation();
                    break;
                case LocationNames.Tower:
                    location = new TowerLocation();
                    break;
                case LocationNames.Bank:
                    location = new BankLocation();
                    break;
            }
        }
        else
        {
            iPetLogger.LogWarning(iPetLogger.LogTypes.Configs, "Location Config \"{0}\" not found", name);
        }

        if (location != null)
        {
            location = this.InitializeLocation(location, config, name);
        }

        return location;
    }

    private Location InitializeLocation(Location location, LocationConfig config, LocationNames name)
    {
        location.Name = name;
        location.LeftBound = config.LeftBound;
        location.RightBound = config.RightBound;
        return location;
    }
}
