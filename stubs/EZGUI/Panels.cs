// Stand-in for EZ GUI (Above and Beyond Software): panels, the panel manager, UIManager and screen placement.
using UnityEngine;

public abstract class UIPanelBase : MonoBehaviour
{
    public int index;

    public virtual void BringIn()
    {
        gameObject.SetActiveRecursively(true);
    }

    public virtual void Dismiss()
    {
        gameObject.SetActiveRecursively(false);
    }
}

public class UIPanel : UIPanelBase
{
}

// Slides between two places and stays active in both, so Dismiss only changes State.
public class UIBistateInteractivePanel : UIPanelBase
{
    public enum STATE
    {
        SHOWING,
        HIDDEN,
        IN = SHOWING,
        OUT = HIDDEN
    }

    private STATE state = STATE.IN;

    public STATE State
    {
        get { return state; }
        set { state = value; }
    }

    public override void BringIn()
    {
        base.BringIn();
        state = STATE.IN;
    }

    public override void Dismiss()
    {
        state = STATE.OUT;
    }
}

// Shows one of the panels below it at a time: the one brought in, found by object name or by its index.
public class UIPanelManager : MonoBehaviour
{
    private UIPanelBase curPanel;

    public UIPanelBase CurrentPanel
    {
        get { return curPanel; }
    }

    public void BringIn(string panelName)
    {
        foreach (UIPanelBase panel in GetComponentsInChildren<UIPanelBase>(true))
        {
            if (panel.name == panelName)
            {
                Show(panel);
                return;
            }
        }
        Debug.LogWarning("UIPanelManager \"" + name + "\" has no panel named \"" + panelName + "\".");
    }

    public void BringIn(int panelID)
    {
        foreach (UIPanelBase panel in GetComponentsInChildren<UIPanelBase>(true))
        {
            if (panel.index == panelID)
            {
                Show(panel);
                return;
            }
        }
        Debug.LogWarning("UIPanelManager \"" + name + "\" has no panel with index " + panelID + ".");
    }

    public void Dismiss()
    {
        if (curPanel != null)
        {
            curPanel.Dismiss();
            curPanel = null;
        }
    }

    private void Show(UIPanelBase panel)
    {
        foreach (UIPanelBase other in GetComponentsInChildren<UIPanelBase>(true))
        {
            if (other != panel && other.gameObject.active)
            {
                other.Dismiss();
            }
        }
        curPanel = panel;
        panel.BringIn();
    }
}

public class EZCameraSettings
{
    public Camera camera;
}

public class UIManager : MonoBehaviour
{
    private static UIManager s_instance;

    public Camera rayCamera;
    public EZCameraSettings[] uiCameras = new EZCameraSettings[0];

    public static UIManager instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
            }
            return s_instance;
        }
    }

    // Without settings, the camera on the manager's own object is the UI camera, and the first UI camera casts the rays.
    private void Awake()
    {
        s_instance = this;
        if (uiCameras.Length == 0 && camera != null)
        {
            EZCameraSettings settings = new EZCameraSettings();
            settings.camera = camera;
            uiCameras = new EZCameraSettings[] { settings };
        }
        if (rayCamera == null && uiCameras.Length > 0 && uiCameras[0] != null)
        {
            rayCamera = uiCameras[0].camera;
        }
    }

    // A touch on an object, as the manager's raycast delivers it: an EZ GUI control gets Tap();
    // any other object gets OnInput(POINTER_INFO) by name, PRESS then TAP.
    public static void Tap(GameObject target)
    {
        AutoSpriteControlBase control = target.GetComponent<AutoSpriteControlBase>();
        if (control != null)
        {
            control.Tap();
            return;
        }
        ControlBase container = target.GetComponent<ControlBase>();
        if (container != null)
        {
            container.Tap();
            return;
        }
        target.SendMessage("OnInput", EZCalls.Pointer(POINTER_INFO.INPUT_EVENT.PRESS, null), SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnInput", EZCalls.Pointer(POINTER_INFO.INPUT_EVENT.TAP, null), SendMessageOptions.DontRequireReceiver);
    }
}

// Puts its object at a screen position: screenPos in pixels from the lower-left corner, z the distance from the camera.
public class EZScreenPlacement : MonoBehaviour, IUseCamera
{
    public Camera renderCamera;
    public Vector3 screenPos;

    public Camera RenderCamera
    {
        get { return renderCamera; }
        set { renderCamera = value; }
    }

    public void PositionOnScreen()
    {
        if (renderCamera != null)
        {
            transform.position = renderCamera.ScreenToWorldPoint(screenPos);
        }
    }
}
