// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB): answers from a small catalogue; nothing is paid unless a test says so.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        // The store's products: id -> (price, title). Ids not listed get a price from fallbackPrices chosen by the id.
        static Dictionary<string, (string price, string title)> catalogue = new Dictionary<string, (string, string)>
        {
            { "credits_pack_1", ("$0.99", "Pile of credits") },
            { "credits_pack_2", ("$1.99", "Bag of credits") },
            { "credits_pack_3", ("$4.99", "Case of credits") },
            { "credits_pack_4", ("$9.99", "Vault of credits") },
            { "unlock_everything", ("$9.99", "Unlock everything") },
            { "remove_ads", ("$1.99", "Remove ads") },
            { "prize_doubler", ("$2.99", "Prize doubler") },
        };
        static string[] fallbackPrices = { "$0.99", "$1.99", "$2.99", "$4.99", "$9.99" };

        // In memory only: no file, setting or environment variable makes a purchase succeed.
        static Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
        static List<string> paid = new List<string>();
        static int orders;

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
                if (string.IsNullOrEmpty(sku))
                    continue;
                if (owned.TryGetValue(sku, out var purchase))
                    purchases.Add(purchase);
                products.Add(SkuInfo(sku));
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

        static GoogleSkuInfo SkuInfo(string sku)
        {
            if (!catalogue.TryGetValue(sku, out var entry))
            {
                int sum = 0;
                foreach (char c in sku)
                    sum += c;
                entry = (fallbackPrices[sum % fallbackPrices.Length], sku);
            }
            return new GoogleSkuInfo { productId = sku, price = entry.price, title = entry.title, description = entry.title };
        }

        static GooglePurchase NewPurchase(string sku)
        {
            orders++;
            return new GooglePurchase
            {
                productId = sku,
                orderId = "GPA.0000-" + orders.ToString("D4"),
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };
        }
    }
}
