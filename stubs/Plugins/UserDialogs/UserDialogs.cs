// Stand-in for Acr.UserDialogs: dialogs on the console. Alert, Toast and ShowLoading print one
// line each; Confirm, Prompt and ActionSheet print the question and read the answer as the next
// line of standard input. A prompt reads the typed text, then the button pressed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        /// <summary>True when the OK button was pressed, false on Cancel.</summary>
        public bool Ok { get; }

        public string Text { get; }
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title, string okText);

        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText);

        Task<PromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder);

        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken, params string[] buttons);

        void ShowLoading(string title);

        void HideLoading();

        void Toast(string message, TimeSpan dismissTimer);
    }

    public static class UserDialogs
    {
        static IUserDialogs instance;

        /// <summary>Must be called with the main activity before Instance is used, as on Android.</summary>
        public static void Init(Android.App.Activity activity)
        {
            // The activity is ignored; the plugin keeps it to show its dialogs over.
            instance = new ConsoleUserDialogs();
        }

        public static IUserDialogs Instance =>
            instance ?? throw new InvalidOperationException("UserDialogs.Init(activity) must be called before UserDialogs.Instance is used.");
    }

    class ConsoleUserDialogs : IUserDialogs
    {
        public Task AlertAsync(string message, string title, string okText)
        {
            Console.WriteLine($"Alert: {title}: {message}");
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
        {
            Console.WriteLine($"Confirm: {title}: {message} [{okText}/{cancelText}]");
            var answer = Console.In.ReadLine()?.Trim();
            // Anything but the OK text or "yes", in any letter case, counts as Cancel, and so does
            // the end of input.
            bool ok = answer != null
                && (string.Equals(answer, okText?.Trim(), StringComparison.OrdinalIgnoreCase)
                    || string.Equals(answer, "yes", StringComparison.OrdinalIgnoreCase));
            return Task.FromResult(ok);
        }

        public Task<PromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder)
        {
            Console.WriteLine($"Prompt: {title}: {message} ({placeholder}) [{okText}/{cancelText}]");
            var text = Console.In.ReadLine();
            var button = Console.In.ReadLine()?.Trim();
            return Task.FromResult(new PromptResult(string.Equals(button, okText?.Trim(), StringComparison.OrdinalIgnoreCase), text));
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken, params string[] buttons)
        {
            var choices = new List<string>(buttons ?? new string[0]);
            choices.Add(destructive);
            choices.Add(cancel);
            Console.WriteLine($"ActionSheet: {title} [{string.Join("/", choices.Where(c => c != null))}]");
            // The typed line is returned as is, even if it names no button, and cancelToken is
            // ignored; the plugin returns the text of the button tapped.
            return Task.FromResult(Console.In.ReadLine());
        }

        public void ShowLoading(string title)
        {
            Console.WriteLine($"Loading: {title}");
        }

        public void HideLoading()
        {
        }

        public void Toast(string message, TimeSpan dismissTimer)
        {
            Console.WriteLine($"Toast: {message}");
        }
    }
}
