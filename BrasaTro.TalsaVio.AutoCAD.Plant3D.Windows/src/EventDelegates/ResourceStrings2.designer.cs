namespace EventDelegates {
    
    
    /// <summary>
    ///Löst eine stark typisierte Ressourcensuche aus, die nach lokalisierten Zeichenfolgen usw. suchen soll.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceStrings2 {
        internal static string ResourceText1 = ResourceStrings.ReadInternedString(14937);
        internal static string ResourceText2 = ResourceStrings.ReadInternedString(15069);
        internal static string ResourceText3 = ResourceStrings.ReadInternedString(15138);
        internal static string ResourceText4 = ResourceStrings.ReadInternedString(15420);
        internal static string ResourceText5 = ResourceStrings.ReadInternedString(15451);
        internal static string ResourceText6 = ResourceStrings.ReadInternedString(15510);
        internal static string ResourceText7 = ResourceStrings.ReadInternedString(15581);
        internal static string ResourceText8 = ResourceStrings.ReadInternedString(14202);
        internal static string ResourceText9 = ResourceStrings.ReadInternedString(15594);
        internal static string ResourceText10 = ResourceStrings.ReadInternedString(15605);
        internal static string ResourceText11 = ResourceStrings.ReadInternedString(15668);
        internal static string ResourceText12 = ResourceStrings.ReadInternedString(15741);
        internal static string ResourceText13 = ResourceStrings.ReadInternedString(15750);
        internal static string ResourceText14 = ResourceStrings.ReadInternedString(15811);
    }
}
