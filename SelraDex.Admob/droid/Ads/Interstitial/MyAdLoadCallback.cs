/*
 * Sends an interstitial ad request and turns the SDK's load callbacks into static events.
 * MyEventArgs carries either the loaded ad or the load error, and InterstitialDroid reads the
 * matching property in its handlers. Because OnLoaded and OnFailedLoad are static, the outcome of
 * any request reaches every subscriber, whichever callback object was passed in.
 */
using System;
using Android.Content;
using Android.Gms.Ads;
using Android.Gms.Ads.Interstitial;
using Android.Runtime;
using SelraDex.Admob;

namespace SelraDex.Admob.droid.Ads.Interstitial
{
    public class MyEventArgs : EventArgs
    {
        public InterstitialAd interstitialAd { get; set; }
        
        public LoadAdError TheLoadError { get; set; }

    }
    public class MyAdLoadCallback : AdLoadCallback
    {

        public static event EventHandler OnLoaded;
        public static event EventHandler OnFailedLoad;

        /// <summary>
        /// Only TheLoadError is set here, so handlers of this event must not read interstitialAd.
        /// </summary>
        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
            var eventArgs = new MyEventArgs();
            eventArgs.TheLoadError = p0;

            OnFailedLoad?.Invoke(this, eventArgs);
        }

        

        public override void OnAdLoaded(Java.Lang.Object p0)
        {
            base.OnAdLoaded(p0);
            MyEventArgs EventArguments = new MyEventArgs() { interstitialAd = (InterstitialAd)p0 };
            OnLoaded?.Invoke(this, EventArguments);
        }




        /// <summary>
        /// Works through JNI: the request's data object and a loader class are looked up by exact
        /// name and signature in the linked Ads SDK, so these strings must match that SDK. Nothing
        /// is returned; the result comes only through callback's OnAdLoaded or OnAdFailedToLoad.
        /// </summary>
        public static void LoadInterstitial(Android.Content.Context context,
                        string AdUnit,
                                    AdRequest adRequest,
                      AdLoadCallback callback)
        {
            var adRequestClass = JNIEnv.GetObjectClass(adRequest.Handle); //adRequest.getClass()

            var getRequestData = JNIEnv.GetMethodID(adRequestClass, "zzds", "()Lcom/google/android/gms/internal/ads/zzzk;"); //return the zzzk object that contains data from adrequest
            var requestData = Java.Lang.Object.GetObject<Java.Lang.Object>(JNIEnv.CallObjectMethod(adRequest.Handle, getRequestData), JniHandleOwnership.TransferLocalRef); //convert above zzzk jniobject to actual object

            var loaderClass = JNIEnv.FindClass("com/google/android/gms/internal/ads/zzakj"); //Get refernce for zzakj
            var loaderConstructor = JNIEnv.GetMethodID(loaderClass, "<init>", "(Landroid/content/Context;Ljava/lang/String;)V");//Constructor for zzakj
            var loader = JNIEnv.NewObject(loaderClass, loaderConstructor,
                                                    new JValue(context), new JValue(new Java.Lang.String(AdUnit))); //create adloader instance

            var loadMethod = JNIEnv.GetMethodID(loaderClass, "zza", "(Lcom/google/android/gms/internal/ads/zzzk;Lcom/google/android/gms/ads/AdLoadCallback;)V"); //method to call load request

            JNIEnv.CallVoidMethod(loader, loadMethod, new JValue(requestData), new JValue(callback)); //call it


        }
    }
}
