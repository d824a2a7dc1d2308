/*
 * Event argument types for store events: one carries the list of StoreKit products received, the
 * other the identifier, receipt and quantity of a completed purchase. Each fills its settable
 * properties from its constructor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProductListReceivedEventArgs : EventArgs
{
    public ProductListReceivedEventArgs(List<StoreKitProduct> productList)
    {
        ProductList = productList;
    }

    public List<StoreKitProduct> ProductList { get; set; }
} 

public class PurchaseSuccessfulEventArgs : EventArgs
{
    public PurchaseSuccessfulEventArgs(string productIdentifier, string receipt, int quantity)
    {
        ProductIdentifier = productIdentifier;
        Receipt = receipt;
        Quantity = quantity;
    }

    public string ProductIdentifier { get; set; }

    public string Receipt { get; set; }

    public int Quantity { get; set; }
}
