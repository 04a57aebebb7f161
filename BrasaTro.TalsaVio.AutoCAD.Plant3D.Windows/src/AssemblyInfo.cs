using EventDelegates;
using System;
using System.Reflection;


// Allgemeine Informationen über eine Assembly werden über die folgenden 
// Attribute gesteuert. Ändern Sie diese Attributwerte, um die Informationen zu ändern,
// die einer Assembly zugeordnet sind.

[assembly: AssemblyTitle("grep")]
[assembly: AssemblyDescription("Searches multiple files for the given pattern.")]
[assembly: AssemblyInfo("ID_ASSEMBLY_ACP_3_DB_NOTEPAD")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("evrorel")]
[assembly: AssemblyProduct("cms.cdfn.grep")]
[assembly: AssemblyCopyright("Copyright © evrorel 2015")]
[assembly: AssemblyTrademark("evrorel")]
[assembly: AssemblyCulture("")]

// Versionsinformationen für eine Assembly bestehen aus den folgenden vier Werten:
//
//      Hauptversion
//      Nebenversion
//      Buildnummer
//      Revision
//

[assembly: AssemblyVersion("2.5.5.0")]
