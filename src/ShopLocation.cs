/*
 * Shop location whose state change asks the server to enter the shop.
 */
using games.BattleForNiria.Client.Networking;
using UnityEngine;

public class ShopLocation : Location
{
    public ShopLocation()
    {}

    public override void ChangeClientState()
    {
        PhotonServer.Instance.GetStrategy<CommonAuthorisedStrategy>().EnterToShop();
    }
}
