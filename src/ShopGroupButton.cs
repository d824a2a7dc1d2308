/*
 * A tab button for one shop group whose click selects that group on the controller. When toggled
 * on, the button object is deactivated and its first child is activated recursively.
 */
using UnityEngine;

public class ShopGroupButton : UIButton
{
    public ShopGroupType type;
    public ShopController controller;

    protected override void Awake()
    {
        base.Awake();
        this.scriptWithMethodToInvoke = this;
        this.methodToInvoke = "Click";
    }

    public void Click()
    {
        this.controller.SelectGroup(type);
        SoundPlayer.PlaySound("ButtonClick");
    }

    public void Toggle(bool toggle)
    {
		this.transform.gameObject.active = !toggle;
		this.transform.GetChild(0).gameObject.SetActiveRecursively(toggle);
    }
}
