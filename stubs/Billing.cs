// Stand-in for the billing plug-in's GameBillingManagerExample, not a store: init() reports the
// store reached, and purchase() always answers unpaid and buys nothing.
using UnityEngine;

public static class GameBillingManagerExample
{
    public static bool isInited;
    public static void init() => isInited = true;
    public static void purchase(string SKU) => Debug.Log("Billing: " + SKU + " not bought (unpaid)");
}
