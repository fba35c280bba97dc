/*
 * Runs Android in-app purchases for a fixed list of shop items. Awake connects billing, a
 * successful connection fetches product details, and OnRetrieveProductsFinished fills price labels
 * and marks still-owned items as purchased. A successful purchase applies the item's rewards to
 * User.ins.s, consumes consumables, saves through GPSManager and fetches details again so the
 * buttons match the new inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using SA.Common.Models;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class IAPManager : MonoBehaviour
{
    /// <summary>
    /// Matched to the store's product list by position when prices are filled and by sku when
    /// purchases are handled, so the inspector order has to follow the store's product order.
    /// </summary>
    [SerializeField] List<Item> items;

    [Serializable] public class Item
    {
        public string sku;
        public Text txt_price; 
        public Button btn_buy; 
        public bool isRemoveAd; 
        public bool isConsumable; 
        /// <summary>
        /// Set when the inventory still lists the sku as purchased; OnClikc_consumeAll consumes
        /// only items with this set.
        /// </summary>
        public bool isNotComsumed; 
        public int itemBoxCnt;
        /// <summary>
        /// Only ever raises User.ins.s.coinMultiByIap: buying a 1.5 item after a 2 item keeps 2.
        /// </summary>
        public float goldMulti = 1f;
    }

    /// <summary>
    /// Subscribing here and removing in OnDisable means billing results that arrive while the
    /// object is disabled are not handled.
    /// </summary>
    void OnEnable()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
    }

    void OnDisable()
    {
        AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;
    }

    void Awake()
    {
        // Connects once per Awake; ActionBillingSetupFinished then leads to OnBillingConnected and
        // the product fetch.
        AndroidInAppPurchaseManager.Client.Connect();
    }

    void OnBillingConnected(BillingResult result)
    {
        if (result.IsSuccess)
        {            
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
    }

    void OnRetrieveProductsFinished(BillingResult result)
    {
        Debug.Log("UnityJ : OnRetrieveProductsFinished - " + result.Message);
        if (result.IsSuccess)
        {
            List<GoogleProductTemplate> products = AndroidInAppPurchaseManager.Client.Inventory.Products;
            for(int i=0; i < products.Count; i++)
            {
                var product = products[i];
                items[i].txt_price.text = product.LocalizedPrice;
            }
            List<GooglePurchaseTemplate> purchases = AndroidInAppPurchaseManager.Client.Inventory.Purchases;
            for (int i = 0; i < purchases.Count; i++)
            {
                Debug.Log("UnityJ : purchase - " + purchases[i].SKU + "/" + purchases[i].OriginalJson);
                var sku = purchases[i].SKU;
                // Items listed in Purchases are still owned, so their buttons are disabled and
                // their price text replaced with a purchased label.
                var it = items.Find(x => x.sku == sku);
                if (it != null)
                {
                    it.btn_buy.interactable = false;
                    it.isNotComsumed = true;
                    // 구매완료 표시.
                    it.txt_price.text = JLang.Get("구매완료", "Purchased");
                }
            }
        }
    }

    void OnProductPurchased(BillingResult result)
    {
        Debug.Log("UnityJ : OnProductPurchased - " + result.Message);
        if (result.IsSuccess)
        {
            var sku = result.Purchase.SKU;
            var it = items.Find(x => x.sku == sku);

            if (it.isRemoveAd)
            {
                AdManager.ins.DisableAllAds();
            }
            if (it.goldMulti > User.ins.s.coinMultiByIap)
            {
                User.ins.s.coinMultiByIap = it.goldMulti;
            }
            if (it.isConsumable)
            {
                AndroidInAppPurchaseManager.Client.Consume(sku);
            }
            // Added on every successful purchase, so repeat buys of a consumable stack their
            // boxes.
            User.ins.s.adBox += it.itemBoxCnt;
            if (LobbyManager.ins) LobbyManager.ins.OnAdboxChanged();
            // Saved at once so the reward is stored even if the app closes before the next pause
            // or quit save.
            GPSManager.ins.Save();
            // Re-fetching reruns OnRetrieveProductsFinished, which relabels anything still owned.
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
        else
        {
            Jui.ins.ShowToast(Jui.Type.Error, JLang.Get("구매실패 - ", "Purchase fail - ") + result.Message);
        }
    }

    /// <summary>
    /// A successful consume fetches the product details again so the labels are rebuilt.
    /// </summary>
    void OnProductConsumed(BillingResult result)
    {
        if(result.IsSuccess)
        {
            Debug.Log("UnityJ : OnProductConsumed - success - " + result.Message);
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
        }
        else
        {
            Debug.Log("UnityJ : OnProductConsumed - fail - " + result.Message);
        }
    }

    public void OnClick_purchase(string sku)
    {
        AndroidInAppPurchaseManager.Client.Purchase(sku);
    }

    /// <summary>
    /// Consumes every item flagged as still owned, consumable or not.
    /// </summary>
    public void OnClikc_consumeAll()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].isNotComsumed)
            {
                AndroidInAppPurchaseManager.Client.Consume(items[i].sku);
            }
        }
    }
}
