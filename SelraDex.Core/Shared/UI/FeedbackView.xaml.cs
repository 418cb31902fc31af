/*
 * A feedback form that collects one message type, a comment and optional contact text into a
 * Feedback object and sends it to a collection through Connect. Checkbox, tap and text handlers
 * share that object and the last checked box, and together decide when the contact entry and the
 * send button are shown. A successful send clears the inputs and starts a fresh Feedback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SelraDex.Core.Shared.Server;
using SelraDex.Core.Shared.Helper;
using System.Runtime.CompilerServices;
using Device = SelraDex.Core.Shared.Utility.Device;

namespace SelraDex.Core.Shared.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackView : ContentView
    {
        /// <summary>
        /// Each handler writes its part into this object, and it is replaced only after a
        /// successful send.
        /// </summary>
        Feedback feedback = new Feedback();
        /// <summary>
        /// Stays null until a box is first checked. The send button and the reset after sending
        /// both rely on it.
        /// </summary>
        CheckBox lastCheckedBox;
        public FeedbackView()
        {
            InitializeComponent();
            // The send button stays hidden until a type is checked and the comment is not empty.
            SendButton.IsVisible = false;
            EntryContactUs.IsVisible = false;
            feedback = new Feedback();
        }
        void CheckboxChecked(object sender, CheckedChangedEventArgs e)
        {
            // The other rows are hidden or restored first, so only the sender's row stays visible
            // while it is checked.
            UpdateCheck((CheckBox)sender, e.Value);
            if (e.Value == true)
            {
                // This expects the checkbox's parent Grid to hold the label text at child index 1.
                feedback.MessageType = ((Label)((Grid)((CheckBox)sender).Parent).Children[1]).Text;
                lastCheckedBox = ((CheckBox)sender);
                if (EntryComment.Text != null && EntryComment.Text.Length > 0)
                {
                    SendButton.IsVisible = true;
                }
            }
            else
            {
                if (SendButton.IsVisible)
                {
                    SendButton.IsVisible = false;
                }

            }
        }

        /// <summary>
        /// Toggling the checkbox at child index 0 raises its CheckedChanged event, so tapping a row
        /// runs CheckboxChecked.
        /// </summary>
        private void SelectionTapped(object sender, EventArgs e)
        {
            var check = (CheckBox)((Grid)sender).Children[0];
            check.IsChecked = !check.IsChecked;
        }

        private void EntryComment_TextChanged(object sender, TextChangedEventArgs e)
        {
            feedback.Message = e.NewTextValue;
            // Any comment reveals the contact entry. Send also needs the last box to still be
            // checked.
            if (EntryComment.Text.Length > 0)
            {
                EntryContactUs.IsVisible = true;
                if (lastCheckedBox != null && lastCheckedBox.IsChecked)
                {
                    SendButton.IsVisible = true;
                }
                else
                {
                    SendButton.IsVisible = false;
                }
            }
            else
            {
                SendButton.IsVisible = false;
                EntryContactUs.IsVisible = false;
            }
        }

        private void EntryContactUs_TextChanged(object sender, TextChangedEventArgs e)
        {
            feedback.ContactInfo = e.NewTextValue;
        }

        async void SendButton_Clicked(object sender, EventArgs e)
        {
            Console.WriteLine(AppInstance.CoreLogTag, "Just pressed enter");
            try
            {
                feedback.AppName = AppInfo.Name;
                feedback.AppVersion = Device.AppVersion;
                feedback.OSVersion = DeviceInfo.Version.ToString();
                feedback.DeviceInfo = DeviceInfo.Manufacturer + " " + DeviceInfo.Model.ToString() + " " + DeviceInfo.Platform.ToString();
                bool sent = false;
                string output = await Connect.AddDocumentToCollectionAutoId(AppInstance.FeedbackDatabaseName, feedback);
                // A null or empty document id counts as a failed send.
                if (output == null || output =="")
                {
                    sent = false;
                }
                else
                {
                    sent = true;
                }
                if (sent)
                {
                    UserDiologs.ToastNotification("Message Sent Successfully", new TimeSpan(0, 0, 0, 3));
                    // These resets fire the change handlers, which hide the button and the contact
                    // entry and restore the rows. The feedback object is replaced last, so those
                    // handler writes land on the discarded one.
                    lastCheckedBox.IsChecked = false;
                    EntryComment.Text = "";
                    EntryContactUs.Text = "";
                    EntryContactUs.IsVisible = false;
                    feedback = new Feedback();
                }
                else
                {
                    await UserDiologs.Alert("Message not Sent", " Please specify a message and select at least one message Type", "Ok");
                }
            }
            catch (Exception ex)
            {
                await UserDiologs.Alert("Something Went Wrong", ex.Message, "Ok");
            }
        }
        /// <summary>
        /// For example, checking IssueCheck unchecks and hides the other four rows, and unchecking
        /// it shows all five again.
        /// </summary>
        private void UpdateCheck(CheckBox check, bool status)
        {
            Uncheck(OtherCheck, check, status);
            Uncheck(ImprovementCheck, check, status);
            Uncheck(FeatureRequestCheck, check, status);
            Uncheck(IssueCheck, check, status);
            Uncheck(SuggestionCheck, check, status);
        }
        void Uncheck(CheckBox toUncheck, CheckBox NotUncheck, bool status)
        {
            if (toUncheck != NotUncheck)
            {
                toUncheck.IsChecked = false;
                ((Grid)(toUncheck.Parent)).IsVisible = !status;
            }

        }
    }
}
