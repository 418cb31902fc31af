// Stand-in helper (no outside library): the stand-in device's data folder, shared by the
// Preferences and Firestore stand-ins.
using System;
using System.IO;

namespace Plugins
{
    /// <summary>
    /// The device data folder: DEVICE_DATA_DIR, read at each use, or a folder under the system's
    /// temp folder.
    /// </summary>
    internal static class DeviceDataFolder
    {
        public static string Path
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("DEVICE_DATA_DIR");
                return string.IsNullOrEmpty(dir)
                    ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mzansistats-device")
                    : dir;
            }
        }

        /// <summary>The file's text, or null when the file does not exist yet.</summary>
        public static string ReadFile(string fileName)
        {
            var file = System.IO.Path.Combine(Path, fileName);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>Writes the file, creating the folder first when needed.</summary>
        public static void WriteFile(string fileName, string text)
        {
            var dir = Path;
            Directory.CreateDirectory(dir);
            File.WriteAllText(System.IO.Path.Combine(dir, fileName), text);
        }
    }
}
