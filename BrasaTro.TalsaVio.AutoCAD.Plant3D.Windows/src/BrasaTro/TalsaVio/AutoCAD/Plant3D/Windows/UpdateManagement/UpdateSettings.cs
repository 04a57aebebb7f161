using System.Configuration;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement
{
    /// <summary>
    /// Settings of the update check. UpdateSource is the address (URI or file path) of the version file the
    /// update source publishes; it is empty until the program's config file or the caller sets it.
    /// </summary>
    public sealed class UpdateSettings : ApplicationSettingsBase
    {
        private static readonly UpdateSettings defaultInstance = (UpdateSettings)Synchronized(new UpdateSettings());

        public static UpdateSettings Default => defaultInstance;

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateSource
        {
            get { return (string)this["UpdateSource"]; }
            set { this["UpdateSource"] = value; }
        }
    }
}
