/*
 * Gives the toolbar button labels by key from the embedded ixvoNiaStrings resource. Each property
 * reads the resource on every access, so the label follows the current UI culture.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    /// <summary>
    /// Toolbar button labels. The texts are in ixvoNiaStrings.resx.
    /// </summary>
    internal static class ixvoNiaStrings
    {
        /// <summary>
        /// A wrong base name throws on the first property read; a key missing from the resource
        /// returns null instead.
        /// </summary>
        private static readonly System.Resources.ResourceManager Strings = new System.Resources.ResourceManager("BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Strings.ixvoNiaStrings", typeof(ixvoNiaStrings).Assembly);

        internal static string cmsSQLEditor_nam { get { return Strings.GetString("cmsSQLEditor_nam"); } }
        internal static string cmsSyncDatabase_nam { get { return Strings.GetString("cmsSyncDatabase_nam"); } }
        internal static string cmsSetupProject_nam { get { return Strings.GetString("cmsSetupProject_nam"); } }
        internal static string cmsManageCmsDef_nam { get { return Strings.GetString("cmsManageCmsDef_nam"); } }
        internal static string cmsManageProjectsCmsDef_nam { get { return Strings.GetString("cmsManageProjectsCmsDef_nam"); } }
        internal static string cmsCheckForUpdatesCmsDef_nam { get { return Strings.GetString("cmsCheckForUpdatesCmsDef_nam"); } }
        internal static string cmsRegisterCmsDef_nam { get { return Strings.GetString("cmsRegisterCmsDef_nam"); } }
        internal static string cmsHelpCmsDef_nam { get { return Strings.GetString("cmsHelpCmsDef_nam"); } }
        /// <summary>
        /// Property names mirror their resource keys exactly, so renaming one side without the
        /// other breaks the lookup.
        /// </summary>
        internal static string cmsAbout_nam { get { return Strings.GetString("cmsAbout_nam"); } }
    }
}
