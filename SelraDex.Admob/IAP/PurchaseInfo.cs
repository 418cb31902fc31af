/*
 * Holds the outcome of one in-app purchase attempt in settable properties, starting out as not
 * purchased with an unknown state.
 */
using System;

namespace SelraDex.Admob.IAP
{
    public class PurchaseInfo
    {
        public PurchaseInfo()
        {
            // With these defaults, a record nobody fills in never reads as a completed purchase.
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
