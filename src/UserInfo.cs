/// <summary>
/// Holds account details; a new instance has empty strings, the ID "0" and no Facebook ID.
/// </summary>
public class UserInfo
{
    public UserInfo()
    {
        Username = string.Empty;
        EMail = string.Empty;
        ID = "0";
        Password = string.Empty;
    }

    public string Username { get; set; }
    public string EMail { get; set; }
    public string ID { get; set; }
    public string Password { get; set; }
    public long? FacebookId { get; set; }
}
