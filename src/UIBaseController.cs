/*
 * Base for screen controllers: Start finds the tagged panel manager and the optional background,
 * and the MoveOutPanel and MoveInPanel pair hides and restores the panels while dimming and
 * brightening the background.
 */
using UnityEngine;

public class UIBaseController : MonoBehaviour
{
    public UIPanelManager panelManager;

    [HideInInspector]
    public BackgroundController backgroundController = null;

    protected Vector3 lastPanelPosition;

    /// <summary>
    /// Back to Map location
    /// </summary>
    public void BackToMainMenu()
    {
        LocationManager.ChangeLocation( LocationNames.Map );
        SoundPlayer.PlaySound( "ButtonClick" );
    }

    protected virtual void MoveOutPanel()
    {
        // MoveInPanel restores this saved position, so MoveOutPanel must run first; otherwise the
        // panels are moved to the zero vector.
        lastPanelPosition = this.panelManager.transform.position;
        panelManager.transform.Translate( 0.0f, 0.0f, 100000.0f );

        if (this.backgroundController != null)
        {
            backgroundController.Dim();

            // Move backgroundController back
            backgroundController.transform.Z( 100.0f ); // just small hack
        }

    }

    protected virtual void MoveInPanel()
    {
        this.panelManager.transform.position = this.lastPanelPosition;

        if (this.backgroundController != null)
        {
            backgroundController.Brighten();

            // Restore backgroundController original position
            backgroundController.transform.Z( 683f ); // now it's not just small hack It's a real hack!!
        }
    }

    protected virtual void Start()
    {
        // Start overwrites any panelManager set in the inspector with the tagged object's
        // component; the background stays null when no object is tagged Background.
        GameObject panelManager = GameObject.FindGameObjectWithTag( "PanelManager" );
        GameObject backgroundController = GameObject.FindGameObjectWithTag("Background");

        this.panelManager = panelManager.GetComponent<UIPanelManager>();
        if (backgroundController != null)
        {
            this.backgroundController = backgroundController.GetComponent<BackgroundController>();
        }
    }
}
