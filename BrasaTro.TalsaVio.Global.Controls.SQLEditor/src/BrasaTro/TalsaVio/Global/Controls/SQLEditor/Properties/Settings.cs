/*
 * Persists per-user editor state through ApplicationSettingsBase: the last connection string, the
 * object list's view type and the workspace. One synchronized instance, Default, is shared, so
 * access from several threads is serialized. As with any ApplicationSettingsBase, changed values
 * are written only when Save is called.
 */
using System.Configuration;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Recent;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Properties
{
    /// <summary>
    /// The editor's user settings: the last connection, the object list's view type and the open tabs.
    /// </summary>
    public sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ConnectionString
        {
            get { return ((string)(this["ConnectionString"])); }
            set { this["ConnectionString"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Tables")]
        public ObjectViewType DatabaseObjectViewType
        {
            // The default "Tables" is converted from text to ObjectViewType, so it must stay a
            // member name of that enum.
            get { return ((ObjectViewType)(this["DatabaseObjectViewType"])); }
            set { this["DatabaseObjectViewType"] = value; }
        }

        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public WorkspaceObjectCollection Workspace
        {
            get { return ((WorkspaceObjectCollection)(this["Workspace"])); }
            set { this["Workspace"] = value; }
        }
    }
}
