/// <summary>
/// Makes its item view non-draggable; the drag and input handlers do nothing but can be overridden.
/// </summary>
public class SimpleIconStrategy : IDroppable
{
    public SimpleIconStrategy(ItemView itemView)
    {
        itemView.IsDraggable = false;
    }

    public virtual void OnEZDragDrop(EZDragDropParams param, ItemView item)
    {
    }

    public virtual void OnInput(POINTER_INFO ptr, ItemView item)
    {
    }
}
