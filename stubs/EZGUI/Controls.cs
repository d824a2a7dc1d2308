// Stand-in for EZ GUI (Above and Beyond Software): controls, pointer input and drag-and-drop, driven by code (Tap, SendInput, DragDrop).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public interface IUIObject
{
    GameObject gameObject { get; }
    Transform transform { get; }
    string name { get; set; }
    bool DropHandled { get; set; }
}

public interface IUIListObject : IUIObject
{
    int Index { get; set; }
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT
    {
        NO_CHANGE,
        PRESS,
        TAP
    }

    public INPUT_EVENT evt;
    public IUIObject targetObj;
}

public enum EZDragDropEvent
{
    Begin,
    DragEnter,
    DragExit,
    Cancelled,
    CancelDone,
    Dropped
}

public struct EZDragDropParams
{
    public EZDragDropEvent evt;
    public IUIObject dragObj;
    public Vector3 dragPos;

    public EZDragDropParams(EZDragDropEvent evt, IUIObject dragObj, Vector3 dragPos)
    {
        this.evt = evt;
        this.dragObj = dragObj;
        this.dragPos = dragPos;
    }
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate void EZDragDropDelegate(EZDragDropParams parms);

public delegate void EZKeyboardCommitDelegate(IUIObject control);

public class EZTransitionList
{
}

internal static class EZCalls
{
    // Calls a parameterless method by name on one script, any access, most derived class first
    // (what MonoBehaviour.Invoke does in EZ GUI), at once instead of on a later frame.
    public static void Invoke(MonoBehaviour script, string methodName)
    {
        if (script == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = script.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
            if (method == null)
            {
                continue;
            }
            try
            {
                method.Invoke(script, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                if (Engine.RethrowExceptions)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            return;
        }
        Debug.LogError("Trying to Invoke method: " + script.GetType().Name + "." + methodName + " couldn't be called.");
    }

    public static POINTER_INFO Pointer(POINTER_INFO.INPUT_EVENT evt, IUIObject target)
    {
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = evt;
        ptr.targetObj = target;
        return ptr;
    }
}

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    public bool isDraggable;
    public float dragOffset;

    protected bool m_controlIsEnabled = true;
    protected EZValueChangedDelegate changeDelegate;
    private EZInputDelegate inputDelegate;
    private EZDragDropDelegate dragDropDelegate;
    private GameObject dropTarget;
    private string text = "";

    /// <summary>
    /// Transitions are only stored here and no transition is ever played, whereas EZ GUI controls
    /// run their transition lists when their state changes.
    /// </summary>
    private EZTransitionList[] transitions = new EZTransitionList[0];

    public virtual EZTransitionList[] Transitions
    {
        get { return transitions; }
        set { transitions = value; }
    }

    public bool controlIsEnabled
    {
        get { return m_controlIsEnabled; }
        set { m_controlIsEnabled = value; }
    }

    public bool IsDraggable
    {
        get { return isDraggable; }
        set { isDraggable = value; }
    }

    public float DragOffset
    {
        get { return dragOffset; }
        set { dragOffset = value; }
    }

    public bool DropHandled { get; set; }

    public GameObject DropTarget
    {
        get { return dropTarget; }
        set { dropTarget = value; }
    }

    public bool Clipped { get; set; }

    public bool IncludeTextInAutoCollider { get; set; }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public void SetInputDelegate(EZInputDelegate del)
    {
        inputDelegate = del;
    }

    public void AddInputDelegate(EZInputDelegate del)
    {
        inputDelegate += del;
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
        inputDelegate -= del;
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
        changeDelegate = del;
    }

    public void SetDragDropDelegate(EZDragDropDelegate del)
    {
        dragDropDelegate = del;
    }

    public void AddDragDropDelegate(EZDragDropDelegate del)
    {
        dragDropDelegate += del;
    }

    public virtual void OnInput(POINTER_INFO ptr)
    {
        if (inputDelegate != null)
        {
            inputDelegate(ref ptr);
        }
    }

    // A touch on the control: PRESS, then TAP on release.
    public void Tap()
    {
        SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
        SendInput(POINTER_INFO.INPUT_EVENT.TAP);
    }

    // One pointer event, delivered as the UI manager does; ignored while the control is disabled or inactive.
    public void SendInput(POINTER_INFO.INPUT_EVENT evt)
    {
        if (!m_controlIsEnabled || !gameObject.active)
        {
            return;
        }
        OnInput(EZCalls.Pointer(evt, this));
    }

    // Drags this control onto target (null: released over nothing). Events: Begin; over a target
    // DragEnter and Dropped (the target's OnEZDragDrop first, then this control's delegates and
    // OnEZDragDrop); if no handler set DropHandled, Cancelled, the control goes back to where the
    // drag started, then CancelDone. Returns DropHandled.
    public bool DragDrop(GameObject target)
    {
        if (!m_controlIsEnabled || !isDraggable || !gameObject.active)
        {
            return false;
        }
        Vector3 start = transform.position;
        DropHandled = false;
        dropTarget = null;
        SendDragDrop(EZDragDropEvent.Begin, start, null);
        if (target != null)
        {
            dropTarget = target;
            Vector3 pos = target.transform.position;
            transform.position = new Vector3(pos.x, pos.y, start.z - dragOffset);
            SendDragDrop(EZDragDropEvent.DragEnter, pos, target);
            SendDragDrop(EZDragDropEvent.Dropped, pos, target);
        }
        if (!DropHandled)
        {
            SendDragDrop(EZDragDropEvent.Cancelled, start, null);
            transform.position = start;
            SendDragDrop(EZDragDropEvent.CancelDone, start, null);
        }
        return DropHandled;
    }

    private void SendDragDrop(EZDragDropEvent evt, Vector3 pos, GameObject target)
    {
        EZDragDropParams parms = new EZDragDropParams(evt, this, pos);
        if (target != null && target != gameObject)
        {
            target.SendMessage("OnEZDragDrop", parms, SendMessageOptions.DontRequireReceiver);
        }
        if (dragDropDelegate != null)
        {
            dragDropDelegate(parms);
        }
        gameObject.SendMessage("OnEZDragDrop", parms, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIButton : AutoSpriteControlBase
{
    public enum CONTROL_STATE
    {
        NORMAL,
        OVER,
        ACTIVE,
        DISABLED
    }

    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";

    private CONTROL_STATE state;

    public CONTROL_STATE controlState
    {
        get { return state; }
    }

    public void SetControlState(CONTROL_STATE s)
    {
        state = s;
        SetState((int)s);
    }

    // On a tap: input delegates, then methodToInvoke on scriptWithMethodToInvoke, then the value-changed delegate.
    public override void OnInput(POINTER_INFO ptr)
    {
        base.OnInput(ptr);
        // The event is fixed to TAP and the method runs at once; EZ GUI's UIButton picks the event
        // from its whenToInvoke setting and can delay the call.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            EZCalls.Invoke(scriptWithMethodToInvoke, methodToInvoke);
            if (changeDelegate != null)
            {
                changeDelegate(this);
            }
        }
    }
}

public class UIListItem : UIButton, IUIListObject
{
    public int Index { get; set; }
}

public class UIListButton : UIButton
{
}

public class UIRadioBtn : AutoSpriteControlBase
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public int radioGroup;

    private bool value;

    // Turning a button on turns off the other buttons of its group under the same parent.
    public bool Value
    {
        get { return value; }
        set
        {
            this.value = value;
            if (!value || transform.parent == null)
            {
                return;
            }
            foreach (UIRadioBtn other in transform.parent.GetComponentsInChildren<UIRadioBtn>(true))
            {
                if (other != this && other.radioGroup == radioGroup && other.transform.parent == transform.parent)
                {
                    other.value = false;
                }
            }
        }
    }

    public override void OnInput(POINTER_INFO ptr)
    {
        base.OnInput(ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Value = true;
            EZCalls.Invoke(scriptWithMethodToInvoke, methodToInvoke);
            if (changeDelegate != null)
            {
                changeDelegate(this);
            }
        }
    }
}

public class UIProgressBar : AutoSpriteControlBase
{
    private float value;

    public float Value
    {
        get { return value; }
        set { this.value = Mathf.Clamp01(value); }
    }
}

public class UISlider : AutoSpriteControlBase
{
    private float value;

    public float Value
    {
        get { return value; }
        set { this.value = Mathf.Clamp01(value); }
    }
}

public abstract class ControlBase : MonoBehaviour, IUIObject
{
    protected bool m_started;
    private string text = "";

    public bool DropHandled { get; set; }

    public bool IncludeTextInAutoCollider { get; set; }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    protected virtual void Awake()
    {
    }

    public virtual void Start()
    {
        m_started = true;
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnInput(POINTER_INFO ptr)
    {
    }

    // A touch on the control: PRESS, then TAP on release; ignored while the object is inactive.
    public void Tap()
    {
        SendInput(POINTER_INFO.INPUT_EVENT.PRESS);
        SendInput(POINTER_INFO.INPUT_EVENT.TAP);
    }

    public void SendInput(POINTER_INFO.INPUT_EVENT evt)
    {
        if (gameObject.active)
        {
            OnInput(EZCalls.Pointer(evt, this));
        }
    }
}

public class UIListItemContainer : ControlBase, IUIListObject
{
    public bool selected;

    public int Index { get; set; }

    public bool Clipped { get; set; }

    public void ScanChildren()
    {
        // EZ GUI collects the child controls here for clipping and text; nothing is clipped in the stand-in.
    }
}
