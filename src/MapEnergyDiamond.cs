/*
 * A UIButton that hands its click to the controller that created it and destroys its own object
 * after the fly-out.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class MapEnergyDiamond : UIButton
{
    public MapEnergyBonusController MapEnergyBonusController;

	protected override void OnEnable()
	{
		scriptWithMethodToInvoke = this;
	}

    public void Click()
    {
        MapEnergyBonusController.ClickOnDiamond(this);
    }

    public void DestroyDiamond()
    {
        GameObject.DestroyObject(gameObject);
    }
}
