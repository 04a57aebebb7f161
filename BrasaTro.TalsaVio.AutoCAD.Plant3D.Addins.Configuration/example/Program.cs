// Runs the configuration installer as InstallUtil does: Install, then Commit with /Network=<arg, default Yes>.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Configuration.Setup;
using Microsoft.Win32;

static class Program
{
   static void Main(string[] args)
   {
      // Without the setup's environment, a temp folder holds the log and the local and network folders.
      if (Environment.GetEnvironmentVariable("BrasaTro_COMMON_LOCAL") == null)
      {
         string dir = Path.Combine(Path.GetTempPath(), "BrasaTroSetupExample") + Path.DirectorySeparatorChar;
         Environment.SetEnvironmentVariable("SystemDrive", dir);
         Environment.SetEnvironmentVariable("BrasaTro_COMMON_LOCAL", dir + "local" + Path.DirectorySeparatorChar);
         Environment.SetEnvironmentVariable("BrasaTro_COMMON_NETWORK", dir + "network");
         foreach (string name in new[] { "DBConfigCache.config", "CMSPlant3DConfigCache.config" })
         {
            string local = Environment.GetEnvironmentVariable("BrasaTro_COMMON_LOCAL") + @"BrasaTro\PlantDesign.ECM\CL\Plant3D\2002\" + name;
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), local, true);
         }
      }
      ConfigurationSetupInstaller installer = new ConfigurationSetupInstaller();
      // InstallUtil parses "/Network=Yes" into Parameters["network"]; Mono's InstallContext mis-parses it, so it is set here.
      installer.Context = new InstallContext(null, new string[0]);
      installer.Context.Parameters["Network"] = args.Length > 0 ? args[0] : "Yes";
      IDictionary savedState = new Hashtable();
      installer.Install(savedState);
      installer.Commit(savedState);
      string network = Environment.GetEnvironmentVariable("BrasaTro_COMMON_NETWORK") + @"\BrasaTro\PlantDesign.ECM\Plant3D\2002\";
      Console.WriteLine("Network copies: " + File.Exists(network + "DBConfigCache.config") + ", " + File.Exists(network + "CMSPlant3DConfigCache.config"));
      Console.WriteLine("Registry value: " + Registry.GetValue(@"HKEY_CURRENT_USER\Software\BrasaTro\PlantDesign.ECM", "Plant3D", "(none)"));
      Console.WriteLine("Log: " + Environment.GetEnvironmentVariable("SystemDrive") + "\\Plant3DConfigurationSetup.log");
   }
}
