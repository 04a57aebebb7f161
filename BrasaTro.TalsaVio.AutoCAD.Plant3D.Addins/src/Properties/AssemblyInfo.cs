using System.Reflection;
using System.Runtime.CompilerServices;

using Autodesk.AutoCAD.Runtime;

[assembly: AssemblyTitle("P3DNW for Autodesk Plant 3D 2015")]
[assembly: AssemblyCompany("BrasaTro LLC")]
[assembly: AssemblyProduct("Plant3D 3D Nwt to Plant3D Converter")]
[assembly: AssemblyCopyright("Copyright ©2018 BrasaTro LLC")]
[assembly: AssemblyVersion("2.5.0.0")]
[assembly: AssemblyFileVersion("2.5.0.0")]

// The host creates only MyPlugin as the add-in's application (ixvoNiaAddinRibbon also implements
// IExtensionApplication) and looks for commands only in MyCommands.
[assembly: ExtensionApplication(typeof(BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.MyPlugin))]
[assembly: CommandClass(typeof(BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.MyCommands))]

[assembly: InternalsVisibleTo("BrasaTro.Tests")]
