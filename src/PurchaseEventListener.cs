/*
 * Bridges Prime31's GoogleIABManager billing callbacks into the game. Once billing is supported,
 * it requests the products. When the inventory arrives, it copies store prices into database
 * entries and processes purchases already owned. Purchase and consume successes go to
 * PurchaseManager, while failures mark the processing popup as cancelled. Handlers attach in
 * OnEnable and detach in OnDisable, and the object persists across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseEventListener : MonoBehaviour
{
    void OnEnable()
    {
        // Persisting across scenes keeps a subscriber alive for callbacks that arrive after a
        // scene change.
        DontDestroyOnLoad(this.gameObject);
        this.SubscribeEvents();
    }


    void OnDisable()
    {
        // Detaching here pairs with the attach in OnEnable, so re-enabling the object never adds
        // the handlers twice.
        this.UnsubscribeEvents();
    }

	static void purchaseCancelledEvent( string error )
	{
        Debug.Log("purchaseCancelledEvent: " + error);

        // Calls SetAsCancelled with no argument, whereas purchaseFailedEvent passes 2f.
        UIManager.Instance.IAPMenu.processingPopup.SetAsCancelled();
	}

    void SubscribeEvents()
    {
        Prime31.GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        Prime31.GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        Prime31.GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        Prime31.GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        Prime31.GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
    }


    void UnsubscribeEvents()
    {
        Prime31.GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        Prime31.GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        Prime31.GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        Prime31.GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        Prime31.GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
    }


    void billingSupportedEvent()
    {
        Debug.Log("Android InApp Billing is supported. Querying inventory... ");

        // The product query starts only after billing is confirmed, and its answer arrives in
        // queryInventorySucceededEvent.
        PurchaseManager.RequestAllProducts();
    }

    void queryInventorySucceededEvent(List<Prime31.GooglePurchase> googlePurchases, List<Prime31.GoogleSkuInfo> products)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", googlePurchases.Count, products.Count));

        // Each database entry is matched to a store SKU by productId. Entries with no match keep
        // their productLoaded and formattedPrice values.
        foreach (var purchase in Database.Instance.purchases)
        {
            var product = products.Find(x => purchase.productId == x.productId);

            if (product != null)
            {
                purchase.productLoaded = true;
                purchase.formattedPrice = product.price;
            }
        }


        // Every purchase the store reports as owned goes through ProcessPurchase on each inventory
        // query, as new purchases do in purchaseSucceededEvent.
        foreach (var p in googlePurchases)
        {
            PurchaseManager.ProcessPurchase(p);
        }

        // The menu is notified only after prices are filled in and owned purchases are processed.
        UIManager.Instance.IAPMenu.OnProductListReceived();
    }

    void purchaseSucceededEvent(Prime31.GooglePurchase googlePurchase)
    {
        Debug.Log("purchaseSucceededEvent: " + googlePurchase.productId);

        PurchaseManager.ProcessPurchase(googlePurchase);
    }


    void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error + ", response: " + response);

        UIManager.Instance.IAPMenu.processingPopup.SetAsCancelled(2f);
    }


    void consumePurchaseSucceededEvent(Prime31.GooglePurchase googlePurchase)
    {
        // A consumed purchase is credited here through AssignPurchasedAmount, looked up by the
        // store's productId.
        var p = PurchaseManager.GetPurchaseFromId( googlePurchase.productId );

        Debug.Log("consumePurchaseSucceededEvent: " + p.name);

        PurchaseManager.AssignPurchasedAmount(p);
    }
}
