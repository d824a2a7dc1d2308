/*
 * Moves this object to droppableLayer when enabled; on a drop it snaps the dragged object to its
 * position and marks the drop handled.
 */
using UnityEngine;

public class TutorialDropTarget : MonoBehaviour
{
    public int droppableLayer;

    void OnEnable()
    {
        gameObject.layer = droppableLayer;
    }

    public void OnEZDragDrop(EZDragDropParams param)
    {
        if (param.evt == EZDragDropEvent.Dropped)
        {
            IUIObject dragObj = param.dragObj;
            dragObj.transform.position = gameObject.transform.position;
            dragObj.DropHandled = true;
        }
    }
}                                             
