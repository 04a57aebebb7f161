/*
 * Gives the ribbon button and tooltip texts by key from the embedded ixvoNiaAddinCommands
 * resource, looked up anew on each property read for the current UI culture.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    /// <summary>
    /// Texts of the add-in's ribbon buttons and their tooltips. The texts are in ixvoNiaAddinCommands.resx.
    /// </summary>
    internal static class ixvoNiaAddinCommands
    {
        /// <summary>
        /// The base name must match the embedded resource's full name, or each property read throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly System.Resources.ResourceManager Strings = new System.Resources.ResourceManager("BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Strings.ixvoNiaAddinCommands", typeof(ixvoNiaAddinCommands).Assembly);

        internal static string _AddinTitle { get { return Strings.GetString("_AddinTitle"); } }
        internal static string _AddinOn { get { return Strings.GetString("_AddinOn"); } }
        internal static string _AddinOff { get { return Strings.GetString("_AddinOff"); } }
        internal static string _InUse { get { return Strings.GetString("_InUse"); } }
        internal static string _NotInUse { get { return Strings.GetString("_NotInUse"); } }
        internal static string _ManageProjectsTitle { get { return Strings.GetString("_ManageProjectsTitle"); } }
        internal static string _ManageProjectsContent { get { return Strings.GetString("_ManageProjectsContent"); } }
    }
}
