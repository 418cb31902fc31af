/*
 * Holds one feedback entry as a Firestore document. Implementing IFirestoreObject lets
 * Plugin.Firebase map it, and each FirestoreProperty attribute ties a property to the field named
 * in the attribute. Here each field name matches its property name.
 */
using Plugin.Firebase.Common;
using Plugin.Firebase.Firestore;
using System;

namespace SelraDex.Core.Shared.Helper
{
    public class Feedback : IFirestoreObject
    {
        [FirestoreProperty("AppName")]
        public string AppName { get; set; }

        [FirestoreProperty("AppVersion")]
        public string AppVersion { get; set; }

        [FirestoreProperty("OSVersion")]
        public string OSVersion { get; set; }

        /// <summary>
        /// Kept as DateTimeOffset, so the offset from UTC stays with the time.
        /// </summary>
        [FirestoreProperty("LatestTime")]
        public DateTimeOffset LatestTime { get; set; }

        [FirestoreProperty("ContactInfo")]
        public string ContactInfo { get; set; }

        [FirestoreProperty("DeviceInfo")]
        public string DeviceInfo { get; set; }

        [FirestoreProperty("Message")]
        public string Message { get; set; }

        /// <summary>
        /// A plain flag; nothing in this class sets it.
        /// </summary>
        [FirestoreProperty("Solved")]
        public bool Solved { get; set; }



        /// <summary>
        /// Free text; no fixed set of values is enforced here.
        /// </summary>
        [FirestoreProperty("MessageType")]
        public string MessageType { get; set; }
    }
}
