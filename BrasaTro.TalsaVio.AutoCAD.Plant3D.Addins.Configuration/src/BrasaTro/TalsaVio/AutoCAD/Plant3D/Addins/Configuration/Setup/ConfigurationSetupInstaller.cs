/*
 * Hooks the config setup into a .NET installer run. Commit refreshes the product ID and then calls
 * ConfigFactory.SetLocation with the "Network" parameter, and Rollback calls
 * ConfigFactory.DeleteConfigFiles.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;
using System.Management;
using EmbeddedResources;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Configuration.Setup
{
   [RunInstaller(true)]
   public class ConfigurationSetupInstaller : Installer
   {
      private System.ComponentModel.IContainer components;
      public ConfigurationSetupInstaller()
      {
         InitializeComponent();
      }

      internal static string DefaultText = "";
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }

         base.Dispose(disposing);
      }
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
      }
      /// <summary>
      /// Only refreshes Utilities.sID from Utilities.GetProductID and ignores any failure; no
      /// location is set here.
      /// </summary>
      public void SetNetworkLocation()
      {
         try
         {
            Utilities.sID = Utilities.GetProductID();
         }
         catch (Exception)
         {
         }
      }
      public override void Commit(IDictionary savedState)
      {
         try
         {
            // A failed product ID lookup is ignored, so the config files are still set up.
            Utilities.sID = Utilities.GetProductID();
         }
         catch (Exception)
         {
         }
         // Only the exact value "Yes" selects the networked setup; any other value, or none, is
         // treated as local.
         bool bIsLinked = base.Context.Parameters["Network"] == "Yes";
         // SetLocation logs its own errors, so base.Commit runs even when the setup step fails.
         ConfigFactory.SetLocation(bIsLinked);
         base.Commit(savedState);
      }
      public override void Install(IDictionary stateSaver)
      {
         base.Install(stateSaver);
      }
      public override void Rollback(IDictionary savedState)
      {
         // Exceptions from the deletes are not caught here and reach the installer before
         // base.Rollback runs.
         ConfigFactory.DeleteConfigFiles();
         base.Rollback(savedState);
      }
      public override void Uninstall(IDictionary savedState)
      {
         base.Uninstall(savedState);
      }
   }
}
