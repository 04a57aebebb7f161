/*
 * Prepares the configuration cache files for the plant add-in setup and edits one setting inside
 * them. SetLocation builds local and network folder paths from the BrasaTro_COMMON_LOCAL and
 * BrasaTro_COMMON_NETWORK environment variables. It copies the two local config files to the
 * network folder when they are missing, can record the network DB config path in the registry, and
 * then calls WriteSetting. WriteSetting edits whichever file _exe names at that moment, so _exe is
 * shared state that the other two methods set before it is used. DeleteConfigFiles removes the
 * network copies and folder, and both it and SetLocation overwrite a log file at the system drive
 * root.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using System.Management;
using Microsoft.Win32;
using EmbeddedResources;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Configuration.Setup
{
   #region Public Class: ConfigFactory

   public static class ConfigFactory
   {
      /// <summary>
      /// Path of the config file that WriteSetting opens; SetLocation and DeleteConfigFiles set it,
      /// and it is empty until one of them runs.
      /// </summary>
      static string _exe = "";
      #region Private Methods

      /// <summary>
      /// Sets one named setting in a ClientSettingsSection under the "Config" section group of the
      /// file at _exe, then saves the file. If the group, section or key is missing it returns
      /// without saving, and any exception is shown in a message box instead of being thrown.
      /// </summary>
      private static void WriteSetting(string sSection, string key, object newValue)
      {
         try
         {
            ExeConfigurationFileMap map = new ExeConfigurationFileMap();
            map.ExeConfigFilename = _exe;
            // Get the application configuration file.
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

            // Retrieve the section you want to check for.
            ConfigurationSectionGroup sectionGroup = config.SectionGroups["Config"];

            // Get the AppSettingsSectionGroup that contains the AppSetting you want.
            if (sectionGroup == null)
               return;
            
            ClientSettingsSection setting = sectionGroup.Sections[sSection] as ClientSettingsSection;
            if (setting == null)
               return;
            
            // Retrieve the specific AppSetting from the Settings collection of the section.
            SettingElement appSetting = null;
            foreach (SettingElement element in setting.Settings)
            {
               if (element.Name == key)
               {
                  appSetting = element;
                  break;
               }
            }
            if (appSetting == null)
               return;
            //Modify its value.
            setting.Settings.Remove(appSetting);
            // The element is taken out, its XML text is replaced with newValue.ToString(), and it
            // is added back. A null newValue throws here, and that exception ends in the message
            // box.
            appSetting.Value.ValueXml.InnerText = newValue.ToString();
            setting.Settings.Add(appSetting);
            // Save the configuration.
            config.Save(ConfigurationSaveMode.Full);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message + Environment.NewLine + System.Reflection.Assembly.GetExecutingAssembly().Location + ".config");
         }
      }

      #endregion

      #region Public Methods
      public static void SetLocation(bool bIsNetwork)
      {
         // StreamWriter(path) overwrites any earlier log, so only the latest run's header and
         // error remain.
         string _log = Environment.GetEnvironmentVariable("SystemDrive") + "\\Plant3DConfigurationSetup.log";
         using (StreamWriter sw = new StreamWriter(_log))
         {
            sw.WriteLine("Plant3DConfigurationSetup" + Environment.NewLine);
            // No separator comes before "BrasaTro", so BrasaTro_COMMON_LOCAL must end with a
            // backslash. networkPathFormat adds its own.
            string localPathFormat = Environment.GetEnvironmentVariable("BrasaTro_COMMON_LOCAL") + @"BrasaTro\PlantDesign.ECM\CL\Plant3D\2002\{0}";
            string networkPathFormat = Environment.GetEnvironmentVariable("BrasaTro_COMMON_NETWORK") + @"\BrasaTro\PlantDesign.ECM\Plant3D\2002\{0}";
            string dbConfigFileName = "DBConfigCache.config";
            string cmsConfigFileName = "CMSPlant3DConfigCache.config";
            // For example, with BrasaTro_COMMON_LOCAL set to C:\Common\, localPath becomes
            // C:\Common\BrasaTro\PlantDesign.ECM\CL\Plant3D\2002\ and both config files sit in
            // that folder.
            string localPath = string.Format(localPathFormat, string.Empty);
            string networkPath = "";
            // _exe first names the network DB config copy, which is the target of the copy and the
            // value written to the registry.
            _exe = String.Format(networkPathFormat, dbConfigFileName);
            networkPath = String.Format(networkPathFormat, cmsConfigFileName);
            try
            {
               // check if it exists on local
               if (!Directory.Exists(localPath))
               {
                  Directory.CreateDirectory(localPath);
               }
               // and the network folder the copies go to
               if (!Directory.Exists(String.Format(networkPathFormat, string.Empty)))
               {
                  Directory.CreateDirectory(String.Format(networkPathFormat, string.Empty));
               }
               // Existing network copies are kept as they are. File.Copy throws if the local
               // source is missing, and that skips every later step.
               if (!File.Exists(_exe))
               {
                  File.Copy(String.Format(localPathFormat, dbConfigFileName), _exe);
               }
               if (!File.Exists(networkPath))
               {
                  File.Copy(String.Format(localPathFormat, cmsConfigFileName), networkPath);
               }
               if (bIsNetwork)//set EXE to locatio of network
               {
                  Utilities.WriteRegistryValue(Globals.BASE_PRODUCT_SETTINGS_ROOT, Globals.BASE_PRODUCT_SETTINGS_KEY_PLANT3D, _exe);
               }
               // Only after the registry write does _exe switch to the local DB config, so
               // WriteSetting edits the local file and stores the local CMS config path in
               // DBConfigLocalString.
               _exe = String.Format(localPathFormat, dbConfigFileName);
               WriteSetting("PnP.Plant3D.Configuration.Settings", "DBConfigLocalString", String.Format(localPathFormat, cmsConfigFileName));
            }
            catch (Exception exc)
            {
               // Any failure is written to the log and not rethrown, so the caller carries on.
               // Folders or copies made before the failure stay in place.
               sw.WriteLine(exc.Message + Environment.NewLine);
            }
         }
      }

      /// <summary>
      /// Deletes the network copies and then the network folder; the local source files stay.
      /// </summary>
      internal static void DeleteConfigFiles()
      {
         string _log = Environment.GetEnvironmentVariable("SystemDrive") + "\\Plant3DConfigurationSetup.log";
         // Unlike SetLocation, nothing here catches exceptions, so a failed delete reaches the
         // caller after the log header has been written.
         using (StreamWriter sw = new StreamWriter(_log))
         {
            sw.WriteLine("Plant3DConfigurationSetup" + Environment.NewLine);
            string localPathFormat = Environment.GetEnvironmentVariable("BrasaTro_COMMON_LOCAL") + @"BrasaTro\PlantDesign.ECM\CL\Plant3D\2002\{0}";
            string networkPathFormat = Environment.GetEnvironmentVariable("BrasaTro_COMMON_NETWORK") + @"\BrasaTro\PlantDesign.ECM\Plant3D\2002\{0}";
            string dbConfigFileName = "DBConfigCache.config";
            string cmsConfigFileName = "CMSPlant3DConfigCache.config";
            string localPath = string.Format(localPathFormat, string.Empty);
            string networkPath = string.Format(networkPathFormat, string.Empty);
            _exe = String.Format(networkPathFormat, dbConfigFileName);
            networkPath = String.Format(networkPathFormat, cmsConfigFileName);
            // Each file is deleted only if it is present, so a run after the copies are already
            // gone does not fail here.
            if (File.Exists(_exe))
               File.Delete(_exe);
            if (File.Exists(networkPath))
            {
               File.Delete(networkPath);
            }
            // now delete the network folder; Directory.Delete throws if it still holds other files
            networkPath = string.Format(networkPathFormat, string.Empty);
            if (Directory.Exists(networkPath))
            {
               Directory.Delete(networkPath);
            }
         }
      }

      #endregion
   }

   #endregion
}
