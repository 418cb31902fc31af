/*
 * Static wrappers over the Acr.UserDialogs singleton for prompts, alerts, action sheets,
 * confirmations, a loading indicator and toasts. Each method passes its title and message through
 * to the library, which takes the message before the title, and the async methods return the
 * library's result after awaiting it.
 */
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SelraDex.Admob.Helper
{
    public static class UserDiologs
    {
        /// <summary>
        /// Captured once, when the class is first used, and shared by every method.
        /// </summary>
        static IUserDialogs dialogs = UserDialogs.Instance;
        public static async Task<string> PromptMessage(string title, string message,string placeholder,string Accept="Send") 
        {
          // A cancelled prompt returns null, so callers can tell cancel from send.
          var response= await dialogs.PromptAsync(message, title, Accept, "Cancel",placeholder);
           return response.Ok ? response.Text : null;
        }
        public static Task Alert(string title, string message, string Ok = "Ok")
        {
            return dialogs.AlertAsync( message, title, Ok);
        }
        public static async Task<string> ActionSheet(string title, string accept, string cancel,params string[] buttons ) 
        {
            // The accept label is put before the other buttons, and destructive and the
            // cancellation token are passed as null; for example, accept "Share" with buttons "A",
            // "B" lists Share, A, B, and the tapped label is returned.
            string response =await dialogs.ActionSheetAsync(title, cancel, null, null, new[] { accept }.Concat(buttons).ToArray());
            return response;
        }
        public static async Task<bool> Confirm(string title, string message, string accept, string cancel ) 
        {
            bool response =await dialogs.ConfirmAsync(message, title, accept, cancel);
            return response;
        }

        /// <summary>
        /// The indicator stays up until HideLoading is called.
        /// </summary>
        public static void ShowLoading(string title="") 
        {
            dialogs.ShowLoading(title);
        }
        public static void HideLoading() 
        {
            dialogs.HideLoading();
        }

        public static void ToastNotification(string title,TimeSpan timeSpan) 
        {
            dialogs.Toast(title,timeSpan);
        }
    }
}
