/*
 * Serves ribbon macro suffixes, icon file names and macro label ids by short key from one embedded
 * resource table. Each property calls ResourceManager.GetString on every read, so the text is
 * resolved against the current UI culture at that moment and is never cached here.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    /// <summary>
    /// Macro suffixes (CommandEnd ends the command like Enter, HelpSuffix turns a name into its help text), icon file names (16 small, 32 large) and macro label ids. The texts are in MacroStrings.resx, under their short keys.
    /// </summary>
    internal static class MacroStrings
    {
        /// <summary>
        /// The base name must match the embedded .resx's namespace-qualified name; a mismatch makes
        /// every property throw MissingManifestResourceException on first read.
        /// </summary>
        private static readonly System.Resources.ResourceManager Strings = new System.Resources.ResourceManager("BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Strings.MacroStrings", typeof(MacroStrings).Assembly);

        /// <summary>
        /// A key missing from an existing resource makes GetString return null rather than throw,
        /// so renaming a key in the .resx turns its property into null without an error.
        /// </summary>
        internal static string CommandEnd { get { return Strings.GetString("V"); } }
        internal static string HelpSuffix { get { return Strings.GetString("T"); } }
        /// <summary>
        /// Each icon size is its own key, so the small and large names of one button can be changed
        /// independently in the resource.
        /// </summary>
        internal static string SetupIcon16 { get { return Strings.GetString("DSL16"); } }
        internal static string SetupIcon32 { get { return Strings.GetString("DSI16"); } }
        internal static string SyncDatabaseIcon16 { get { return Strings.GetString("SBL16"); } }
        internal static string SyncDatabaseIcon32 { get { return Strings.GetString("SBI16"); } }
        internal static string SQLEditorIcon16 { get { return Strings.GetString("AEL16"); } }
        internal static string SQLEditorIcon32 { get { return Strings.GetString("AEI16"); } }
        internal static string HelpIcon16 { get { return Strings.GetString("HPL16"); } }
        internal static string HelpIcon32 { get { return Strings.GetString("HPI16"); } }
        internal static string ManageProjectsIcon16 { get { return Strings.GetString("MPL16"); } }
        internal static string ManageProjectsIcon32 { get { return Strings.GetString("MPI16"); } }
        internal static string CheckUpdatesIcon16 { get { return Strings.GetString("CUL16"); } }
        internal static string CheckUpdatesIcon32 { get { return Strings.GetString("CUI16"); } }
        internal static string RegisterIcon16 { get { return Strings.GetString("REGL16"); } }
        internal static string RegisterIcon32 { get { return Strings.GetString("REGI16"); } }
        internal static string AboutIcon16 { get { return Strings.GetString("ABL16"); } }
        internal static string AboutIcon32 { get { return Strings.GetString("ABI16"); } }
        internal static string ApplicationIcon16 { get { return Strings.GetString("APL16"); } }
        internal static string ApplicationIcon32 { get { return Strings.GetString("API16"); } }
        /// <summary>
        /// The label ids are looked up the same way as the icons; the property gives back whatever
        /// text the resource holds under these keys.
        /// </summary>
        internal static string SetupLabelId { get { return Strings.GetString("PSPO"); } }
        internal static string SyncDatabaseLabelId { get { return Strings.GetString("SOLE"); } }
        internal static string SQLEditorLabelId { get { return Strings.GetString("AEDH"); } }
        internal static string ManageLabelId { get { return Strings.GetString("UWHT"); } }
        internal static string ManageProjectsLabelId { get { return Strings.GetString("MPSS"); } }
        internal static string HelpLabelId { get { return Strings.GetString("HDHA"); } }
        internal static string AboutLabelId { get { return Strings.GetString("ADTS"); } }
    }
}
