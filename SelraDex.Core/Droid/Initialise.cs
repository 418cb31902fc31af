/*
 * Sets up the dialog library with the given activity, then starts Firebase using the application
 * context.
 */
using Android.App;
using Android.Content;
using Firebase;

namespace SelraDex.Core.Droid
{
    public static class Initialise
    {
        public static void Init(Activity mainActivity)
        {
            Acr.UserDialogs.UserDialogs.Init(mainActivity);
            FirebaseApp.InitializeApp(Android.App.Application.Context);
        }

    }
}
