// Part of the stand-in phone: the typed commands (show, go, tap, type, sleep, resume, rotate,
// offline, online) acting on the shown page the way a user's touches would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Syncfusion.SfChart.XForms;

namespace AndroidHost
{
    class Commands
    {
        readonly Android.App.Activity activity;

        public Commands(Android.App.Activity activity) { this.activity = activity; }

        public void Run(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts[0])
            {
                case "show": Show(); break;
                case "go": Go(parts[1]); break;
                case "tap": Tap(line.Substring(4).Trim()); break;
                case "type": Find<Entry>(parts[1]).Text = parts.Length > 2 ? parts[2] : ""; break;
                // sleep only pauses the activity and resume only resumes it; on a phone, turning
                // the screen off also stops the activity, and turning it back on restarts and
                // starts it before resuming.
                case "sleep": activity.PerformPause(); break;
                case "resume": activity.PerformResume(); break;
                case "rotate": Rotate(); break;
                case "offline": Connectivity.NetworkAccess = NetworkAccess.None; break;
                case "online": Connectivity.NetworkAccess = NetworkAccess.Internet; break;
                default: Console.WriteLine($"unknown command: {parts[0]}"); break;
            }
        }

        static void Go(string route)
        {
            var navigation = Shell.Current.GoToAsync(route);
            MainLooper.RunPending();
            if (navigation.IsFaulted) Console.WriteLine($"go: {navigation.Exception.InnerException.Message}");
        }

        static void Rotate()
        {
            var info = DeviceDisplay.MainDisplayInfo;
            var turned = info.Orientation == DisplayOrientation.Portrait ? DisplayOrientation.Landscape : DisplayOrientation.Portrait;
            DeviceDisplay.MainDisplayInfo = new DisplayInfo(info.Height, info.Width, info.Density, turned);
            Console.WriteLine($"Screen: {turned}");
        }

        static bool Visible(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is VisualElement v && !v.IsVisible) return false;
            }
            return true;
        }

        static string Name(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : " " + e.StyleId;

        static void Show()
        {
            var page = Platform.ShownPage;
            Console.WriteLine($"== {page.Title}");
            foreach (var element in Platform.Descendants(page).Where(Visible))
            {
                switch (element)
                {
                    case Label label:
                        var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                        if (!string.IsNullOrEmpty(text)) Console.WriteLine($"Label{Name(label)}: {text}");
                        break;
                    case Button button:
                        Console.WriteLine($"Button{Name(button)}: {button.Text}");
                        break;
                    case ImageButton imageButton when imageButton.StyleId != null:
                        Console.WriteLine($"ImageButton{Name(imageButton)}");
                        break;
                    case Entry entry:
                        Console.WriteLine($"Entry{Name(entry)}: {entry.Text} ({entry.Placeholder})");
                        break;
                    case CheckBox check:
                        Console.WriteLine($"CheckBox{Name(check)}: {(check.IsChecked ? "[x]" : "[ ]")}");
                        break;
                    case Switch toggle:
                        Console.WriteLine($"Switch{Name(toggle)}: {(toggle.IsToggled ? "on" : "off")}");
                        break;
                    case SfChart chart:
                        Console.WriteLine($"Chart: {chart.Title?.Text}");
                        foreach (var series in chart.Series.OfType<FastLineSeries>())
                        {
                            foreach (var point in series.GetPoints())
                            {
                                Console.WriteLine($"  {(point.Key is DateTime d ? d.ToString("dd/MM/yyyy") : point.Key)} = {point.Value}");
                            }
                        }
                        break;
                    case SelraDex.Admob.UI.BannerAd banner:
                        Console.WriteLine($"Banner: {banner.AdUnitId} height {banner.HeightRequest}");
                        break;
                }
            }
        }

        /// <summary>Looks a name up in every name scope of the shown page (nested XAML views have their own).</summary>
        static T Find<T>(string name) where T : class
        {
            var scopes = Platform.Descendants(Platform.ShownPage).Select(e => NameScope.GetNameScope(e)).Where(s => s != null).Distinct();
            var found = scopes.Select(s => s.FindByName(name)).FirstOrDefault(o => o != null);
            return found as T ?? throw new ArgumentException($"no {typeof(T).Name} named {name} on this page");
        }

        /// <summary>Taps the element with that x:Name, or else the button showing that text.</summary>
        static void Tap(string name)
        {
            var target = Platform.Descendants(Platform.ShownPage).OfType<Button>().FirstOrDefault(b => b.Text == name && b.StyleId == null) as Element ?? Find<Element>(name);
            var view = target;
            while (view != null && !(view is View)) view = view.Parent;
            // Only IsVisible up the parent chain decides visibility here; a real touch also cannot
            // reach an element scrolled off screen or covered by another view.
            if (!Visible(target) || view == null)
            {
                Console.WriteLine($"tap: {name} is not visible");
                return;
            }
            switch (target)
            {
                case Button button: ((IButtonController)button).SendClicked(); break;
                case ImageButton imageButton: ((IButtonController)imageButton).SendClicked(); break;
                // CheckBox and Switch flip here even when IsEnabled is false; on a phone a
                // disabled control ignores the touch.
                case CheckBox check: check.IsChecked = !check.IsChecked; break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case TapGestureRecognizer tap: tap.SendTapped((View)view); break;
                default: Console.WriteLine($"tap: {name} cannot be tapped"); break;
            }
        }
    }
}
