using UnityEngine;

/// <summary>
/// Shop screen controller; adds nothing to UIRiggingViewController's inventory and recipe
/// behaviour.
/// </summary>
public class UIShopController : UIRiggingViewController
{

}
