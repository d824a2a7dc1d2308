/// <summary>
/// Message box data that adds whether sharing is offered and the text to post.
/// </summary>
public class MessageBoxInfo : MessageBoxViewData
{
    public MessageBoxInfo(string text, bool share = false, string shareText = null) : base(text)
    {
        Share = share;
        ShareText = shareText;
    }

    public bool Share { get; private set; }

    public string ShareText { get; private set; }
}
