/*
 * Wraps the Plugin.InAppBilling store client behind static async methods for one-off purchases,
 * consumables and subscriptions, plus price and ownership lookups. Every store method follows the
 * same shape. It takes the shared CrossInAppBilling.Current instance, connects, makes one store
 * call, branches on what comes back, then calls DisconnectAsync in a finally block, which runs on
 * early returns and caught exceptions too. Purchase reports a bare PurchasedStatus, while
 * PurchaseConsumable and Subscribe build a PurchaseInfo whose PurchaseState comes from
 * GetPurchaseState. Exceptions are caught inside each method and turned into debug output, alerts
 * in the buying methods, and a false, empty or failure result. PendingTransactions keeps a JSON
 * list of purchases in device preferences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MzansiStats.Helper;
using MzansiStats.Models;
using SelraDex.Core.Shared.Helper;
using SelraDex.Core.Shared.IAP;
using Plugin.InAppBilling;
using Xamarin.Essentials;

namespace MzansiStats.Core.IAP
{
    /// <summary>
    /// Holds no instance state; the only persisted state is the PendingTransactions preference.
    /// Each store method opens and closes its own connection, but every call uses the one
    /// CrossInAppBilling.Current instance, so overlapping calls share that connection.
    /// </summary>
    public static class Purchases
    {
        /// <summary>
        /// Backed by a JSON string stored under the "PendingTransactions" preference key. Each get
        /// deserializes a fresh list, so adding to the returned list stores nothing; read it,
        /// change it, then assign it back to persist the change.
        /// </summary>
        public static List<InAppBillingPurchase> PendingTransactions
        {
            get
            {
                if (Preferences.ContainsKey("PendingTransactions"))
                {
                    // The empty-string fallback of Preferences.Get is not reached here because the
                    // key was just found to exist.
                    var pendingList = JsonSerialize.Deserialize<List<InAppBillingPurchase>>(Preferences.Get("PendingTransactions", ""));

                    // A stored value that deserializes to null, such as the JSON text null,
                    // becomes an empty list, so callers get a list instead of null.
                    if (pendingList == null)
                        return new List<InAppBillingPurchase>();
                    
                    return pendingList;
                }
                else
                    return new List<InAppBillingPurchase>();
            }
            set
            {
                // Replaces the whole stored list in one write; nothing is merged with what was
                // stored before.
                Preferences.Set("PendingTransactions", JsonSerialize.Serialize<List<InAppBillingPurchase>>(value));
            }
        }

        public static void AddPendingTransaction(InAppBillingPurchase purchase)
        {

        }

        public async static void CheckAllPendingTransations()
        {

        }

        /// <summary>
        /// Buys a non-consumable in-app product and returns a PurchasedStatus, showing an alert for
        /// most outcomes. The result stays Unknown when the store cannot be reached, when the
        /// purchase comes back null, when an exception is caught before the status is set, or when
        /// the state is one with no branch below, such as Canceled. PaymentPending and
        /// PendingCompletion give Pending, Purchased and Restored give Purchased, and Failed gives
        /// Failed.
        /// </summary>
        public static async Task<PurchasedStatus> Purchase(string productId)
        {
            PurchasedStatus StateOfPurchase = PurchasedStatus.Unknown;
            // Assigned before the try so the finally block can disconnect it on every path.
            var billing = CrossInAppBilling.Current;
            try
            {
                // On a failed connection the method returns Unknown early; because the return sits
                // inside the try, the finally block still disconnects.
                var connected = await billing.ConnectAsync();

                if (!connected)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "Could not connect, please check your internet connection and try again", "Ok");

                    Helper.Debug.Print("could not connect");

                    return StateOfPurchase;
                }

                //try purchase
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, null);


                //if purchase is null, something went wrong
                if (purchase == null)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed, something went wrong, please try again", "Ok");

                    Helper.Debug.Print("Purchase is null");
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
                {
                    string idp = purchase.Id;
                    string token = purchase.PurchaseToken;
                    PurchaseState purchaseState = purchase.State;

                    Debug.Print("Token = " + purchase.PurchaseToken);
                    Debug.Print("ID = " + purchase.Id);
                    Debug.Print("State = " + purchase.State.ToString());

                    // The status is set before acknowledging, and neither catch block resets it.
                    // If AcknowledgePurchaseAsync throws, the caller receives Purchased after the
                    // error alert is shown.
                    StateOfPurchase = PurchasedStatus.Purchased;

                    // Acknowledging with the purchase token confirms the purchase to the store;
                    // the Restored branch below does the same.
                    await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                    await UserDiologs.Alert("Purchase Success", "Your purchase was completed successfully. Thank you for showing your support", "Ok");
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchasing)
                {
                    // This branch does not change StateOfPurchase, so the caller receives Unknown
                    // while the alert says the purchase is processing.
                    await UserDiologs.Alert("Purchase Currently Processing", "Please wait a few minutes then restart your App to see changes", "Ok");

                    AddPendingTransaction(purchase);
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.PaymentPending || purchase.State == Plugin.InAppBilling.PurchaseState.PendingCompletion)
                {
                    AddPendingTransaction(purchase);

                    // Unlike the Purchasing branch, the caller is told Pending here, and
                    // AddPendingTransaction runs before the alert instead of after it.
                    StateOfPurchase = PurchasedStatus.Pending;

                    await UserDiologs.Alert("Purchase Currently Processing", "Please wait a few minutes then restart your App to see changes", "Ok");
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Restored)
                {
                    // A restored purchase is reported to the caller exactly like a new one.
                    StateOfPurchase = PurchasedStatus.Purchased;

                    await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                    await UserDiologs.Alert("Purchase Restored Successfully", "Your purchase restoration was completed. Thank you for your showing support", "Ok");
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Failed)
                {
                    StateOfPurchase = PurchasedStatus.Failed;

                    await UserDiologs.Alert("Purchase Failed", "Something went wrong, a purchase could not be made, please try again", "Ok");
                }
            }

            catch (InAppBillingPurchaseException purchaseEx)
            {
                //Billing Exception handle this based on the type
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + purchaseEx.PurchaseError, "Ok");

                // Billing-specific errors are shown with the plugin's PurchaseError value, and the
                // status is left as it was when the exception was thrown, usually Unknown.
                Debug.Print(purchaseEx.PurchaseError);
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);

                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + ex.Message, "Ok");
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }

            return StateOfPurchase;
        }

        /// <summary>
        /// Maps the plugin's PurchaseState to the app's PurchasedStatus for five states; every
        /// other value falls through to Unknown. For example, PendingCompletion gives Pending, but
        /// PaymentPending, Purchasing and Restored all give Unknown. So the PurchaseInfo built in
        /// those branches carries Unknown.
        /// </summary>
        private static PurchasedStatus GetPurchaseState(PurchaseState state)
        {
            if(state == PurchaseState.Purchased)
            {
                return PurchasedStatus.Purchased;
            }
            else if (state == PurchaseState.Failed)
            {
                return PurchasedStatus.Failed;
            }
            else if (state == PurchaseState.Canceled)
            {
                return PurchasedStatus.Cancelled;
            }
            else if (state == PurchaseState.PendingCompletion)
            {
                return PurchasedStatus.Pending;
            }
            else if (state == PurchaseState.Refunded)
            {
                return PurchasedStatus.Refunded;
            }
            else
            {
                return PurchasedStatus.Unknown;
            }
        }

        /// <summary>
        /// Buys a consumable product. On Purchased it acknowledges and then consumes the token, so
        /// the same product can be bought again, and returns a PurchaseInfo with PurchaseStatus
        /// true, the transaction date and the purchase ID. Failure paths return PurchaseStatus
        /// false with an ErrorMessage. Unlike Purchase, it shows no alert for success, pending or
        /// failed states; alerts appear only for a failed connection, a null purchase and caught
        /// exceptions.
        /// </summary>
        public static async Task<PurchaseInfo> PurchaseConsumable(string productId)
        {
            PurchaseInfo StateOfPurchase = new PurchaseInfo();
            // Captured outside the try so the finally block can disconnect it even when
            // ConnectAsync throws.
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();

                if (!connected)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "Could not connect, please check your internet connection and try again", "Ok");

                    Helper.Debug.Print("could not connect");

                    // PurchaseState is left at its default here, as it is in the null-purchase
                    // branch below.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Could not connect to the Store, check your Internet connection" };

                    return StateOfPurchase;
                }

                //try purchase
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, null);


                //if purchase is null, something went wrong
                if (purchase == null)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed, something went wrong, please try again", "Ok");

                    Helper.Debug.Print("Purchase is null");

                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Purchase could not be completed; something went wrong, please try again" };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
                {
                    // Acknowledge runs before consume. If either call throws, the general catch
                    // replaces the result with a failure even though the store reported the
                    // purchase as Purchased.
                    await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                    await billing.ConsumePurchaseAsync(productId, purchase.PurchaseToken);

                    string idp = purchase.Id;
                    string token = purchase.PurchaseToken;
                    PurchaseState purchaseState = purchase.State;

                    Debug.Print("Token = " + purchase.PurchaseToken);
                    Debug.Print("ID = " + purchase.Id);
                    Debug.Print("State = " + purchase.State.ToString());

                    PurchaseState TransactionState = purchase.State;

                    // GetPurchaseState(Purchased) gives PurchasedStatus.Purchased, and the date is
                    // the store's UTC transaction time.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = true, PurchaseDate = purchase.TransactionDateUtc, PurchaseId = purchase.Id, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "" };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchasing)
                {
                    AddPendingTransaction(purchase);

                    // GetPurchaseState maps Purchasing to Unknown, so this result carries Unknown
                    // with the message Still purchasing.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "Still purchasing" };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.PaymentPending || purchase.State == Plugin.InAppBilling.PurchaseState.PendingCompletion)
                {
                    AddPendingTransaction(purchase);

                    // For PendingCompletion the mapped state is Pending, while PaymentPending maps
                    // to Unknown; both get the Payment Pending message.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "Payment Pending" };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Restored)
                {
                    await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                    // Restored purchases are acknowledged but not consumed. The result has
                    // PurchaseStatus true, a mapped state of Unknown, and no date, ID or message
                    // set.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = true, PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Failed)
                {
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "Purchase failed" };
                }
                else
                {
                    // Catches every remaining state, such as Canceled or Refunded, and reports it
                    // as Unknown with a generic message.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = "Something went wrong"  };
                }
            }

            catch (InAppBillingPurchaseException purchaseEx)
            {
                //Billing Exception handle this based on the type
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + purchaseEx.PurchaseError, "Ok");

                Debug.Print(purchaseEx.PurchaseError);

                // PurchaseError is the plugin's error enum, so ToString() puts the error's name
                // into ErrorMessage.
                StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = purchaseEx.PurchaseError.ToString() };
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);

                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + ex.Message, "Ok");

                //Something else has gone wrong, log it

                StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = ex.Message };
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }

            return StateOfPurchase;
        }

        /// <summary>
        /// Starts a subscription purchase with ItemType.Subscription and returns a PurchaseInfo
        /// built as in PurchaseConsumable, except that the purchase is acknowledged but never
        /// consumed. Every failure result here also sets PurchaseState explicitly. Alerts are shown
        /// only for a failed connection, a null purchase and caught exceptions.
        /// </summary>
        public static async Task<PurchaseInfo> Subscribe(string productId)
        {
            PurchaseInfo StateOfPurchase = new PurchaseInfo();
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();

                if (!connected)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "Could not connect, please check your internet connection and try again", "Ok");

                    Helper.Debug.Print("could not connect");

                    StateOfPurchase = new PurchaseInfo
                    {
                        PurchaseStatus = false,
                        PurchaseState = GetPurchaseState(PurchaseState.Unknown),
                        ErrorMessage = "Could not connect to the store, please check your internet connection"
                    };

                    // Returning inside the try still runs the finally block, so the connection
                    // attempt is closed.
                    return StateOfPurchase;
                }

                //try purchase
                var purchase = await billing.PurchaseAsync(productId, ItemType.Subscription, null);


                //if purchase is null, something went wrong
                if (purchase == null)
                {
                    await UserDiologs.Alert("Subscription Unsuccessful", "A subscription could not be completed, something went wrong, please try again", "Ok");

                    Helper.Debug.Print("Purchase is null");

                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Something went wrong, please try again", PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
                {
                    string idp = purchase.Id;
                    string token = purchase.PurchaseToken;
                    PurchaseState purchaseState = purchase.State;

                    Debug.Print("Token = " + purchase.PurchaseToken);
                    Debug.Print("ID = " + purchase.Id);
                    Debug.Print("State = " + purchase.State.ToString());

                    PurchaseState TransactionState = purchase.State;


                    // Acknowledgement comes after the debug output; if it throws, the catch
                    // returns a failure result even though the store reported Purchased.
                    await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                    // Only this branch fills in the transaction date and purchase ID.
                    StateOfPurchase = new PurchaseInfo
                    {
                        PurchaseStatus = true,
                        PurchaseState = GetPurchaseState(purchase.State),
                        PurchaseDate = purchase.TransactionDateUtc,
                        PurchaseId = purchase.Id,
                        ErrorMessage = ""
                    };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Purchasing)
                {
                    AddPendingTransaction(purchase);

                    // Purchasing maps to Unknown through GetPurchaseState, as in
                    // PurchaseConsumable.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Still purchasing", PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.PaymentPending || purchase.State == Plugin.InAppBilling.PurchaseState.PendingCompletion)
                {
                    AddPendingTransaction(purchase);

                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Payment Pending", PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Restored)
                {
                    await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                    // Restored is acknowledged and reported with PurchaseStatus true, but its
                    // mapped state is Unknown and no date or ID is copied.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = true, PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == Plugin.InAppBilling.PurchaseState.Failed)
                {
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Purchasing Failed", PurchaseState = GetPurchaseState(purchase.State) };
                }
                else
                {
                    // Any state not handled above, such as Canceled, ends here with PurchaseStatus
                    // false.
                    StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "something went wrong", PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
                }
            }

            catch (InAppBillingPurchaseException purchaseEx)
            {
                //Billing Exception handle this based on the type
                await UserDiologs.Alert("subscription Unsuccessful", "A purchase could not be completed.\n" + purchaseEx.PurchaseError, "Ok");

                Debug.Print(purchaseEx.PurchaseError);

                // The billing error's enum name becomes the message the caller sees.
                StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = purchaseEx.PurchaseError.ToString(), PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message);

                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + ex.Message, "Ok");

                //Something else has gone wrong, log it

                StateOfPurchase = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = ex.Message, PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
            }
            finally
            {
                //disconnect from billing service
                await billing.DisconnectAsync();
            }

            return StateOfPurchase;
        }

        /// <summary>
        /// Looks up the display price of one in-app product and returns LocalizedPrice, a space,
        /// then CurrencyCode; for example, 9.99 and USD give "9.99 USD". It returns an empty string
        /// when the store cannot be reached, when no product info comes back, or when an exception
        /// is caught. Errors are only printed, with no alert.
        /// </summary>
        public static async Task<string> GetPurchaseItemPrice(string productId)
        {
            var billing = CrossInAppBilling.Current;
            // Stays empty unless at least one product entry is returned.
            string CurrentPrice = "";

            try
            {
                // GetProductInfoAsync takes an array of IDs, so the single product is wrapped in a
                // one-element array.
                string[] productIds = new string[] { productId };
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    Debug.Print("Could not connect to the store");
                    return "";
                }

                //check purchases
                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);

                // If the store returns more than one entry, each overwrites the previous one, so
                // the last entry's price is returned.
                foreach (var productInfo in items)
                {
                    CurrentPrice = productInfo.LocalizedPrice + " " + productInfo.CurrencyCode;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Debug.Print("Something went wrong. ");
                Debug.Print(purchaseEx.Message);

                //Billing Exception handle this based on the type
            }

            catch (Exception ex)
            {
                Debug.Print("Something went wrong. ");
                Debug.Print(ex.Message);

                //Something else has gone wrong, log it
            }
            finally
            {
                // Runs after the early return as well, closing the connection on every path.
                await billing.DisconnectAsync();
            }

            return CurrentPrice;
        }

        /// <summary>
        /// Same lookup as GetPurchaseItemPrice but for ItemType.Subscription; it also prints
        /// OriginalPrice for each entry, while only the formatted localized price of the last entry
        /// is returned.
        /// </summary>
        public static async Task<string> GetSubscriptionItemPrice(string productId)
        {
            var billing = CrossInAppBilling.Current;
            string CurrentPrice = "";

            try
            {
                string[] productIds = new string[] { productId };
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    Debug.Print("Could not connect to the store");
                    return "";
                }

                //check purchases
                var items = await billing.GetProductInfoAsync(ItemType.Subscription, productIds);

                // As in the in-app price lookup, the last entry returned wins and an empty result
                // leaves the empty string.
                foreach (var productInfo in items)
                {
                    Debug.Print("The original price = " + productInfo.OriginalPrice);

                    CurrentPrice = productInfo.LocalizedPrice + " " + productInfo.CurrencyCode;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Debug.Print("Something went wrong. ");
                Debug.Print(purchaseEx.Message);

                //Billing Exception handle this based on the type
            }

            catch (Exception ex)
            {
                Debug.Print("Something went wrong. ");
                Debug.Print(ex.Message);
                //Something else has gone wrong, log it
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return CurrentPrice;
        }

        /// <summary>
        /// Reports whether the user holds an auto-renewing subscription to productId. It lists the
        /// subscription purchases the store returns, takes the first one with a matching ProductId
        /// and returns its AutoRenewing flag. A matching subscription whose renewal is off
        /// therefore gives false, as do a failed connection and any caught exception.
        /// </summary>
        public static async Task<bool> IsSubscribed(string productId)
        {
            var billing = CrossInAppBilling.Current;
            var isPurchased = false;

            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    return false;
                }
                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.Subscription);

                //check for null just in case
                if (purchases?.Any(p => p.ProductId == productId) == true)
                {
                    //wee found a purchase!
                    foreach (var purch in purchases)
                    {
                        // The loop stops at the first match, so later entries for the same product
                        // are ignored.
                        if (purch.ProductId == productId)
                        {
                            PurchaseState purchaseState = purch.State;

                            Debug.Print("Token = " + purch.PurchaseToken);
                            Debug.Print("ID = " + purch.Id);
                            Debug.Print("State = " + purch.State.ToString());
                            Debug.Print("ConsumptionState = " + purch.ConsumptionState.ToString());


                            PurchaseInfo purchaseInfo = new PurchaseInfo();
                            purchaseInfo.PurchaseStatus = true;
                            purchaseInfo.PurchaseDate = purch.TransactionDateUtc;
                            purchaseInfo.PurchaseId = purch.Id;
                            purchaseInfo.PurchaseState = GetPurchaseState(purch.State);
                            purchaseInfo.ErrorMessage = "";

                            // AutoRenewing decides the result, not the purchase state.
                            isPurchased = purch.AutoRenewing;



                            break;
                        }
                    }
                }
                else
                {
                    // Reached both when no purchase matches and when the store returned null,
                    // because the null-conditional Any yields null and null == true is false.
                    isPurchased = false;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Debug.Print("Error: " + purchaseEx.Message);
                //Billing Exception handle this based on the type
            }

            catch (Exception ex)
            {
                Debug.Print("Error: " + ex.Message);
                //Something else has gone wrong, log it
            }
            finally
            {

                // Disconnects after the early false return as well as after normal completion or a
                // caught exception.
                await billing.DisconnectAsync();
            }

            return isPurchased;
        }

        /// <summary>
        /// Checks whether productId appears among the in-app purchases the store reports for the
        /// user. It returns true on the first match whatever its State or ConsumptionState. A null
        /// list, no match, a failed connection or a caught exception all give false.
        /// </summary>
        public static async Task<bool> WasItemPurchased(string productId)
        {
            var billing = CrossInAppBilling.Current;
            bool StateOfPurchase = false;

            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    return false;
                }
                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                //check for null just in case
                if (purchases?.Any(p => p.ProductId == productId) == true)
                {
                    //wee found a purchase!
                    foreach (var purch in purchases)
                    {
                        if (purch.ProductId == productId)
                        {
                            // A match alone is enough; the printed State and ConsumptionState do
                            // not affect the result.
                            StateOfPurchase = true;

                            Debug.Print("Token = " + purch.PurchaseToken);
                            Debug.Print("ID = " + purch.Id);
                            Debug.Print("State = " + purch.State.ToString());
                            Debug.Print("ConsumptionState = " + purch.ConsumptionState.ToString());

                            break;

                        }
                    }
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                Debug.Print("Error: " + purchaseEx.Message);

                //Billing Exception handle this based on the type
            }

            catch (Exception ex)
            {
                Debug.Print("Error: " + ex.Message);

                //Something else has gone wrong, log it
            }
            finally
            {

                // Runs on every exit from the try, including the early false return when the
                // connection fails.
                await billing.DisconnectAsync();
            }

            return StateOfPurchase;
        }
    }
}
