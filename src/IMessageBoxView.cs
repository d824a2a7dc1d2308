/// <summary>
/// Contract for a view that is initialized from a MessageBox.
/// </summary>
public interface IMessageBoxView
{
  void InitializeView(MessageBox message);
}
