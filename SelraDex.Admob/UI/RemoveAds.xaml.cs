/*
 * Lets the user buy or restore two ad-removal store items, one for all ads and one for full-screen
 * ads. On construction it reads the removal flags on AdController to hide panels already paid for,
 * and fills the price labels from the store. Each purchase and restore handler queries the store
 * for one item. When the item is confirmed, the handler hides that item's panel and sets the
 * matching flag in AppSettings. Restore handlers show a loading indicator around the store call,
 * while purchase handlers show an alert only on success.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SelraDex.Admob.Helper.UserDiologs;

namespace SelraDex.Admob.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoveAds : ContentView
    {
        public RemoveAds()
        {
            InitializeComponent();
            // CheckPrices is async void, so the constructor returns before the store replies and
            // the labels keep their initial text until then.
            CheckPrices();
        }

        async void CheckPrices()
        {
            // When all ads are removed, the whole all-ads panel is hidden and neither price is
            // fetched, so the full-screen branch below is skipped entirely.
            if (AdController.AllAdsRemoved)
            {
                AllAdsPanel.IsVisible = false;
                return;
            }
            if (AdController.FullScreenAdsRemoved)
            {
                FullscreenPanel.IsVisible = false;
            }
            else
            {
                string FullScreenPrice = await IAP.Purchases.GetPurchaseItemPrice(AdController.FullscreenAdsStorePurchaseCode);

                // An empty price string means no price came back, so a generic label is used: ""
                // gives "Remove Full-Screen Ads", while a price such as "1.99" gives "Full-screen
                // Ads: 1.99".
                if (FullScreenPrice == "")
                {
                    FullScreenAdsPriceLabel.Text = "Remove Full-Screen Ads";
                }
                else
                {
                    FullScreenAdsPriceLabel.Text = "Full-screen Ads: " + FullScreenPrice;
                }
            }
            // The all-ads price is fetched even when full-screen ads were already removed, because
            // the all-ads panel is still visible in that case.
            string allAdsPriceTag = await IAP.Purchases.GetPurchaseItemPrice(AdController.AllAdsStorePurchaseCode);
            if (allAdsPriceTag == "")
            {
                AllAdsPriceLabel.Text = "Remove All Ads";
            }
            else
            {
                AllAdsPriceLabel.Text = "All Ads: " + allAdsPriceTag;
            }
        }

        private async void RestoreAllAdsBttn_Clicked(object sender, EventArgs e)
        {
            ShowLoading("contacting store...");
            bool WasPurchased = await IAP.Purchases.WasItemPurchased(AdController.AllAdsStorePurchaseCode);
            HideLoading();
            if (WasPurchased)
            {
                AllAdsPanel.IsVisible = false;
                // Only the all-ads setting and panel change here; the full-screen panel keeps
                // whatever visibility it had.
                SelraDex.Admob.Settings.AppSettings.AllAdsPurchased = true;
                await Alert("Purchase result Success", "Your previous purchase is found. Thank you for purchasing. Enjoy the App without Ads.", "Ok");
            }
            else
            {
                await Alert("No Purchases found", "it seems you haven't purchased this product as yet. Click button above to purchase", "Ok");
            }
        }
        private async void RestoreFullScreenBttn_Clicked(object sender, EventArgs e)
        {
            ShowLoading("contacting store...");
            bool WasPurchased = await IAP.Purchases.WasItemPurchased(AdController.FullscreenAdsStorePurchaseCode);
            HideLoading();
            if (WasPurchased)
            {
                FullscreenPanel.IsVisible = false;
                SelraDex.Admob.Settings.AppSettings.FullScreenAdsPurchased = true;
                await Alert("Purchase Result Success", "Your previous puchase is found. Thank you for purchasing. Enjoy the App without fullscreen Ads.", "Ok");
            }
            else
            {
                await Alert("No Purchases found", "it seems you haven't purchased this product as yet. Click button above to purchase", "Ok");
            }
        }
        private async void RmveAllAdsButton_Clicked(object sender, EventArgs e)
        {
            // Any status other than Purchased leaves the panel and settings unchanged and shows no
            // message.
            IAP.PurchasedStatus status = await IAP.Purchases.Purchase(AdController.AllAdsStorePurchaseCode);
            if (status == IAP.PurchasedStatus.Purchased)
            {
                AllAdsPanel.IsVisible = false;
                SelraDex.Admob.Settings.AppSettings.AllAdsPurchased = true;
                await
                  Alert("Purchase Successful", "Thank you for purchasing. Enjoy the App without Ads.", "Ok");
            }
        }

        private async void RmveFullScreenButton_Clicked(object sender, EventArgs e)
        {
            // Same flow as the all-ads purchase but for the full-screen item; the all-ads panel
            // stays visible so full removal can still be bought.
            IAP.PurchasedStatus status = await IAP.Purchases.Purchase(AdController.FullscreenAdsStorePurchaseCode);
            if (status == IAP.PurchasedStatus.Purchased)
            {
                FullscreenPanel.IsVisible = false;
                SelraDex.Admob.Settings.AppSettings.FullScreenAdsPurchased = true;
                await
                  Alert("Purchase Successful", "Thank you for purchasing. Enjoy the App without Ads.", "Ok");
            }
        }
    }
}
