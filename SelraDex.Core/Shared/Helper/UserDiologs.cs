/*
 * Gives static wrappers over Acr.UserDialogs for prompts, alerts, action sheets, confirmations,
 * loading indicators and toasts. The shared UserDialogs instance is read once, when the class is
 * first initialised, and every method goes through it.
 */
using Acr.UserDialogs;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SelraDex.Core.Shared.Helper
{
    public static class UserDiologs
    {
        private static IUserDialogs dialogs = UserDialogs.Instance;

        public static async Task<string> PromptMessage(string title, string message, string placeholder, string Accept="Send")
        {
            // Arguments follow PromptAsync's order: message, title, ok text, cancel text,
            // placeholder.
            var result = await dialogs.PromptAsync(message, title, Accept, "Cancel",placeholder);
            // Returns the entered text when Send is pressed and null on Cancel.
            return result.Ok ? result.Text : null;
        }

        public static Task Alert(string title, string message, string Ok = "Ok")
        {
            return dialogs.AlertAsync(message, title, Ok);
        }

        public static async Task<string> ActionSheet(string title, string accept, string cancel, params string[] buttons)
        {
            // The accept label is listed first, ahead of the extra buttons. No destructive button
            // is passed, and the result is the label of the tapped button.
            return await dialogs.ActionSheetAsync(title, cancel, null, null, new[] { accept }.Concat(buttons).ToArray());
        }
        public static async Task<bool> Confirm(string title, string message, string accept, string cancel)
        {
            // Resolves true when the accept button is tapped and false on cancel.
            return await dialogs.ConfirmAsync(message, title, accept, cancel);
        }

        public static void ShowLoading(string title = "")
        {
            dialogs.ShowLoading(title);
        }
        public static void HideLoading()
        {
            dialogs.HideLoading();
        }
        /// <summary>
        /// The toast shows the given text for the given duration.
        /// </summary>
        public static void ToastNotification(string title, TimeSpan timeSpan)
        {
            dialogs.Toast(title, timeSpan);
        }

    }
}
