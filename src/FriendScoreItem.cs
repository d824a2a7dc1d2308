/// <summary>
/// One pet's score row, as stored in CacheData's day and month lists.
/// </summary>
public class FriendScoreItem
{
    public FriendScoreItem()
    {

    }
    public string PetName { get; set; }
    public string PetId { get; set; }
    public int PetLevel { get; set; }
    public int PetScore { get; set; }
    public int PetPosition { get; set; }
}
