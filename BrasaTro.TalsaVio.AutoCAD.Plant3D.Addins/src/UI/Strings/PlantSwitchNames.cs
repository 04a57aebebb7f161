namespace gartaLiaSW
{
    /// <summary>
    /// Macro group and macro names. Each macro is named for the CMSA_P3DNW_* command it runs, and its element id is that name too. The texts are in PlantSwitchNames.resx.
    /// </summary>
    internal static class PlantSwitchNames
    {
        private static readonly System.Resources.ResourceManager Strings = new System.Resources.ResourceManager("BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Strings.PlantSwitchNames", typeof(PlantSwitchNames).Assembly);

        internal static string MacroRootName { get { return Strings.GetString("MacroRootName"); } }
        internal static string SetupProject { get { return Strings.GetString("SetupProject"); } }
        internal static string SyncDatabase { get { return Strings.GetString("SyncDatabase"); } }
        internal static string SQLEditor { get { return Strings.GetString("SQLEditor"); } }
        internal static string Help { get { return Strings.GetString("Help"); } }
        internal static string About { get { return Strings.GetString("About"); } }
        internal static string Manage { get { return Strings.GetString("Manage"); } }
        internal static string ManageProjects { get { return Strings.GetString("ManageProjects"); } }
        internal static string Registration { get { return Strings.GetString("Registration"); } }
        internal static string CheckForUpdates { get { return Strings.GetString("CheckForUpdates"); } }
    }
}
