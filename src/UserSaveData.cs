/// <summary>
/// Holds saved account fields plus whether a pet exists; unlike `UserInfo`, a new instance's ID is
/// an empty string, and `HasPet` starts false.
/// </summary>
public class UserSaveData 
{
	public UserSaveData()
	{
		Username = string.Empty;
		EMail = string.Empty;
		ID = string.Empty;
		Password = string.Empty;
		HasPet = false;
	}

    public string Username { get; set; }
    public string EMail { get; set; }
    public string Password { get; set; }
    public string ID { get; set; }
	public bool HasPet {get;set;}
    public long? FacebookId { get; set; }
}
