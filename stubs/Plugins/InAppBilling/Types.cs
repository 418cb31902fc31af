// Stand-in for Plugin.InAppBilling's data types: item types, purchase states, products,
// purchases and the purchase exception.
using System;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    /// <summary>Every state the project's three Purchases.cs files use.</summary>
    public enum PurchaseState
    {
        Unknown,
        Purchased,
        Canceled,
        Refunded,
        Purchasing,
        Failed,
        Restored,
        Pending,
        PendingAcknowledgement,
        PendingCompletion,
        PaymentPending
    }

    public enum ConsumptionState
    {
        NotConsumed
    }

    public enum PurchaseError
    {
        /// <summary>The store does not list the product.</summary>
        ItemUnavailable,
        /// <summary>The product is listed but no payment was made for it.</summary>
        PaymentInvalid
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }

        public string LocalizedPrice { get; set; }

        public string CurrencyCode { get; set; }

        /// <summary>The price before any offer; the stand-in store has no offers, so the listed price.</summary>
        public string OriginalPrice { get; set; }
    }

    /// <summary>A purchase; plain properties, since the project keeps pending ones as JSON.</summary>
    public class InAppBillingPurchase
    {
        public string Id { get; set; }

        public string ProductId { get; set; }

        public string PurchaseToken { get; set; }

        public PurchaseState State { get; set; }

        public DateTime TransactionDateUtc { get; set; }

        public bool AutoRenewing { get; set; }

        public ConsumptionState ConsumptionState { get; set; }

        internal ItemType ItemType { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message)
            : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}
