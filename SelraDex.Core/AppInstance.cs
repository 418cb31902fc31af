using SelraDex.Core.Shared.Utility;

namespace SelraDex.Core;

/// <summary>
///     Main interface for this library
/// </summary>
public static class AppInstance
{
	/// <summary>
	///     Log tag to prevent cross app logging
	/// </summary>
	public static string CoreLogTag = "SelraDexCore";

	/// <summary>
	///     Name of database on save
	/// </summary>
	public static string FeedbackDatabaseName { get; set; }

	/// <summary>
	///     Sets if the app is in debug mode
	/// </summary>
	public static bool DebugMode { get; set; }

	static AppInstance()
	{
		DebugMode = false;
		FeedbackDatabaseName = "Feedback";
	}

	/// <summary>
	///     Call on app start (In Main.cs in Android)
	/// </summary>
	public static async void OnStart()
	{
		// Not awaited, so the version check can still be running when the rate prompt appears.
		Device.ChecklatestVersion();

		// Rate prompt only on sessions 3, 6, 9 and so on; the count check skips session zero,
		// where zero modulo 3 would also match.
		if (Device.AppSessionCount % 3 == 0 && Device.AppSessionCount > 0) await Device.ShowRatePopup();
	}
}
