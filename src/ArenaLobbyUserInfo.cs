/// <summary>
/// One arena opponent's data; the lobby view displays its name and level and derives the avatar
/// prefab from the level and genome.
/// </summary>
public class ArenaLobbyUserInfo
{
    public ArenaLobbyUserInfo(string genom, int level, string name, string userId)
    {
        Genom = genom;
        Level = level;
        Name = name;
        UserId = userId;
    }

    public ArenaLobbyUserInfo()
    {
    }

    public string Genom { get; set; }

    public int Level { get; set; }

    public string Name { get; set; }

    public string UserId { get; set; }
}
