/// <summary>
/// Contract for handling EZ drag-and-drop and pointer input on an ItemView.
/// </summary>
public interface IDroppable
{
  void OnEZDragDrop(EZDragDropParams param, ItemView item);
  void OnInput(POINTER_INFO ptr, ItemView item);
}
