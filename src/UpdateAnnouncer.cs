/*
 * Shows or hides a signal sprite and tracks its visibility in IsShowing, which menu items read
 * before showing or hiding the notice.
 */
using UnityEngine;

public class UpdateAnnouncer : MonoBehaviour
{

    #region Fields
    [SerializeField]
    private PackedSprite signalSprite;
    #endregion

    #region Properties
    public bool IsShowing { get; private set; }
    #endregion


    #region Methods
    public void ShowUpdateNotification()
    {
        signalSprite.Hide(false);
        IsShowing = true;
    }

    public void HideUpdateNotification()
    {
        signalSprite.Hide(true);
        IsShowing = false;
    }
    #endregion
}
