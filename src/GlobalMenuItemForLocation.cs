/*
 * Menu item whose button asks the bottom menu view to load its configured location.
 */
using UnityEngine;

public class GlobalMenuItemForLocation : GlobalMenuItem
{

    #region Fields
    [SerializeField]
    private LocationNames boundedLocation;
    #endregion

    #region Methods
    protected override void ItemButtonEvtHandler(IUIObject obj)
    {
        mainView.LoadLocation(boundedLocation);
    }
    #endregion
}
