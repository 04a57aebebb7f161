using System;
using System.IO;
using System.Net;
using System.Reflection;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement
{
    /// <summary>
    /// Compares an assembly's version with the version published by the update source that the
    /// UpdateSource setting names.
    /// </summary>
    public static class UpdateNotify
    {
        /// <summary>Raised by a check that finds a published version above the checked assembly's.</summary>
        public static event AutoUpdateEventHandler OnUpdateAvailable;

        /// <summary>True when the last check found a published version above the checked assembly's.</summary>
        public static bool UpdateAvailable { get; private set; }

        /// <summary>The version the update source published at the last check; null when it could not be read.</summary>
        public static Version CurrentVersion { get; private set; }

        /// <summary>
        /// Reads the version file: its first line is the published version, its second the updater
        /// (AppUpdateWindow.Filename). A source that is unset or can't be read leaves no update; with
        /// throwOnError the error is thrown to the caller, otherwise it is dropped.
        /// </summary>
        public static void CheckForUpdate(bool throwOnError, Assembly assembly)
        {
            UpdateAvailable = false;
            CurrentVersion = null;
            AppUpdateWindow.Filename = null;
            try
            {
                var source = UpdateSettings.Default.UpdateSource;
                if (string.IsNullOrEmpty(source))
                    throw new InvalidOperationException("No update source is set (setting UpdateSource).");
                var uri = new Uri(source, UriKind.RelativeOrAbsolute);
                if (!uri.IsAbsoluteUri)
                    uri = new Uri(Path.GetFullPath(source));
                string text;
                using (var client = new WebClient())
                    text = client.DownloadString(uri);
                var lines = text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (lines.Length < 2)
                    throw new FormatException("The update source must publish a version and an updater.");
                var published = new Version(lines[0].Trim());
                var available = published > assembly.GetName().Version;
                CurrentVersion = published;
                AppUpdateWindow.Filename = lines[1].Trim();
                UpdateAvailable = available;
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return;
            }
            if (UpdateAvailable)
                OnUpdateAvailable?.Invoke(null, new AutoUpdateEventArgs());
        }
    }
}
