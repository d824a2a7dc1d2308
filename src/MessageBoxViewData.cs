/// <summary>
/// Common data every dialog view gets. Its concrete type decides which prefab is loaded.
/// </summary>
public abstract class MessageBoxViewData
{
    protected MessageBoxViewData(string text)
    {
        Text = text;
    }

    public string Text { get; private set; }
}
