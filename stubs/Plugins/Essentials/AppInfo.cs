// Stand-in for Xamarin.Essentials.AppInfo: the launched app's name and version, read from its
// AndroidManifest.xml (android:label, android:versionName) each time they are asked for.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static string Name => ReadManifest("label");

        public static string VersionString => ReadManifest("versionName");

        /// <summary>
        /// The android: attribute from the manifest element or its application element, whichever
        /// holds it (application first for the label, manifest first for the version).
        /// </summary>
        static string ReadManifest(string attribute)
        {
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
            var application = manifest.Element("application");
            var order = attribute == "label"
                ? new[] { application, manifest }
                : new[] { manifest, application };
            return order
                .Where(e => e != null)
                .Select(e => (string)e.Attribute(AndroidNs + attribute))
                .FirstOrDefault(v => v != null);
        }
    }
}
