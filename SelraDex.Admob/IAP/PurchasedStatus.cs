namespace SelraDex.Admob.IAP
{
    /// <summary>
    /// Purchase status for in in app purchase
    /// </summary>
    public enum PurchasedStatus 
    { 
        /// <summary>
        /// if purchased
        /// </summary>
        Purchased , 
        /// <summary>
        /// if Purchase cancelled
        /// </summary>
        Cancelled , 
        /// <summary>
        /// if purchase fail done using these playstore status types
        /// </summary>
        Failed , 
        /// <summary>
        /// if purchased under free trail type
        /// </summary>
        FreeTrial , 
        /// <summary>
        /// in case of refunded
        /// </summary>
        Refunded , 
        /// <summary>
        /// if purchase payment is processing
        /// </summary>
        Pending ,
        /// <summary>
        /// if not purchased
        /// </summary>
        NotPurchased ,
        /// <summary>
        /// in any unknown state
        /// </summary>
        Unknown
    };
}
