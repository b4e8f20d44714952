/*
 * Routes in-app purchases between the game database, the Prime31 GoogleIAB plugin and the UI. Init
 * must run first: it spawns the event listener object and initialises billing. RequestPurchase
 * grants goods at once in the editor, starts a store purchase when the product is loaded, or
 * otherwise re-queries the catalog and cancels the popup. ProcessPurchase handles a completed
 * store purchase, sending credit packs to be consumed and granting other goods through
 * AssignPurchasedAmount, which also refreshes menus and saves.
 */
using Prime31;
using System.Collections.Generic;
using UnityEngine;


public static class PurchaseManager
{
    public static void Init()
    {
        // Each Init call creates another listener GameObject.
        SpawnEventListener();
        Setup();
    }

    static void SpawnEventListener()
    {
        var gameObject = new GameObject();
        gameObject.name = "Purchase Event Listener";
        gameObject.AddComponent<PurchaseEventListener>();
    }

    public static void RequestAllProducts()
    {
        List<string> productIds = new List<string>();

        foreach (var purchase in Database.Instance.purchases)
        {
            productIds.Add(purchase.productId);
        }

        RequestInventory(productIds);
    }

    public static PurchaseData GetPurchaseFromId(string Id)
    {
        // FindLast returns the last entry with a matching productId, or the default value when
        // none matches.
        return Database.Instance.purchases.FindLast(iap => iap.productId == Id);
    }

    public static void RequestPurchase(PurchaseData purchase)
    {
        // In the editor the store is bypassed and goods are granted immediately.
        if (Application.isEditor)
        {
            AssignPurchasedAmount(purchase);
            return;
        }

        if (purchase.productLoaded)
        {
            UIManager.Instance.IAPMenu.processingPopup.Open();
            PurchaseManager.RequestInAppPurchase(purchase.productId);
        }
        else
        {
            // Products are not loaded yet, so the whole catalog is queried again and the
            // processing popup is marked cancelled.
            RequestAllProducts();
            UIManager.Instance.IAPMenu.processingPopup.SetAsCancelled(2f);
        }
    }

    public static void AssignPurchasedAmount(PurchaseData purchase)
    {
        switch (purchase.goodsType)
        {
            case PurchaseData.GoodsType.credits:
                GameManager.Instance.addCredits(purchase.goodsQuantity);
                UIManager.Instance.header.AddCreditsAnim(purchase.goodsQuantity);
                UIManager.Instance.IAPMenu.BuyCashAudioSequence();
                break;

            case PurchaseData.GoodsType.UnlockEverything:
                UnlockEverything();
                UIManager.Instance.garageMenu.upgradesMenu.Refresh();
                UIManager.Instance.garageMenu.helmetMenu.Refresh();
                UIManager.Instance.tracksMenu.Refresh();
                UIManager.Instance.garageMenu.paintMenu.Refresh();
                break;

            case PurchaseData.GoodsType.prizeDoubler:
                BuyPrizeDoubler();
                break;

            case PurchaseData.GoodsType.removeAds:
                Debug.Log("Remove Ads successfully purchased");
                break;
        }

        // Runs after every goods type, not only removeAds, so any purchase turns ads off.
        Ads.active = false;

        UIManager.Instance.IAPMenu.processingPopup.Close();
        UIManager.Instance.IAPMenu.Refresh();

        // Enables cloud saving first, then forces a save of the newly granted state.
        Welmenia.SaveSystem.EnableCloudSaving();
        Welmenia.SaveSystem.HardSave();
    }

    public static void UnlockEverything()
    {
        GameManager.Instance.EverythingUnlockedPurchased = true;

        foreach (var itemType in GameManager.Instance.inventory)
        {
            foreach (var item in itemType.items)
            {
                item.purchased = true;
            }
        }

        // Unlock everything also grants the prize doubler.
        BuyPrizeDoubler();
    }

    static void BuyPrizeDoubler()
    {
        Debug.Log("Prize Doubler successfully purchased");
        GameManager.Instance.prizeDoublerPurchased = true;
        GameManager.Instance.EnableDoublePrizeMoney();
    }


    static void Setup()
    {
        GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
    }

    public static void ProcessPurchase(Prime31.GooglePurchase googlePurchase)
    {
        PurchaseData data = GetPurchaseFromId(googlePurchase.productId);
        // Credit packs are consumable and go back to the store for consumption instead of being
        // granted here; all other goods are granted directly.
        if (data.goodsType == PurchaseData.GoodsType.credits)
            PurchaseManager.RequestConsumePurchase(googlePurchase.productId);
        else
            PurchaseManager.AssignPurchasedAmount(data);
    }

    static void RequestInventory(List<string> productIdentifiers)
    {
        GoogleIAB.queryInventory(productIdentifiers.ToArray());
    }

    
    static void RequestInAppPurchase(string Id)
    {
        GoogleIAB.purchaseProduct(Id);
    }

    public static void RestoreCompletedPurchases()
    {
    }

    static void RequestConsumePurchase(string Id)
    {
        GoogleIAB.consumeProduct(Id);
    }
}
