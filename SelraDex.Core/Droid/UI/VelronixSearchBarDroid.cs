/*
 * Android renderer for the shared search bar type. After the base renderer builds the native view,
 * it looks up the platform's search plate by resource name and makes that plate's background
 * transparent. The plate is the area behind the text field.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SelraDex.Core.Shared.UI;

[assembly: ExportRenderer(typeof(VelronixSearchBar), typeof(SelraDex.Core.Droid.UI.VelronixSearchBarDroid))]
namespace SelraDex.Core.Droid.UI
{
    class VelronixSearchBarDroid : SearchBarRenderer
    {
        public VelronixSearchBarDroid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            var plateId = Resources.GetIdentifier("android:id/search_plate", null, null);
            // Null-conditional steps skip silently if the native control is absent or no view with
            // that id is found.
            Control?.FindViewById(plateId)?.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }
    }
}
