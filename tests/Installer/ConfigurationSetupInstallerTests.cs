/*
 * Drives ConfigurationSetupInstaller through Install and then Commit or Rollback in a throwaway
 * folder. The constructor points the SystemDrive, BrasaTro_COMMON_LOCAL and
 * BrasaTro_COMMON_NETWORK variables into that folder and seeds the local folder with both cache
 * files. The tests then check the network copies, the Plant3D registry value and the
 * DBConfigLocalString setting written into the local DBConfigCache.config. Dispose removes the
 * whole folder.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Configuration.Install;
using System.IO;
using System.Xml;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Configuration.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows;
using Microsoft.Win32;
using Xunit;

namespace BrasaTro.Tests.Installer
{
    public class ConfigurationSetupInstallerTests : IDisposable
    {
        /// <summary>
        /// A settings file that declares one client settings section holding DBConfigLocalString
        /// with an empty value, which Commit is expected to fill in.
        /// </summary>
        const string Section = "<configuration><configSections><sectionGroup name=\"Config\"><section name=\"PnP.Plant3D.Configuration.Settings\" type=\"System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" /></sectionGroup></configSections>"
            + "<Config><PnP.Plant3D.Configuration.Settings><setting name=\"DBConfigLocalString\" serializeAs=\"String\"><value></value></setting></PnP.Plant3D.Configuration.Settings></Config></configuration>";
        const string RegKey = @"HKEY_CURRENT_USER\Software\BrasaTro\PlantDesign.ECM";
        /// <summary>
        /// The trailing separator lets the paths below be built by plain string concatenation.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "Installer-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        readonly string local, network;

        public ConfigurationSetupInstallerTests()
        {
            Environment.SetEnvironmentVariable("SystemDrive", dir);
            Environment.SetEnvironmentVariable("BrasaTro_COMMON_LOCAL", dir + "local" + Path.DirectorySeparatorChar);
            Environment.SetEnvironmentVariable("BrasaTro_COMMON_NETWORK", dir + "network");
            // The local and network folders the installer is expected to read from and write to
            // under the redirected roots.
            local = dir + "local" + Path.DirectorySeparatorChar + @"BrasaTro\PlantDesign.ECM\CL\Plant3D\2002\";
            network = dir + "network" + @"\BrasaTro\PlantDesign.ECM\Plant3D\2002\";
            // Taking the directory of local + "x" yields the local folder itself, so this creates
            // it with all its parents.
            Directory.CreateDirectory(Path.GetDirectoryName(local + "x"));
            Directory.CreateDirectory(network);
            File.WriteAllText(local + "DBConfigCache.config", Section);
            File.WriteAllText(local + "CMSPlant3DConfigCache.config", "<configuration />");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static IDictionary Run(string networkParameter, bool commit)
        {
            ConfigurationSetupInstaller installer = new ConfigurationSetupInstaller();
            // No log file and no arguments are given, so Parameters starts empty and only the
            // "Network" entry set below is present.
            installer.Context = new InstallContext(null, new string[0]);
            if (networkParameter != null)
                installer.Context.Parameters["Network"] = networkParameter;
            // Install fills this dictionary, and the same instance must go to Commit or Rollback
            // so they see what Install recorded.
            IDictionary state = new Hashtable();
            installer.Install(state);
            if (commit)
                installer.Commit(state);
            else
                installer.Rollback(state);
            return state;
        }

        [Fact]
        public void Commit_with_network_copies_cache_files_and_writes_settings()
        {
            // With the network folder gone, Commit has to create it before it can copy the files
            // there.
            Directory.Delete(network, true);
            Run("Yes", true);
            Assert.Equal("<configuration />", File.ReadAllText(network + "CMSPlant3DConfigCache.config"));
            Assert.True(File.Exists(network + "DBConfigCache.config"));
            // A network install points the registry at the network copy of DBConfigCache.config.
            Assert.Equal(network + "DBConfigCache.config", Registry.GetValue(RegKey, "Plant3D", null));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(File.ReadAllText(local + "DBConfigCache.config"));
            // The local settings file now names the local CMSPlant3DConfigCache.config in place of
            // its empty value.
            Assert.Equal(local + "CMSPlant3DConfigCache.config", doc.SelectSingleNode("//setting[@name='DBConfigLocalString']/value").InnerText);
        }

        [Fact]
        public void Commit_without_network_leaves_registry_alone()
        {
            // A known value makes any write to the registry visible.
            Registry.SetValue(RegKey, "Plant3D", "unchanged");
            Run("No", true);
            Assert.True(File.Exists(network + "DBConfigCache.config"));
            Assert.Equal("unchanged", Registry.GetValue(RegKey, "Plant3D", null));
            // No Network parameter at all is local too.
            File.Delete(network + "DBConfigCache.config");
            // A null parameter leaves the "Network" key out entirely, and the result must match
            // "No".
            Run(null, true);
            Assert.True(File.Exists(network + "DBConfigCache.config"));
            Assert.Equal("unchanged", Registry.GetValue(RegKey, "Plant3D", null));
        }

        [Fact]
        public void Rollback_removes_network_copies_and_folder()
        {
            // The first run commits so the network copies exist; the second installs again and
            // rolls back, which must remove both copies and the folder but keep the local file.
            Run("Yes", true);
            Run("Yes", false);
            Assert.False(File.Exists(network + "DBConfigCache.config"));
            Assert.False(File.Exists(network + "CMSPlant3DConfigCache.config"));
            Assert.False(Directory.Exists(network));
            Assert.True(File.Exists(local + "DBConfigCache.config"));
        }

        [Fact]
        public void Settings_provider_has_no_earlier_version_to_read_or_upgrade()
        {
            GlobalSettingsProvider provider = new GlobalSettingsProvider();
            SettingsProperty property = new SettingsProperty("DBConfigLocalString");
            // GetPreviousVersion wraps the very property it was given, and the next line only has
            // to finish without throwing.
            Assert.Same(property, provider.GetPreviousVersion(null, property).Property);
            provider.Upgrade(null, new SettingsPropertyCollection());
        }
    }
}
