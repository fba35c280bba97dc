// Stand-in for Android Native's Google Play billing: answers unpaid. Setup and product details work, every purchase fails and nothing is owned, unless a test sets AndroidInAppPurchaseManager.TestPaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoogleProductTemplate
{
    internal string SKU;
    public string LocalizedPrice { get; internal set; }
}

public class GooglePurchaseTemplate
{
    public string SKU { get; internal set; }
    public string OriginalJson { get; internal set; }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
}

public class BillingResult
{
    public bool IsSuccess { get; }
    public string Message { get; }
    public GooglePurchaseTemplate Purchase { get; }
    internal BillingResult(bool success, string message, GooglePurchaseTemplate purchase = null) { IsSuccess = success; Message = message; Purchase = purchase; }
}

public class AndroidInAppPurchaseManager
{
    /// <summary>Set only by a test: makes Purchase succeed (and own the product). Back to false on Host.onReset.</summary>
    public static bool TestPaid;

    public static Action<BillingResult> ActionBillingSetupFinished;
    public static Action<BillingResult> ActionProductConsumed;
    public static Action<BillingResult> ActionProductPurchased;
    public static Action<BillingResult> ActionRetrieveProducsFinished;

    static AndroidInAppPurchaseManager client;

    static AndroidInAppPurchaseManager()
    {
        Host.onReset += () =>
        {
            client = null;
            TestPaid = false;
            ActionBillingSetupFinished = null; ActionProductConsumed = null;
            ActionProductPurchased = null; ActionRetrieveProducsFinished = null;
        };
    }

    public static AndroidInAppPurchaseManager Client { get { return client ?? (client = new AndroidInAppPurchaseManager()); } }

    public AndroidInventory Inventory { get; } = new AndroidInventory();

    readonly List<string> skus = new List<string>();
    bool connected;

    /// <summary>Registers a product, as the plug-in's settings list them (the start adds the game's SKUs).</summary>
    public void AddProduct(string SKU) { if (!skus.Contains(SKU)) skus.Add(SKU); }

    /// <summary>Sets up billing; the answer comes later in the frame, as the store's does, after the caller's OnEnable.</summary>
    public void Connect()
    {
        connected = true;
        SA_Later.Run(() => ActionBillingSetupFinished?.Invoke(new BillingResult(true, "Setup successful")));
    }

    /// <summary>One product per known SKU, priced $0.99, $1.99, ... in the order they became known.</summary>
    public void RetrieveProducDetails()
    {
        if (!connected) { ActionRetrieveProducsFinished?.Invoke(new BillingResult(false, "Billing not set up")); return; }
        Inventory.Products.Clear();
        for (int i = 0; i < skus.Count; i++)
            Inventory.Products.Add(new GoogleProductTemplate { SKU = skus[i], LocalizedPrice = "$" + (i + 0.99).ToString("0.00", CultureInfo.InvariantCulture) });
        ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, "OK"));
    }

    public void Purchase(string SKU)
    {
        AddProduct(SKU);
        if (!connected) { ActionProductPurchased?.Invoke(new BillingResult(false, "Billing not set up")); return; }
        if (!TestPaid) { ActionProductPurchased?.Invoke(new BillingResult(false, "unpaid")); return; }
        var p = Inventory.Purchases.Find(x => x.SKU == SKU);
        if (p == null)
        {
            p = new GooglePurchaseTemplate { SKU = SKU, OriginalJson = "{\"productId\":\"" + SKU + "\",\"purchaseState\":0}" };
            Inventory.Purchases.Add(p);
        }
        ActionProductPurchased?.Invoke(new BillingResult(true, "OK", p));
    }

    public void Consume(string SKU)
    {
        AddProduct(SKU);
        var p = Inventory.Purchases.Find(x => x.SKU == SKU);
        if (!connected || p == null) { ActionProductConsumed?.Invoke(new BillingResult(false, "Item not owned")); return; }
        Inventory.Purchases.Remove(p);
        ActionProductConsumed?.Invoke(new BillingResult(true, "OK", p));
    }
}

/// <summary>Runs actions at the next Host.onUpdate (later in this frame or in the next one); dropped on Host.onReset.</summary>
internal static class SA_Later
{
    static readonly List<Action> pending = new List<Action>();
    static bool hooked;

    public static void Run(Action a)
    {
        if (!hooked)
        {
            hooked = true;
            Host.onUpdate += Flush;
            Host.onReset += pending.Clear;
        }
        pending.Add(a);
    }

    static void Flush()
    {
        if (pending.Count == 0) return;
        var now = pending.ToArray();
        pending.Clear();
        foreach (var a in now)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
