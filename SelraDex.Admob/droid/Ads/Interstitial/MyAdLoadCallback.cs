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
    /// <summary>
    /// Load callback whose results are raised as static events carrying MyEventArgs. Subscribers
    /// cast the arguments and read the ad or the error from them.
    /// </summary>
    public class MyAdLoadCallback : AdLoadCallback
    {

        public static event EventHandler OnLoaded;
        public static event EventHandler OnFailedLoad;

        public override void OnAdFailedToLoad(LoadAdError p0)
        {
            base.OnAdFailedToLoad(p0);
            var x = new MyEventArgs();
            x.TheLoadError = p0;

            OnFailedLoad?.Invoke(this, x);
        }

        

        /// <summary>
        /// The loaded object is cast to InterstitialAd, so this callback is only valid for
        /// interstitial loads.
        /// </summary>
        public override void OnAdLoaded(Java.Lang.Object p0)
        {
            base.OnAdLoaded(p0);
            MyEventArgs EventArguments = new MyEventArgs() { interstitialAd = (InterstitialAd)p0 };
            OnLoaded?.Invoke(this, EventArguments);
        }




        /// <summary>
        /// Starts the interstitial load by calling internal SDK classes and methods by name through
        /// JNI. The class names, method names and signatures must match the SDK build linked at run
        /// time, otherwise the lookups fail.
        /// </summary>
        public static void LoadInterstitial(Android.Content.Context context,
                        string AdUnit,
                                    AdRequest adRequest,
                      AdLoadCallback callback)
        {
            var classRef = JNIEnv.GetObjectClass(adRequest.Handle); //adRequest.getClass()

            var m = JNIEnv.GetMethodID(classRef, "zzds", "()Lcom/google/android/gms/internal/ads/zzzk;"); //return the zzzk object that contains data from adrequest
            // The returned local reference is taken over here, so the JNI handle is released with
            // the wrapper.
            var object1 = Java.Lang.Object.GetObject<Java.Lang.Object>(JNIEnv.CallObjectMethod(adRequest.Handle, m), JniHandleOwnership.TransferLocalRef); //convert above zzzk jniobject to actual object

            var localClassRef1 = JNIEnv.FindClass("com/google/android/gms/internal/ads/zzakj"); //Get refernce for zzakj
            var m1 = JNIEnv.GetMethodID(localClassRef1, "<init>", "(Landroid/content/Context;Ljava/lang/String;)V");//Constructor for zzakj
            var object2 = JNIEnv.NewObject(localClassRef1, m1,
                                                    new JValue(context), new JValue(new Java.Lang.String(AdUnit))); //create adloader instance

            var m2 = JNIEnv.GetMethodID(localClassRef1, "zza", "(Lcom/google/android/gms/internal/ads/zzzk;Lcom/google/android/gms/ads/AdLoadCallback;)V"); //method to call load request

            JNIEnv.CallVoidMethod(object2, m2, new JValue(object1), new JValue(callback)); //call it


        }
    }
}
