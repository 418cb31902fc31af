// Stand-in for Plugin.InAppBilling's CrossInAppBilling: a store that answers unpaid. Connecting
// succeeds, no product is listed and nothing is owned unless a test's own call (InAppBillingStore)
// lists a product or records a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);

        Task DisconnectAsync();

        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);

        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null);

        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);

        Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken);
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new StandInBilling();
    }

    class StandInBilling : IInAppBilling
    {
        /// <summary>
        /// Opens no connection and ignores enablePendingPurchases; the plugin connects to the
        /// platform's billing service and can answer false.
        /// </summary>
        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>
        /// The itemType argument is ignored, so a listed product is returned whatever type is asked
        /// for; the plugin queries the store by type.
        /// </summary>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(InAppBillingStore.Products(productIds));
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(InAppBillingStore.Purchases(itemType));
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null)
        {
            var purchase = InAppBillingStore.Purchases(itemType).FirstOrDefault(p => p.ProductId == productId);
            if (purchase != null)
            {
                return Task.FromResult(purchase);
            }
            if (!InAppBillingStore.Products(new[] { productId }).Any())
            {
                return Task.FromException<InAppBillingPurchase>(
                    new InAppBillingPurchaseException(PurchaseError.ItemUnavailable, $"The store does not list {productId}."));
            }
            return Task.FromException<InAppBillingPurchase>(
                new InAppBillingPurchaseException(PurchaseError.PaymentInvalid, $"No payment was made for {productId}."));
        }

        /// <summary>
        /// Changes no state and only reports whether some recorded purchase has this token; the
        /// plugin acknowledges the purchase with the store.
        /// </summary>
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            return Task.FromResult(InAppBillingStore.AllPurchases().Any(p => p.PurchaseToken == purchaseToken));
        }

        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            return Task.FromResult(InAppBillingStore.Consume(productId, purchaseToken));
        }
    }

    /// <summary>
    /// What the stand-in store lists and what it has recorded as bought. In memory only; only a
    /// test's own call changes it.
    /// </summary>
    internal static class InAppBillingStore
    {
        static readonly object gate = new object();
        static readonly List<InAppBillingProduct> products = new List<InAppBillingProduct>();
        static readonly List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();

        /// <summary>Lists a product with its price, replacing an earlier listing of it.</summary>
        internal static void ListProduct(string productId, string localizedPrice, string currencyCode)
        {
            lock (gate)
            {
                products.RemoveAll(p => p.ProductId == productId);
                products.Add(new InAppBillingProduct
                {
                    ProductId = productId,
                    LocalizedPrice = localizedPrice,
                    CurrencyCode = currencyCode,
                    OriginalPrice = localizedPrice
                });
            }
        }

        /// <summary>Records a purchase of the product in the given state, replacing an earlier one of it.</summary>
        internal static InAppBillingPurchase RecordPurchase(string productId, ItemType type, PurchaseState state, bool autoRenewing = false)
        {
            var purchase = new InAppBillingPurchase
            {
                Id = "GPA." + Guid.NewGuid().ToString("N"),
                ProductId = productId,
                PurchaseToken = Guid.NewGuid().ToString("N"),
                State = state,
                TransactionDateUtc = DateTime.UtcNow,
                AutoRenewing = autoRenewing,
                ConsumptionState = ConsumptionState.NotConsumed,
                ItemType = type
            };
            lock (gate)
            {
                purchases.RemoveAll(p => p.ProductId == productId && p.ItemType == type);
                purchases.Add(purchase);
            }
            return purchase;
        }

        /// <summary>Back to an empty store: nothing listed, nothing bought.</summary>
        internal static void Clear()
        {
            lock (gate)
            {
                products.Clear();
                purchases.Clear();
            }
        }

        internal static List<InAppBillingProduct> Products(IEnumerable<string> productIds)
        {
            lock (gate)
            {
                return products.Where(p => productIds.Contains(p.ProductId)).ToList();
            }
        }

        internal static List<InAppBillingPurchase> Purchases(ItemType type)
        {
            lock (gate)
            {
                return purchases.Where(p => p.ItemType == type).ToList();
            }
        }

        internal static List<InAppBillingPurchase> AllPurchases()
        {
            lock (gate)
            {
                return purchases.ToList();
            }
        }

        /// <summary>A consumed purchase is no longer owned, so the product can be bought again.</summary>
        internal static bool Consume(string productId, string purchaseToken)
        {
            lock (gate)
            {
                return purchases.RemoveAll(p => p.ProductId == productId && p.PurchaseToken == purchaseToken) > 0;
            }
        }
    }
}
