/*
 * Declares the app core's contract for startup, setting and reading the AppColorMode, and
 * reporting events, screen views, exceptions and crash log messages.
 */
using System;
using System.Collections.Generic;
using SelraDex.Core.Shared.Themes;

namespace SelraDex.Core
{
    public interface ICore
    {
        void Initialise();
        void SelectMode(AppColorMode mode);
        AppColorMode GetAppColorMode();
        void TrackEvent(string EventName);
        /// <summary>
        /// The three TrackEvent overloads take no parameters, one name and value pair, or a
        /// dictionary of them.
        /// </summary>
        void TrackEvent(string EventName, string paramName, object paramValue);
        void TrackEvent(string EventName, Dictionary<string ,object> Params);
        void TrackScreen(string screenName);
        void TrackCrash(Exception e);
        void TrackCrashLog(string message);
    }
}
