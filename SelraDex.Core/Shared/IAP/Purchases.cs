/*
 * Wraps the cross-platform in-app billing plugin for one-off purchases, consumables,
 * subscriptions, price lookups and ownership checks. Each public store method opens its own
 * billing connection, makes its request and closes the connection in a finally block, so no
 * connection is shared between calls. Purchase flows show the user an alert and turn the store's
 * purchase state into a PurchasedStatus or PurchaseInfo result. Lookups swallow every exception
 * and fall back to an empty string or false. A JSON-serialized list of pending purchases is kept
 * in app preferences under a single key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using SelraDex.Core.Shared.Helper;
using Purchase = Plugin.InAppBilling.InAppBillingPurchase;
using Xamarin.Essentials;
using Newtonsoft.Json;


namespace SelraDex.Core.Shared.IAP
{
    public static class Purchases
    {
        /// <summary>
        /// Persists pending purchases as one JSON string in Xamarin.Essentials Preferences. Each
        /// read deserializes the stored string afresh, so changes to a returned list are stored
        /// only when the list is assigned back through the setter.
        /// </summary>
        public static List<Purchase> PendingTransactions
        {
            get
            {
                // Without this check the getter would deserialize the empty-string default. With
                // it, a missing key goes straight to an empty list.
                if (Preferences.ContainsKey(nameof(PendingTransactions)))
                {
                    // If the stored text deserializes to null, the caller still gets an empty list
                    // rather than null.
                    return JsonSerialize.Deserialize<List<Purchase>>(Preferences.Get(nameof(PendingTransactions), "")) ?? new List<Purchase>();
                }
                else return new List<Purchase>();
            }
            set
            {
                // The literal key is the same text that nameof(PendingTransactions) produces in
                // the getter, so reads and writes use one key.
                Preferences.Set("PendingTransactions", JsonSerialize.Serialize(value));
            }
        }

        public static void AddPendingTransaction(Purchase purchase) { }
        
        public static async void CheckAllPendingTransations() { }


        /// <summary>
        /// Buys a non-consumable in-app product and reports a coarse status. Purchased and Restored
        /// give Purchased, PaymentPending and PendingAcknowledgement give Pending, and Failed gives
        /// Failed. A null result, Purchasing, any other store state, a failed connection or an
        /// exception all leave the status Unknown. Every outcome shows an alert except for states
        /// outside the listed branches.
        /// </summary>
        public static async Task<PurchasedStatus> Purchase(string productId)
        {
            // Unknown is the default for every path that does not set a status explicitly.
            var StateOfPurchase = PurchasedStatus.Unknown;
            try
            {
                // On a failed connection the method returns Unknown from inside the try. The
                // finally block still runs DisconnectAsync before the value leaves the method.
                if (!await CrossInAppBilling.Current.ConnectAsync(true))
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "Could not connect, please check your internet connection and try again", "Ok");
                    
                    return StateOfPurchase;
                }

                // A null purchase is treated as an unsuccessful attempt and leaves the status at
                // Unknown.
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId, ItemType.InAppPurchase);
                if (purchase == null)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed, something went wrong, please try again", "Ok");
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    var id = purchase.Id;
                    var token = purchase.PurchaseToken;
                    var state = purchase.State;
                    StateOfPurchase = PurchasedStatus.Purchased;
                    // The purchase is acknowledged before the success alert, so the user is
                    // thanked only once the acknowledgement call has completed without throwing.
                    await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    await UserDiologs.Alert("Purchase Success", "Your purchase was completed successfully. Thank you for showing your support", "Ok");
                }
                else if (purchase.State == PurchaseState.Purchasing)
                {
                    // The Purchasing state shows the processing alert but does not change
                    // StateOfPurchase, so the caller receives Unknown rather than Pending.
                    await UserDiologs.Alert("Purchase Currently Processing", "Please wait a few minutes then restart your App to see changes", "Ok");
                    AddPendingTransaction(purchase);
                }
                else if (purchase.State == PurchaseState.PaymentPending || purchase.State == PurchaseState.PendingAcknowledgement)
                {
                    AddPendingTransaction(purchase);
                    StateOfPurchase = PurchasedStatus.Pending;
                    await UserDiologs.Alert("Purchase Currently Processing", "Please wait a few minutes then restart your App to see changes", "Ok");
                }
                else if (purchase.State == PurchaseState.Restored)
                {
                    // A restored purchase counts as owned. It is acknowledged the same way as a
                    // fresh purchase.
                    StateOfPurchase = PurchasedStatus.Purchased;
                    await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    await UserDiologs.Alert("Purchase Restored Successfully", "Your purchase restoration was completed. Thank you for your showing support", "Ok");
                }
                else if (purchase.State == PurchaseState.Failed)
                {
                    StateOfPurchase = PurchasedStatus.Failed;
                    await UserDiologs.Alert("Purchase Failed", "Something went wrong, a purchase could not be made, please try again", "Ok");
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                // This handler must come before the general Exception handler, because C# rejects
                // a catch clause that follows one for a base type. The store's PurchaseError value
                // is appended to the alert text.
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + ex.PurchaseError, "Ok");
            }
            catch (Exception ex)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + ex.Message, "Ok");
            }
            finally
            {
                // Runs on every path, including the early return after a failed connection and
                // both catch blocks.
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            return StateOfPurchase;
        }
        
        /// <summary>
        /// Maps the plugin's PurchaseState to the app's PurchasedStatus. States without a branch
        /// fall through to Unknown. For example, PaymentPending, Purchasing and Restored all return
        /// Unknown, while PendingAcknowledgement returns Pending.
        /// </summary>
        private static PurchasedStatus GetPurchaseState(PurchaseState state)
        {
            if (state == PurchaseState.Purchased) return PurchasedStatus.Purchased;
            else if (state == PurchaseState.Failed) return PurchasedStatus.Failed;
            else if (state == PurchaseState.Canceled) return PurchasedStatus.Cancelled;
            else if (state == PurchaseState.PendingAcknowledgement) return PurchasedStatus.Pending;
            else if (state == PurchaseState.Refunded) return PurchasedStatus.Refunded;
            else return PurchasedStatus.Unknown;
        }

        /// <summary>
        /// Buys a consumable product and returns a PurchaseInfo instead of a bare status. Only a
        /// failed connection, a null result and the two catch blocks show an alert. The store-state
        /// branches return silently and report through PurchaseStatus and ErrorMessage.
        /// </summary>
        public static async Task<PurchaseInfo> PurchaseConsumable(string productId)
        {
            // Every branch, both catch blocks and the early return assign p, which is what lets
            // the compiler accept the final return.
            PurchaseInfo p;
            try
            {
                if (!await CrossInAppBilling.Current.ConnectAsync(true))
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "Could not connect, please check your internet connection and try again", "Ok");
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Could not connect to the Store, check your Internet connection" };
                    return p;
                }

                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId, ItemType.InAppPurchase);
                if (purchase == null)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed, something went wrong, please try again", "Ok");
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Purchase could not be completed; something went wrong, please try again" };
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    // The purchase is acknowledged first and then consumed with the same token,
                    // which lets the product be bought again. The Restored branch below
                    // acknowledges but does not consume.
                    await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    await CrossInAppBilling.Current.ConsumePurchaseAsync(productId, purchase.PurchaseToken);
                    var id = purchase.Id;
                    var token = purchase.PurchaseToken;
                    var state = purchase.State;
                    // PurchaseState here is always Purchased, because this branch is entered only
                    // when the store state is Purchased.
                    p = new PurchaseInfo { PurchaseStatus = true, PurchaseDate = purchase.TransactionDateUtc, PurchaseId = purchase.Id, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "" };
                }
                else if (purchase.State == PurchaseState.Purchasing)
                {
                    AddPendingTransaction(purchase);
                    p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "Still purchasing" };
                }
                else if (purchase.State == PurchaseState.PaymentPending || purchase.State == PurchaseState.PendingAcknowledgement)
                {
                    AddPendingTransaction(purchase);
                    // PaymentPending maps to Unknown through GetPurchaseState, while
                    // PendingAcknowledgement maps to Pending. Both share ErrorMessage "Payment
                    // Pending".
                    p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "Payment Pending" };
                }
                else if (purchase.State == PurchaseState.Restored)
                {
                    await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    // PurchaseStatus is true here, but GetPurchaseState turns Restored into
                    // Unknown, and ErrorMessage is left at its default.
                    p = new PurchaseInfo { PurchaseStatus = true, PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == PurchaseState.Failed)
                {
                    p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(purchase.State), ErrorMessage = "Purchase failed" };
                }
                else p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = "Something went wrong" };
            }
            catch (InAppBillingPurchaseException PurchaseEx)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + PurchaseEx.PurchaseError, "Ok");
                // ErrorMessage carries the store's PurchaseError value converted to text, while
                // the alert shows the same value after a line break.
                p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = PurchaseEx.PurchaseError.ToString() };
            }
            catch (Exception Ex)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + Ex.Message, "Ok");
                p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = Ex.Message };
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            return p;
        }

        /// <summary>
        /// Buys a subscription using the same flow as PurchaseConsumable, but the store request
        /// uses ItemType.Subscription. Here the null result, a failed connection and both
        /// exceptions set PurchaseState to Unknown explicitly.
        /// </summary>
        public static async Task<PurchaseInfo> Subscribe(string productId)
        {
            PurchaseInfo p;
            try
            {
                if (!await CrossInAppBilling.Current.ConnectAsync(true))
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", "Could not connect, please check your internet connection and try again", "Ok");
                    p = new PurchaseInfo { PurchaseStatus = false, PurchaseState = GetPurchaseState(PurchaseState.Unknown), ErrorMessage = "Could not connect to the store, please check your internet connection" };
                    return p;

                }
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId, ItemType.Subscription);
                if (purchase == null)
                {
                    await UserDiologs.Alert("Subscription Unsuccessful", "A subscription could not be completed, something went wrong, please try again", "Ok");
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Something went wrong, please try again", PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    var id = purchase.Id;
                    var token = purchase.PurchaseToken;
                    var state = purchase.State;
                    // Subscriptions are acknowledged but never consumed.
                    await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    p = new PurchaseInfo { PurchaseStatus = true, PurchaseState = GetPurchaseState(purchase.State), PurchaseDate = purchase.TransactionDateUtc, PurchaseId = purchase.Id, ErrorMessage = "" };
                }
                else if (purchase.State == PurchaseState.Purchasing)
                {
                    AddPendingTransaction(purchase);
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Still purchasing", PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == PurchaseState.PaymentPending || purchase.State == PurchaseState.PendingAcknowledgement)
                {
                    AddPendingTransaction(purchase);
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Payment Pending", PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == PurchaseState.Restored)
                {
                    await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    p = new PurchaseInfo { PurchaseStatus = true, PurchaseState = GetPurchaseState(purchase.State) };
                }
                else if (purchase.State == PurchaseState.Failed)
                {
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "Purchasing Failed", PurchaseState = GetPurchaseState(purchase.State) };
                }
                else
                    p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = "something went wrong", PurchaseState = GetPurchaseState(PurchaseState.Unknown) };

            }
            catch (InAppBillingPurchaseException Ex)
            {
                await UserDiologs.Alert("subscription Unsuccessful", "A purchase could not be completed.\n" + Ex.PurchaseError, "Ok");
                p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = Ex.PurchaseError.ToString(), PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
            }
            catch (Exception Ex)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", "A purchase could not be completed.\n" + Ex.Message, "Ok");
                p = new PurchaseInfo { PurchaseStatus = false, ErrorMessage = Ex.Message, PurchaseState = GetPurchaseState(PurchaseState.Unknown) };
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
            return p;
        }

        /// <summary>
        /// Looks up the display price of one in-app product as "LocalizedPrice CurrencyCode". The
        /// result is an empty string when the store is unreachable, returns no item or throws.
        /// </summary>
        public static async Task<string> GetPurchaseItemPrice(string productId)
        {
            var billing = CrossInAppBilling.Current;
            var CurrentPrice = "";

            var productIdArray = new[] { productId };

            try
            {
                var connected = await billing.ConnectAsync(true);
                // Returning inside the try still runs the finally block, so the connection is
                // closed before the empty string is returned.
                if (!connected) return "";
                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIdArray);
                // Each item overwrites CurrentPrice, so if the store returns more than one item
                // the last one wins.
                foreach (var item in items)
                {
                    CurrentPrice = item.LocalizedPrice + " " + item.CurrencyCode;
                }
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return CurrentPrice;
        }

        /// <summary>
        /// Same lookup as GetPurchaseItemPrice, but against subscription products. It has the same
        /// empty-string fallbacks.
        /// </summary>
        public static async Task<string> GetSubscriptionItemPrice(string productId)
        {
            var billing = CrossInAppBilling.Current;
            var CurrentPrice = "";

            var productIdArray = new[] { productId };

            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected) return "";
                var items = await billing.GetProductInfoAsync(ItemType.Subscription, productIdArray);
                
                foreach (var item in items)
                {
                    CurrentPrice = item.LocalizedPrice + " " + item.CurrencyCode;
                }
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return CurrentPrice;
        }

        /// <summary>
        /// Reports whether the given subscription is currently set to auto-renew. The answer comes
        /// from the first matching purchase the store returns. No matching purchase, a null list, a
        /// failed connection or any exception all give false.
        /// </summary>
        public static async Task<bool> IsSubscribed(string productId)
        {
            var billing = CrossInAppBilling.Current;
            bool result = false;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected) return false;

                var purchases = await billing.GetPurchasesAsync(ItemType.Subscription);
                if(purchases != null) 
                {
                    if (purchases.Any(p => p.ProductId == productId))
                    {
                        foreach (var purchase in purchases)
                        {
                            if (purchase.ProductId == productId)
                            {
                                var state = purchase.State;
                                var info = new PurchaseInfo()
                                {
                                    PurchaseStatus = true,
                                    PurchaseDate = purchase.TransactionDateUtc,
                                    PurchaseId = purchase.Id,
                                    PurchaseState = GetPurchaseState(purchase.State),
                                    ErrorMessage = ""
                                };
                                // The result is AutoRenewing, not mere ownership. A subscription
                                // that is owned but cancelled reports false. The break stops at
                                // the first match.
                                result = purchase.AutoRenewing;
                                break;
                            }

                        }
                    }
                    else 
                    {
                        result = false;
                    }
                }
                
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return result;
        }

        /// <summary>
        /// Reports whether the store lists any in-app purchase with this product id. Unreachable
        /// stores, a null list and exceptions all give false.
        /// </summary>
        public static async Task<bool> WasItemPurchased(string productId)
        {
            var billing = CrossInAppBilling.Current;
            var StateOfPurchase = false;
            try
            {
                var connected = await billing.ConnectAsync(true);
                if (!connected) return false;
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);
                if (purchases != null)
                {
                    if (purchases.Any(p => p.ProductId == productId))
                    {
                        foreach (var purchase in purchases)
                        {
                            if(purchase.ProductId == productId)
                            {
                                // Any matching record counts as purchased whatever its State, so a
                                // pending or refunded entry also gives true.
                                StateOfPurchase = true;
                                break;
                            }
                        }
                    }
                }

            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return StateOfPurchase;
        }

    }

}
