/*
 * Lists the states an in-app purchase can be reported in.
 */
namespace SelraDex.Core.Shared.IAP
{
    public enum PurchasedStatus
    {
        Purchased,
        Cancelled,
        Failed,
        FreeTrial,
        Refunded,
        Pending,
        NotPurchased,
        Unknown
    }
}
