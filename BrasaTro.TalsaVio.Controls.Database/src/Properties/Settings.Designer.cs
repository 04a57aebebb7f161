namespace BrasaTro.TalsaVio.Controls.Database.Properties
{
    using System.Collections.Specialized;
    using System.Configuration;

    /// <summary>
    /// User settings of the connection dialogs: recent servers per driver and the last SQLite file.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public StringCollection ServerListOracle
        {
            get { return (StringCollection)this["ServerListOracle"]; }
            set { this["ServerListOracle"] = value; }
        }

        [UserScopedSetting]
        public StringCollection ServerListFirebird
        {
            get { return (StringCollection)this["ServerListFirebird"]; }
            set { this["ServerListFirebird"] = value; }
        }

        [UserScopedSetting]
        public StringCollection ServerListMySQL
        {
            get { return (StringCollection)this["ServerListMySQL"]; }
            set { this["ServerListMySQL"] = value; }
        }

        [UserScopedSetting]
        public StringCollection ServerListPostgre
        {
            get { return (StringCollection)this["ServerListPostgre"]; }
            set { this["ServerListPostgre"] = value; }
        }

        [UserScopedSetting]
        public StringCollection ServerListSQLLite
        {
            get { return (StringCollection)this["ServerListSQLLite"]; }
            set { this["ServerListSQLLite"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SQLLiteFileName
        {
            get { return (string)this["SQLLiteFileName"]; }
            set { this["SQLLiteFileName"] = value; }
        }
    }
}
