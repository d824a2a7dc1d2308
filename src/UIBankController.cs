/*
 * Bank screen controller that opens the money purchase after the base setup finds its panels.
 */
using UnityEngine;
public class UIBankController : UIRiggingViewController
{
    protected override void Start()
    {
        base.Start();

        PurchaseManager.Instance.BuyMoney( false );
    }
}
