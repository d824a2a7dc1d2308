/// <summary>
/// Info data that adds an item, a coin count and an experience gain. The share view hides zero
/// rewards and shows an icon only for a non-null item.
/// </summary>
public class MessageBoxShare : MessageBoxInfo
{
    public MessageBoxShare(string text, string shareText, IEntity<string> item, int coins, int experience, bool share) : base(text, share, shareText)
    {
        Item = item;
        Coins = coins;
        Experience = experience;
    }

    public int Coins { get; private set; }

    public int Experience { get; private set; }

    public IEntity<string> Item { get; private set; }
}
