/*
 * Holds the result of an in-app purchase: its date, ID, contribution count, error text, a success
 * flag and a state, which start as false and Unknown.
 */
using System;
namespace SelraDex.Core.Shared.IAP
{
    public class PurchaseInfo
    {
        public PurchaseInfo()
        {
            PurchaseStatus = false;
            PurchaseState = PurchasedStatus.Unknown;
        }
        public DateTimeOffset PurchaseDate { get; set; }
        public string ErrorMessage { get; set; }
        public string PurchaseId { get; set; }
        public long Contributions { get; set; }
        public bool PurchaseStatus { get; set; }
        public PurchasedStatus PurchaseState { get; set; }
    }

}
