/*
 * Android launcher activity. Forms.Init has to run before LoadApplication creates the App, and
 * both SelraDex initialisers are handed this activity before that happens.
 */
using Android.App;
using Android.OS;

namespace MzansiStats.Droid
{
    [Activity(Label = "Mzansi Stats", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Forms.Platform.Android.Forms.Init(this, savedInstanceState);
            SelraDex.Core.Droid.Initialise.Init(this);
            SelraDex.Admob.droid.Ads.Initialize.Init(this);
            LoadApplication(new App());
        }
    }
}
