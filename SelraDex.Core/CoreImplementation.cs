using System;
using Android.OS;
using Android.Util;
using Firebase.Analytics;
using Firebase.Crashlytics;
using SelraDex.Core.Shared.Themes;

namespace SelraDex.Core
{
	/// <summary>
	/// Android implementation for ICore
	/// </summary>
	public class CoreImplementation : ICore
	{
		public CoreImplementation()
		{
		}

		/// <summary>
		/// Gets current app color mode
		/// </summary>
		/// <returns>AppColorMode</returns>
		public AppColorMode GetAppColorMode()
		{
			if (ThemeManager.IsDarkMode() == false) return AppColorMode.LightMode;
			return AppColorMode.DarkMode;
		}

		/// <summary>
		/// Initialize first time app opens and after each time
		/// </summary>
		public void Initialise()
		{
			ThemeManager.Initialise();
			// Each call counts as one session, so calling Initialise more than once per launch
			// shifts when the rate prompt appears.
			Shared.Utility.Device.UpdateAppSession();
		}

		/// <summary>
		/// Selects mode
		/// </summary>
		/// <param name="mode">AppColorMode</param>
		public void SelectMode(AppColorMode mode)
		{
			if (mode == AppColorMode.DarkMode)
			{
				ThemeManager.SelectDarkMode();
			}
			else
			{
				ThemeManager.SelectLightTheme();
			}
		}

		/// <summary>
		/// Records crash exception with Crashlytics
		/// </summary>
		/// <param name="e">Exception</param>
		public void TrackCrash(Exception e)
		{
			try
			{
				// Crash reporting failures are swallowed silently, unlike event tracking, which
				// writes to the debug log.
				FirebaseCrashlytics.Instance.RecordException(Java.Lang.Throwable.FromException(e));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Logs crash message with Crashlytics
		/// </summary>
		/// <param name="message">Message to log</param>
		public void TrackCrashLog(string message)
		{
			try
			{
				FirebaseCrashlytics.Instance.Log(message);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Track Analytics event with the EventName.
		/// </summary>
		/// <param name="EventName">Event that happened</param>
		public void TrackEvent(string EventName)
		{
			try
			{
				EventName = EventName.Replace(' ', '_');
				// Spaces become underscores in event names; other characters pass unchanged, and
				// any failure, including a null name, is only written to the debug log.
				FirebaseAnalytics.GetInstance(Android.App.Application.Context).LogEvent(EventName, null);
			}
			catch
			{
				Log.Debug(AppInstance.CoreLogTag, "could not log event");
			}
		}

		/// <summary>
		/// Tracks Event with param name and param value
		/// </summary>
		/// <param name="EventName">Event that happened</param>
		/// <param name="paramName">Param name</param>
		/// <param name="paramValue">Param value</param>
		public void TrackEvent(string EventName, string paramName, object paramValue)
		{
			try
			{
				EventName = EventName.Replace(' ', '_');
				var analytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
				var bundle = new Bundle();
				// Every value is sent as a string, so numbers reach Analytics as text; a null
				// value throws here and the whole event is dropped.
				bundle.PutString(paramName, paramValue.ToString());
				analytics.LogEvent(EventName, bundle);
			}
			catch
			{
				Log.Debug(AppInstance.CoreLogTag, "could not log event");
			}
		}

		/// <summary>
		/// Tracks Event with Dictionary of params included
		/// </summary>
		/// <param name="EventName">Event that happened</param>
		/// <param name="Params">Dictionary of Params with details</param>
		public void TrackEvent(string EventName, System.Collections.Generic.Dictionary<string, object> Params)
		{
			try
			{
				EventName = EventName.Replace(' ', '_');
				var analytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
				var bundle = new Bundle();
				// One null value or a null dictionary drops the entire event, not just that key;
				// an empty dictionary still logs the event with an empty bundle.
				foreach (var key in Params.Keys)
				{
					Params.TryGetValue(key, out var value);
					bundle.PutString(key, value.ToString());
				}
				analytics.LogEvent(EventName, bundle);
			}
			catch
			{
				Log.Debug(AppInstance.CoreLogTag, "could not log event");
			}
		}

		/// <summary>
		/// Tracks user moving to new screen
		/// </summary>
		/// <param name="screenName">Name of screen viewed</param>
		public void TrackScreen(string screenName)
		{
			try
			{
				screenName = screenName.Replace(' ', '_');
				var analytics = FirebaseAnalytics.GetInstance(Android.App.Application.Context);
				var bundle = new Bundle();
				// Uses the standard screen_view event keys, with the same name for both screen
				// name and screen class.
				bundle.PutString("screen_name", screenName);
				bundle.PutString("screen_class", screenName);
				analytics.LogEvent("screen_view", bundle);
			}
			catch
			{
				Log.Debug(AppInstance.CoreLogTag, "could not log event");
			}
		}
	}
}
