
/// <summary>
/// Информация о враге вицинее на арене
/// </summary>
public class ArenaLobbyEnemyInfo
{
	public ArenaLobbyEnemyInfo(string picture, EnemyPet enemyPet)
	{
	    // Holds a picture URL together with the enemy pet.
	    PictureUrl = picture;
        EnemyPet = enemyPet;
	}

    public ArenaLobbyEnemyInfo()
    {
        
    }

    public string PictureUrl { get; set; }

    public EnemyPet EnemyPet { get; set; }
}
