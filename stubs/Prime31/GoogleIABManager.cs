// Stand-in for Prime31's GoogleIABManager (billing events) and its data classes GooglePurchase and GoogleSkuInfo.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

        internal static void OnBillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
        internal static void OnPurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
        internal static void OnPurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
        internal static void OnConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
    }

    /// <summary>
    /// Holds only productId in this stub, whereas the real Prime31 class also carries the order id,
    /// purchase token, signature and other purchase fields.
    /// </summary>
    public class GooglePurchase
    {
        public string productId;
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }
}
