// Where the project configuration file is, kept by the plain settings provider (read by Projects and the add-in).
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows
{
    using System.Configuration;

    public sealed class Global : ApplicationSettingsBase
    {
        private static Global defaultInstance = (Global)Synchronized(new Global());

        public static Global Default { get { return defaultInstance; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProjectConfigFile { get { return (string)this["ProjectConfigFile"]; } set { this["ProjectConfigFile"] = value; } }
    }
}
