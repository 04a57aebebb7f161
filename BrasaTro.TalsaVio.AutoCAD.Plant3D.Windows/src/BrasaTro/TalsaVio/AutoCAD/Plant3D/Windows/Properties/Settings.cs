// The setup wizard's user settings, kept by the plain settings provider.
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties
{
    using System.Configuration;

    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single shared instance so reads and writes from several threads
        /// are serialized; every caller goes through Default.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// User-scoped values are kept per user and persist only after Save is called; until then a
        /// value set here lasts for the process only.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DoNotShowWelcomeScreen { get { return (bool)this["DoNotShowWelcomeScreen"]; } set { this["DoNotShowWelcomeScreen"] = value; } }

        /// <summary>
        /// The default text is converted to the property's type by the settings provider, so an
        /// unset value reads as that default.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string NavisWorksVersion { get { return (string)this["NavisWorksVersion"]; } set { this["NavisWorksVersion"] = value; } }

        /// <summary>
        /// The "False" default is parsed into a bool, so the unboxing cast in the getter holds even
        /// before anything has been saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ProjectUsesIntegratedSecurity { get { return (bool)this["ProjectUsesIntegratedSecurity"]; } set { this["ProjectUsesIntegratedSecurity"] = value; } }

        /// <summary>
        /// Setting any property through the indexer raises SettingChanging and then
        /// PropertyChanged, so bound controls update.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string ODBCDriver { get { return (string)this["ODBCDriver"]; } set { this["ODBCDriver"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Plant3DDatabase { get { return (string)this["Plant3DDatabase"]; } set { this["Plant3DDatabase"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Plant3DDatabaseServer { get { return (string)this["Plant3DDatabaseServer"]; } set { this["Plant3DDatabaseServer"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string PipingDatabaseFile { get { return (string)this["PipingDatabaseFile"]; } set { this["PipingDatabaseFile"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string NavisworksDataToolsFile { get { return (string)this["NavisworksDataToolsFile"]; } set { this["NavisworksDataToolsFile"] = value; } }

        /// <summary>
        /// Like the other flags, this reads false until the user sets it and the settings are
        /// saved.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CopyDataTools { get { return (bool)this["CopyDataTools"]; } set { this["CopyDataTools"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UseBrasaTroDefaults { get { return (bool)this["UseBrasaTroDefaults"]; } set { this["UseBrasaTroDefaults"] = value; } }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool CreateIntermediateView { get { return (bool)this["CreateIntermediateView"]; } set { this["CreateIntermediateView"] = value; } }

        /// <summary>
        /// Whole SQL scripts are stored as single string settings; line breaks inside a script are
        /// kept as part of the value.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string CreateIntermediateViewScript { get { return (string)this["CreateIntermediateViewScript"]; } set { this["CreateIntermediateViewScript"] = value; } }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CreateNavisworksViewScript { get { return (string)this["CreateNavisworksViewScript"]; } set { this["CreateNavisworksViewScript"] = value; } }

        /// <summary>
        /// Stored per user, like every setting in this class.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string UserName { get { return (string)this["UserName"]; } set { this["UserName"] = value; } }
    }
}
