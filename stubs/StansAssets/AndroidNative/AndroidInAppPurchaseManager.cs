// Stand-in for Android Native's billing (AndroidInAppPurchaseManager, BillingResult, the product
// and purchase templates). Billing is not rebuilt and answers unpaid: the store connects and knows
// each added product at the price the served catalog (Resources/Server/shop.json) names for Google
// Play, but nothing bought; a purchase fails as not paid and there is nothing to consume.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
    /// <summary>The response code of a purchase that was not paid (Google Play's "error").</summary>
    const int NotPaid = 6;

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    readonly List<string> productIds = new List<string>();
    readonly AndroidInventory inventory = new AndroidInventory();

    public static AndroidInAppPurchaseManager Client
    {
        get { return Instance; }
    }

    public AndroidInventory Inventory
    {
        get { return inventory; }
    }

    public void AddProduct(string sku)
    {
        productIds.Add(sku);
    }

    public void Connect()
    {
        NextFrame(() => Raise(ActionBillingSetupFinished, new BillingResult(0, "Billing ready")));
    }

    public void RetrieveProducDetails()
    {
        // An entry's "receipt-google" price is in cents; the store answers it in the currency's units.
        TextAsset catalog = Resources.Load<TextAsset>("Server/shop");
        inventory.Products.Clear();
        foreach (JToken entry in catalog == null ? new JArray() : JObject.Parse(catalog.text)["items"])
            if (productIds.Contains((string)entry["id"]) && entry["price"]?["receipt-google"] != null)
                inventory.Products.Add(new GoogleProductTemplate { SKU = (string)entry["id"], Price = (float)entry["price"]["receipt-google"] / 100f, PriceCurrencyCode = "USD" });
        NextFrame(() => Raise(ActionRetrieveProducsFinished, new BillingResult(0, "Product details")));
    }

    public void Purchase(string sku)
    {
        NextFrame(() => Raise(ActionProductPurchased, new BillingResult(NotPaid, "Not paid: " + sku)));
    }

    public void Consume(string sku)
    {
        NextFrame(() => Raise(ActionProductConsumed, new BillingResult(NotPaid, "Not owned: " + sku)));
    }

    static void Raise(Action<BillingResult> handlers, BillingResult result)
    {
        if (handlers != null)
        {
            handlers(result);
        }
    }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products { get; private set; }

    public AndroidInventory()
    {
        Products = new List<GoogleProductTemplate>();
    }

    public bool IsProductPurchased(string sku)
    {
        return false;
    }

    public GooglePurchaseTemplate GetPurchaseDetails(string sku)
    {
        return null;
    }

    public GoogleProductTemplate GetProductDetails(string sku)
    {
        return Products.Find(product => product.SKU == sku);
    }
}

public class BillingResult
{
    public int Response { get; private set; }
    public string Message { get; private set; }
    public GooglePurchaseTemplate Purchase { get; private set; }

    public bool IsSuccess
    {
        get { return Response == 0; }
    }

    public BillingResult(int response, string message)
    {
        Response = response;
        Message = message;
    }
}

public class GoogleProductTemplate
{
    public string SKU;
    public float Price;
    public string PriceCurrencyCode;
}

public enum GooglePurchaseState
{
    PURCHASED,
    CANCELED,
    REFUNDED
}

public class GooglePurchaseTemplate
{
    public string OrderId;
    public string PackageName;
    public string SKU;
    public long Time;
    public GooglePurchaseState State;
    public string DeveloperPayload;
    public string Token;
    public string Signature;
    public string OriginalJson;
}
