namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    /// <summary>
    /// Macro suffixes (V ends the command like Enter, T turns a name into its help text), icon file names (L16 small, I16 large) and macro label ids. The texts are in PP.resx.
    /// </summary>
    internal static class PP
    {
        private static readonly System.Resources.ResourceManager Strings = new System.Resources.ResourceManager("BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Strings.PP", typeof(PP).Assembly);

        internal static string V { get { return Strings.GetString("V"); } }
        internal static string T { get { return Strings.GetString("T"); } }
        internal static string DSL16 { get { return Strings.GetString("DSL16"); } }
        internal static string DSI16 { get { return Strings.GetString("DSI16"); } }
        internal static string SBL16 { get { return Strings.GetString("SBL16"); } }
        internal static string SBI16 { get { return Strings.GetString("SBI16"); } }
        internal static string AEL16 { get { return Strings.GetString("AEL16"); } }
        internal static string AEI16 { get { return Strings.GetString("AEI16"); } }
        internal static string HPL16 { get { return Strings.GetString("HPL16"); } }
        internal static string HPI16 { get { return Strings.GetString("HPI16"); } }
        internal static string MPL16 { get { return Strings.GetString("MPL16"); } }
        internal static string MPI16 { get { return Strings.GetString("MPI16"); } }
        internal static string CUL16 { get { return Strings.GetString("CUL16"); } }
        internal static string CUI16 { get { return Strings.GetString("CUI16"); } }
        internal static string REGL16 { get { return Strings.GetString("REGL16"); } }
        internal static string REGI16 { get { return Strings.GetString("REGI16"); } }
        internal static string ABL16 { get { return Strings.GetString("ABL16"); } }
        internal static string ABI16 { get { return Strings.GetString("ABI16"); } }
        internal static string APL16 { get { return Strings.GetString("APL16"); } }
        internal static string API16 { get { return Strings.GetString("API16"); } }
        internal static string PSPO { get { return Strings.GetString("PSPO"); } }
        internal static string SOLE { get { return Strings.GetString("SOLE"); } }
        internal static string AEDH { get { return Strings.GetString("AEDH"); } }
        internal static string UWHT { get { return Strings.GetString("UWHT"); } }
        internal static string MPSS { get { return Strings.GetString("MPSS"); } }
        internal static string HDHA { get { return Strings.GetString("HDHA"); } }
        internal static string ADTS { get { return Strings.GetString("ADTS"); } }
    }
}
