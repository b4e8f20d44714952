// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB): answers from a small catalogue; nothing is paid unless a test says so.
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        // The products on the Play Console: id -> price. Ids not listed are not answered, as Google Play does.
        static Dictionary<string, string> catalogue = new Dictionary<string, string>
        {
            { "credits_pack_1", "$0.99" },
            { "credits_pack_2", "$1.99" },
            { "credits_pack_3", "$4.99" },
            { "credits_pack_4", "$9.99" },
            { "unlock_everything", "$9.99" },
            { "prize_doubler", "$2.99" },
        };

        // In memory only: no file, setting or environment variable makes a purchase succeed.
        static Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
        static List<string> paid = new List<string>();

        // Test hook: the next purchase of this sku is paid (once).
        public static void TestMarkPaid(string sku)
        {
            paid.Add(sku);
        }

        // Test hook: the player owns this sku, as from a purchase made earlier.
        public static void TestRecordOwned(string sku)
        {
            owned[sku] = NewPurchase(sku);
        }

        public static void init(string publicKey)
        {
            ServiceRunner.Later(GoogleIABManager.OnBillingSupported);
        }

        public static void queryInventory(string[] skus)
        {
            var purchases = new List<GooglePurchase>();
            var products = new List<GoogleSkuInfo>();
            foreach (var sku in skus)
            {
                if (owned.TryGetValue(sku, out var purchase))
                    purchases.Add(purchase);
                if (catalogue.TryGetValue(sku, out var price))
                    products.Add(new GoogleSkuInfo { productId = sku, price = price });
            }
            ServiceRunner.Later(() => GoogleIABManager.OnQueryInventorySucceeded(purchases, products));
        }

        public static void purchaseProduct(string sku)
        {
            if (!paid.Remove(sku))
            {
                ServiceRunner.Later(() => GoogleIABManager.OnPurchaseFailed("Purchase not paid: " + sku, 1));
                return;
            }
            var purchase = NewPurchase(sku);
            owned[sku] = purchase;
            ServiceRunner.Later(() => GoogleIABManager.OnPurchaseSucceeded(purchase));
        }

        public static void consumeProduct(string sku)
        {
            if (!owned.Remove(sku, out var purchase))
                return;
            ServiceRunner.Later(() => GoogleIABManager.OnConsumePurchaseSucceeded(purchase));
        }

        static GooglePurchase NewPurchase(string sku)
        {
            return new GooglePurchase
            {
                productId = sku
            };
        }
    }
}
