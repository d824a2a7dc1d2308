/// <summary>
/// Share data whose exact type makes MessageBox load the medal-earned view prefab.
/// </summary>
public class MessageBoxMedalEarned : MessageBoxShare
{
    public MessageBoxMedalEarned(string text, string shareText, IEntity<string> item, int coins, int experience, bool share) : base(text, shareText, item, coins, experience, share)
    {
    }
}
