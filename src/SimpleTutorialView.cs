/*
 * Base tutorial step that ties one UI control, the trigger, to the step controller: the trigger is
 * enabled only while the view is enabled, and a tap on it advances the controller.
 */
using UnityEngine;

[AddComponentMenu("Tutorial/SimpleTutorialView")]
public class SimpleTutorialView : TutorialView
{
    [SerializeField]
    protected AutoSpriteControlBase trigger = null;

    protected virtual void OnEnable()
    {
        if (trigger != null)
        {
            trigger.controlIsEnabled = true;
        }
    }

    protected virtual void OnDisable()
    {
        if (trigger != null)
        {
            trigger.controlIsEnabled = false;
        }
    }

    protected virtual void Awake()
    {
        if (trigger != null)
        {
            trigger.AddInputDelegate( InputDelegate );
            // Registered here but empty in this class, so only subclasses react to drags.
            trigger.AddDragDropDelegate( DragDropDelegate );
        }
    }

    protected virtual void InputDelegate( ref POINTER_INFO ptr )
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            controller.MoveNext();
        }
    }

    protected virtual void DragDropDelegate( EZDragDropParams parms )
    {
    }
}
