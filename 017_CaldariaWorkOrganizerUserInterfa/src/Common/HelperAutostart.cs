using System.Reflection;
using Microsoft.Win32;

namespace Caldaria.WorkOrganizer.UserInterface.Common
{
    /// <summary>
    /// Starts the application with Windows: an entry under the current user's Run key of the
    /// registry holds the path of the program.
    /// </summary>
    public static class HelperAutostart
    {
        private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string EntryName = "Caldaria.WorkOrganizer";

        /// <summary>
        /// True if the Run key holds the entry of the application.
        /// </summary>
        public static bool IsInStartup()
        {
            using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(RunKeyPath, false))
            {
                return runKey?.GetValue(EntryName) != null;
            }
        }

        /// <summary>
        /// Writes the entry with the quoted path of the running program.
        /// </summary>
        public static void AddToStartup()
        {
            using (RegistryKey runKey = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                runKey.SetValue(EntryName, "\"" + Assembly.GetEntryAssembly().Location + "\"");
            }
        }

        /// <summary>
        /// Removes the entry; nothing happens if there is none.
        /// </summary>
        public static void RemoveFromStartup()
        {
            using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(RunKeyPath, true))
            {
                runKey?.DeleteValue(EntryName, false);
            }
        }
    }
}
