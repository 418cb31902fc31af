/*
 * Buys one-time items, consumables and subscriptions through the cross-platform in-app billing
 * plugin, reads store prices, and checks what the user already owns; it also keeps a list of
 * purchases as JSON in app preferences. Every store method follows the same shape: connect, call
 * the store, map the resulting purchase state to an alert, a return value or both, and disconnect
 * in a finally block so the connection is closed on every return path, including early returns and
 * caught exceptions. Purchase reports a PurchasedStatus and shows an alert for most outcomes.
 * PurchaseConsumable and Subscribe return a PurchaseInfo whose state comes from GetPurchaseState,
 * and they alert only on connection failure, a null result and exceptions. The price and ownership
 * queries show no alerts and fall back to an empty string or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using SelraDex.Admob.Helper;

namespace SelraDex.Admob.IAP
{
    public static class Purchases
    {
        /// <summary>
        /// Stored under the "PendingTransactions" preference key as serialized JSON. The getter
        /// rereads and deserializes the stored string on every access, so changes made to a
        /// returned list are kept only if the list is assigned back through the setter.
        /// </summary>
        public static List<InAppBillingPurchase> PendingTransactions
        {
            get
            {
                if (Preferences.ContainsKey("PendingTransactions"))
                {
                     var value = JsonSerialize.Deserialize<List<InAppBillingPurchase>>(Preferences.Get("PendingTransactions", ""));
                     // A null deserialization result becomes an empty list, so callers of the
                     // getter never receive null from this branch.
                     return value ?? new List<InAppBillingPurchase>();
                }

                // When no key has been stored yet, such as on first run, the getter also yields an
                // empty list.
                return new List<InAppBillingPurchase>();
            } set
            {
                // Overwrites the whole stored value; nothing is merged with the list saved before.
                Preferences.Set("PendingTransactions", JsonSerialize.Serialize(value));
            }
        }

        public static void AddPendingTransaction(InAppBillingPurchase purchase)
        {
        }

        public static async void CheckAllPendingTransations()
        {
        }

        /// <summary>
        /// This Function Runs When User purchases an item call this function when the user wants to perform a purchase of a none Consumable Item e.g watchofflineads
        /// </summary>
        /// <returns>The purchase.</returns>
        /// <param name="productId">Product identifier.</param>
        public static async Task<PurchasedStatus> Purchase(string productId)
        {
           var purchaseToken = "";

           // Starts as Unknown and is what every exit returns unless a branch changes it.
           // Purchased, Pending, Restored (reported as Purchased) and Failed set it; connection
           // failure, a null result, the Purchasing state and exceptions before any assignment
           // leave it Unknown.
           var StateOfPurchase = PurchasedStatus.Unknown;

            // The same plugin instance is connected here and disconnected in the finally block.
            var billing = CrossInAppBilling.Current;

            try
            {
                // ConnectAsync must succeed before PurchaseAsync is called. A false result returns
                // early, and the finally block still disconnects.
                var connected = await billing.ConnectAsync(true); 

                if (!connected)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", $"Could not connect, please check your internet connection and try again", "Ok");

                    return StateOfPurchase;

                }

                // Requested as ItemType.InAppPurchase and, unlike in PurchaseConsumable, never
                // consumed afterwards; only acknowledgement follows a successful purchase.
                var purchase = await billing.PurchaseAsync(productId,ItemType.InAppPurchase);

                // A null purchase shows a failure alert, but the returned status stays Unknown
                // rather than Failed.
                if (purchase == null)
                {
                     await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed, something went wrong, please try again", "Ok");
                    return StateOfPurchase;
                }else
                {
                    if(purchase.State == PurchaseState.Purchased)
                    { 
                        var id = purchase.Id;

                        purchaseToken = purchase.PurchaseToken;

                        var state = purchase.State;
                          
                        StateOfPurchase = PurchasedStatus.Purchased;
                             
                        // The status is set before acknowledging. If AcknowledgePurchaseAsync
                        // throws, the catch blocks return the already-set Purchased value and show
                        // a failure alert instead of the success alert.
                        await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                              
                        await UserDiologs.Alert("Purchase Success", "Your purchase was completed successfully. Thank you for showing your support", "Ok");

                        return StateOfPurchase;

                    }else if(purchase.State == PurchaseState.Purchasing)
                    {
                        // Purchasing keeps the Unknown status, so the return value alone does not
                        // separate this case from a connection failure.
                        await UserDiologs.Alert("Purchase Currently Processing", "Please wait a few minutes then restart your App to see changes", "Ok");

                        AddPendingTransaction(purchase);
                        return StateOfPurchase;

                    }else if(purchase.State == PurchaseState.PaymentPending || purchase.State == PurchaseState.Pending)
                    {
                        // PaymentPending and Pending both map to PurchasedStatus.Pending here, and
                        // the status is set before the alert is awaited.
                        AddPendingTransaction(purchase);

                        StateOfPurchase = PurchasedStatus.Pending;

                        await UserDiologs.Alert("Purchase Currently Processing", "Please wait a few minutes then restart your App to see changes", "Ok");

                        return StateOfPurchase;

                    } else if(purchase.State == PurchaseState.Restored)
                    {
                        // A restored purchase is reported to the caller as Purchased and is
                        // acknowledged with its token, just like a fresh one.
                        StateOfPurchase = PurchasedStatus.Purchased;

                        await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                        await UserDiologs.Alert("Purchase Restored Successfully", "Your purchase restoration was completed. Thank you for your showing support", "Ok");

                        return StateOfPurchase;
                    }
                    else if (purchase.State == PurchaseState.Failed)
                    {
                        // This branch does not return. Control leaves the if chain, passes through
                        // finally and reaches the final return with Failed. Any other state, such
                        // as Canceled, matches no branch, shows no alert and returns Unknown the
                        // same way.
                        StateOfPurchase = PurchasedStatus.Failed;

                        await UserDiologs.Alert("Purchase Failed","Something went wrong, a purchase could not be made, please try again","Ok");
                    }
                }
            }
            catch (InAppBillingPurchaseException exception)
            {
                // The plugin-specific handler must come before the general Exception handler to be
                // reachable. Its PurchaseError value is shown to the user as text.
                await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed.\n{exception.PurchaseError.ToString()}", "Ok");

                return StateOfPurchase;
            }
            catch (Exception exception)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed.\n{exception.Message}", "Ok");

                return StateOfPurchase;
            }
            finally
            {
                // Runs on every exit path after any awaited alert has completed, so the store
                // connection is closed before the caller receives the status.
                await billing.DisconnectAsync();
            }
            
            return StateOfPurchase;
        }

        /// <summary>
        /// Maps plugin states to the app's PurchasedStatus. Purchasing, PaymentPending, Restored
        /// and any other unlisted state fall through to Unknown. For example, a Restored purchase
        /// in PurchaseConsumable yields PurchaseStatus true with PurchaseState Unknown.
        /// </summary>
        static PurchasedStatus GetPurchaseState(PurchaseState state){
            
            if(state == PurchaseState.Purchased){return PurchasedStatus.Purchased;}

            if(state == PurchaseState.Failed){return PurchasedStatus.Failed;}

            if(state == PurchaseState.Canceled){return PurchasedStatus.Cancelled;}

            if(state == PurchaseState.Pending){return PurchasedStatus.Pending;}

            if(state == PurchaseState.Refunded){return PurchasedStatus.Refunded;}

            return PurchasedStatus.Unknown;
        }

        /// <summary>
        /// Call this function when the user wants to perform a purchase of a Consumable Item e.g Coins
        /// </summary>
        /// <returns>The purchase consumable.</returns>
        /// <param name="productId">Product identifier.</param>
        public static async Task<PurchaseInfo> PurchaseConsumable(string productId)
        {
          var purchaseToken = "";

             var id = "";

             // Stays Unknown unless the Purchased branch assigns it. The exception handlers and
             // the final else therefore report Unknown unless the throw came after that
             // assignment.
             var state = PurchaseState.Unknown;

            var billing = CrossInAppBilling.Current;

            try
            {
                // A false result returns a PurchaseInfo with no PurchaseState assigned; the
                // finally block still disconnects.
                var connected = await billing.ConnectAsync(true); 

                if (!connected)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", $"Could not connect, please check your internet connection and try again", "Ok");

                    return new PurchaseInfo
                    {
                        PurchaseStatus = false,
                         ErrorMessage = "Could not connect to the Store, check your Internet connection"
                    };
                }

                // Consumables are bought as ordinary InAppPurchase items. What makes them buyable
                // again is the ConsumePurchaseAsync call after a successful purchase.
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);

                if (purchase == null)
                {
                     await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed, something went wrong, please try again", "Ok");
                    return new PurchaseInfo
                    {
                        PurchaseStatus = false,
                        ErrorMessage = "Purchase could not be completed; something went wrong, please try again"
                    };
                }else
                {
                    if(purchase.State == PurchaseState.Purchased)
                    { 
                         id = purchase.Id;

                        purchaseToken = purchase.PurchaseToken;

                            state = purchase.State;
                          
                    

                        // The purchase is acknowledged first, then consumed with both the product
                        // id and the token. Because state is already Purchased, a throw from
                        // either call reaches a catch block that returns PurchaseStatus false with
                        // PurchaseState Purchased.
                        await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                        await CrossInAppBilling.Current.ConsumePurchaseAsync(productId, purchase.PurchaseToken);

                        // PurchaseDate and PurchaseId are filled only on this success path and on
                        // the matching one in Subscribe; other results leave them unassigned.
                        return new PurchaseInfo()
                        {
                            PurchaseStatus = true,
                            PurchaseDate = purchase.TransactionDateUtc,
                            PurchaseId = purchase.Id,
                            PurchaseState = GetPurchaseState(purchase.State),
                            ErrorMessage = ""
                        };

                    }else if(purchase.State == PurchaseState.Purchasing)
                    {
                        // Purchasing maps to Unknown through GetPurchaseState, so the "Still
                        // purchasing" text is what tells the caller which case this was.
                        AddPendingTransaction(purchase);

                        return new PurchaseInfo()
                        {
                            PurchaseStatus = false,
                            PurchaseState = GetPurchaseState( purchase.State),
                            ErrorMessage = "Still purchasing"
                        };

                    }else if(purchase.State == PurchaseState.PaymentPending || purchase.State == PurchaseState.Pending)
                    {
                        // Pending maps to PurchasedStatus.Pending but PaymentPending maps to
                        // Unknown, although both return the same "Payment Pending" message.
                        AddPendingTransaction(purchase);

                        return new PurchaseInfo()
                        {
                            PurchaseStatus = false,
                            PurchaseState = GetPurchaseState( purchase.State),
                            ErrorMessage = "Payment Pending"
                        };

                    } else if(purchase.State == PurchaseState.Restored)
                    {
                        // A restored purchase is acknowledged but not consumed, and ErrorMessage
                        // is left unassigned.
                        await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                        return new PurchaseInfo()
                        {
                            PurchaseStatus = true,
                            PurchaseState = GetPurchaseState( purchase.State),
                        };
                    }
                    else if (purchase.State == PurchaseState.Failed)
                    {
                        return new PurchaseInfo()
                        {
                            PurchaseStatus = false,
                            PurchaseState = GetPurchaseState( purchase.State),
                            ErrorMessage = "Purchase failed"
                        };
                    }else
                    {
                        // Reached for states with no branch, such as Canceled. No alert is shown,
                        // and state still holds Unknown here, so Canceled is reported as Unknown
                        // rather than Cancelled.
                        return new PurchaseInfo()
                        {
                            PurchaseStatus = false,
                            PurchaseState = GetPurchaseState( state),
                            ErrorMessage = "Something went wrong"
                        };
                    }
                }
            }
            catch (InAppBillingPurchaseException exception)
            {
                // The store error text is both shown in the alert and returned in ErrorMessage.
                await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed.\n{exception.PurchaseError.ToString()}", "Ok");

                return new PurchaseInfo()
                {
                    PurchaseStatus = false,
                    PurchaseState = GetPurchaseState( state),
                    ErrorMessage = exception.PurchaseError.ToString()
                };
            }
            catch (Exception exception)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed.\n{exception.Message}", "Ok");

                return new PurchaseInfo()
                {
                    PurchaseStatus = false,
                    PurchaseState = GetPurchaseState( state),
                    ErrorMessage = exception.Message
                };
            }
            finally
            {
                // Disconnects after every return above, including the early ones inside try.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Follows the same flow as PurchaseConsumable, but the product is bought as
        /// ItemType.Subscription and is never consumed; a successful purchase is only acknowledged.
        /// </summary>
        public static async Task<PurchaseInfo> Subscribe(string productId)
        {
            var purchaseToken = "";

             var id = "";

             // Unlike in PurchaseConsumable, the connection-failure and null-result returns also
             // set PurchaseState, which is Unknown at that point.
             var state = PurchaseState.Unknown;

            var billing = CrossInAppBilling.Current;

            try
            {
                var connected = await billing.ConnectAsync(true); 

                if (!connected)
                {
                    await UserDiologs.Alert("Purchase Unsuccessful", $"Could not connect, please check your internet connection and try again", "Ok");

                    return new PurchaseInfo
                    {
                        PurchaseStatus = false,
                        PurchaseState = GetPurchaseState( state),
                        ErrorMessage = "Could not connect to the store, please check your internet connection"
                    };
                }

                var purchase = await billing.PurchaseAsync(productId,ItemType.Subscription);

                if (purchase == null)
                {
                     await UserDiologs.Alert("Subscription Unsuccessful", $"A subscription could not be completed, something went wrong, please try again", "Ok");

                    return new PurchaseInfo()
                    {
                        PurchaseStatus = false,
                        ErrorMessage = "Something went wrong, please try again",
                        PurchaseState = GetPurchaseState( state)
                    };
                }else
                {
                    if(purchase.State == PurchaseState.Purchased)
                    { 
                        id = purchase.Id;

                        purchaseToken = purchase.PurchaseToken;

                            // state is assigned before acknowledging. An exception from
                            // AcknowledgePurchaseAsync therefore reaches the catch blocks with
                            // state Purchased, and they return PurchaseStatus false with
                            // PurchaseState Purchased.
                            state = purchase.State;
                          
                        await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                        return new PurchaseInfo()
                        {
                            PurchaseStatus = true,
                            PurchaseState = GetPurchaseState( state),
                             PurchaseDate = purchase.TransactionDateUtc,
                             PurchaseId = purchase.Id,
                             ErrorMessage = ""
                        };

                    }else if(purchase.State == PurchaseState.Purchasing)
                    {
                        AddPendingTransaction(purchase);

                        return new PurchaseInfo
                        {
                            PurchaseStatus = false,
                            ErrorMessage = "Still purchasing",
                            PurchaseState = GetPurchaseState( purchase.State)
                        };

                    }else if(purchase.State == PurchaseState.PaymentPending || purchase.State == PurchaseState.Pending)
                    {
                        // PaymentPending ends up as Unknown and Pending as Pending, through the
                        // same mapping.
                        AddPendingTransaction(purchase);

                        return new PurchaseInfo
                        {
                            PurchaseStatus = false,
                            ErrorMessage = "Payment Pending",
                            PurchaseState = GetPurchaseState( purchase.State)
                        };

                    } else if(purchase.State == PurchaseState.Restored)
                    {
                        // A restored subscription is acknowledged and reported as a success, with
                        // PurchaseState Unknown because GetPurchaseState has no Restored case.
                        await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);

                        return new PurchaseInfo
                        {
                            PurchaseStatus = true,
                            PurchaseState = GetPurchaseState( purchase.State)
                        };
                    }
                    else if (purchase.State == PurchaseState.Failed)
                    {
                        return new PurchaseInfo()
                        {
                            PurchaseStatus = false,
                            ErrorMessage = "Purchasing Failed",
                            PurchaseState = GetPurchaseState( purchase.State)
                        };
                    }
                    else
                    {
                            // Reached for unlisted states such as Canceled; state is still
                            // Unknown, so the result carries Unknown.
                            return new PurchaseInfo()
                        {
                            PurchaseStatus = false,
                            ErrorMessage = "something went wrong",
                            PurchaseState = GetPurchaseState(state)
                        };
                    }
                }
            }
            catch (InAppBillingPurchaseException exception)
            {
                await UserDiologs.Alert("subscription Unsuccessful", $"A purchase could not be completed.\n{exception.PurchaseError.ToString()}", "Ok");

                return new PurchaseInfo()
                {
                    PurchaseStatus = false,
                    ErrorMessage = exception.PurchaseError.ToString(),
                    PurchaseState = GetPurchaseState(state)
                };
            }
            catch (Exception exception)
            {
                await UserDiologs.Alert("Purchase Unsuccessful", $"A purchase could not be completed.\n{exception.Message}", "Ok");

                return new PurchaseInfo()
                {
                    PurchaseStatus = false,
                    ErrorMessage = exception.Message,
                    PurchaseState = GetPurchaseState(state)
                };
            }
            finally
            {
                // Closes the connection on every exit, after any awaited alert has completed.
                await billing.DisconnectAsync();
            }
        }

        /// <summary>
        /// Gets the purchase item price.
        /// </summary>
        /// <returns>The purchase item price.</returns>
        /// <param name="productId">Product identifier.</param>
        public static async Task<string> GetPurchaseItemPrice(string productId)
        {
            var billing = CrossInAppBilling.Current;

            // Stays empty unless the loop runs, so no connection, no matching product or an error
            // all yield an empty string.
            var CurrentPrice = "";

            try
            {
                var connected = await billing.ConnectAsync(true);

                if(!connected)
                {
                    return "";
                }

                // Only one id is queried. If more than one item came back anyway, the loop keeps
                // the last one's price.
                var productIds = new[] { productId };

                var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase , productIds);

                foreach (var item in items)
                {
                    // Builds the localized price, a space and the currency code. For example,
                    // LocalizedPrice "$1.99" with CurrencyCode "USD" gives "$1.99 USD".
                    CurrentPrice = item.LocalizedPrice+ " "+item.CurrencyCode;
                }
            }
            catch (InAppBillingPurchaseException)
            {
                // Both catch blocks return whatever was built so far, which is empty if the
                // failure came before the loop assigned a value.
                return CurrentPrice;
            }
            catch (Exception)
            {
                return CurrentPrice;
            }
            finally
            {
                // Disconnects even when the method returned early because the connection failed.
                await billing.DisconnectAsync();
            }

            return CurrentPrice;
        }

        /// <summary>
        /// Gets the subscription item price.
        /// </summary>
        /// <returns>The subscription item price.</returns>
        /// <param name="productId">Product identifier.</param>
        public static async Task<string> GetSubscriptionItemPrice(string productId)
        {
            var billing = CrossInAppBilling.Current;

            var CurrentPrice = "";

            try
            {
                var connected = await billing.ConnectAsync(true);

                if(!connected)
                {
                    return "";
                }

                var productIds = new[] { productId };

                // Works like GetPurchaseItemPrice, except that the product is looked up as
                // ItemType.Subscription.
                var items = await billing.GetProductInfoAsync(ItemType.Subscription, productIds);

                foreach (var item in items)
                {
                    // Uses the same "price currency" format, keeping the last item if several are
                    // returned.
                    CurrentPrice = item.LocalizedPrice+ " "+item.CurrencyCode;
                }
            }
            catch (InAppBillingPurchaseException)
            {
                return CurrentPrice;
            }
            catch (Exception)
            {
                return CurrentPrice;
            }
            finally
            {
                await billing.DisconnectAsync();
            }

            return CurrentPrice;
        }

        /// <summary>
        /// This function returns a boolean indicating whether the user subscription is active or not
        /// </summary>
        /// <returns><c>true</c>, if subscribed was ised, <c>false</c> otherwise.</returns>
        /// <param name="productId">Product identifier.</param>
        public static async Task<bool> IsSubscribed(string productId)
        {
            var billing = CrossInAppBilling.Current;
            var state = PurchaseState.Unknown;
            // The result is the AutoRenewing flag of the first owned subscription with this
            // product id, not its purchase state. No connection or no match gives false, and an
            // exception returns isActive as it stood when the exception was thrown.
            var isActive = false;

            try
            {
                var connected = await billing.ConnectAsync(true);

                if(!connected)
                {
                    return false;
                }

                // Asks the store for the user's current purchases of subscription type.
                var subscriptions = await billing.GetPurchasesAsync(ItemType.Subscription);

                // The null check guards the Any call; the loop below then stops at the first
                // matching product id.
                if (subscriptions != null && subscriptions.Any(p => p.ProductId == productId))
                {
                    foreach (var p in subscriptions)
                    {
                        if (p.ProductId == productId)
                        {
                            state = p.State;
                            var ms = new PurchaseInfo
                            {
                                PurchaseStatus = true,
                                PurchaseDate = p.TransactionDateUtc,
                                 PurchaseId = p.Id,
                                  PurchaseState = GetPurchaseState(p.State),
                                  ErrorMessage = ""
                            };
                            // Only AutoRenewing decides the result. For example, a match with
                            // State Purchased and AutoRenewing false returns false.
                            isActive = p.AutoRenewing;
                            break;
                        }
                    }
                }
                else
                {
                    isActive = false;
                }
            }
            catch (InAppBillingPurchaseException)
            {
                return isActive;
            }
            catch (Exception)
            {
                return isActive;
            }
            finally
            {
                // Disconnects on every path, including the early false return when the connection
                // fails.
                await billing.DisconnectAsync();
            }
            
            return isActive;
        }

        /// <summary>
        /// This function returns a boolean indicating whether the user has made a purchase of a particular non Consumable item 
        /// </summary>
        /// <returns><c>true</c>, if item purchased was wed, <c>false</c> otherwise.</returns>
        /// <param name="productId">Product identifier.</param> 
        public static async Task<bool> WasItemPurchased(string productId)
        {
            var billing = CrossInAppBilling.Current;

            // Becomes true only when a matching product id is found. Every other outcome,
            // including exceptions, returns false.
            var StateOfPurchase = false;

            try
            {
                var connected = await billing.ConnectAsync(true);

                if(!connected)
                {
                    return false;
                }

                // Queries owned one-time purchases only; subscriptions are checked separately by
                // IsSubscribed.
                var Purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                // Any returned purchase with a matching product id counts, because its State is
                // not checked.
                if (Purchases != null && Purchases.Any(p => p.ProductId == productId))
                {
                    foreach (var p in Purchases)
                    {
                        if (p.ProductId == productId)
                        {
                            StateOfPurchase = true;

                            break;
                        }
                    }
                }
            }
            catch (InAppBillingPurchaseException)
            {
                return StateOfPurchase;
            }
            catch (Exception)
            {
                return StateOfPurchase;
            }
            finally
            {
                // Runs after every return in the try and catch blocks, so the connection is closed
                // before the result reaches the caller.
                await billing.DisconnectAsync();
            }
            
            return StateOfPurchase;
        }
    }
}
