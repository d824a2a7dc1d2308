/*
 * Passes a list of billing records; the constructor stores the given list as is.
 */
using System.Collections.Generic;

public class PurchasesReceivedEventArgs : System.EventArgs
{
	public PurchasesReceivedEventArgs(List<BillingInfo> purchases)
	{
		Purchases = purchases;
	}

	public List<BillingInfo> Purchases { get; set; }
}
