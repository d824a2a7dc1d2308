/// <summary>
/// Contract for receiving the selection of a single Item.
/// </summary>
public interface IItemSelectable
{
    void Select(Item item);
}
