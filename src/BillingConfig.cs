/*
 * Plain data for the billing setup: a currency, an energy cost and one BillingInfo per store
 * product.
 */
using System.Collections.Generic;

using JsonFx.Json;

public class BillingConfig
{
    public List<BillingInfo> Data { get; set; }
    public string Currency { get; set; }
    public int EnergyCostReal { get; set; }
}

public class BillingInfo
{
    public string ProductId { get; set; }
    public int Real { get; set; }
    public int Virtual { get; set; }
    public int ExtraReal { get; set; }
    public int ExtraVirtual { get; set; }
    /// <summary>
    /// BillingWindow shows this with two decimals, or with none when both decimals are zero.
    /// </summary>
    public float Price { get; set; }
}
