using System;
using System.Linq;
using Microsoft.Win32;
using Handlers;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    /// <summary>
    /// Handling to Registry
    /// </summary>
    static class RegistrySettings
    {
        /// <summary>
        /// Gets the registry information
        /// </summary>
        /// <param name="sKeyName">String value representing the registry registery key to look up</param>
        /// <param name="sField">String value representing the field to get from the registry</param>
        /// <returns>String value representing the value of the registry item looked up</returns>
        internal static string ReadRegistryValue(string sKeyName, string sField)
        {
            string sValue = null;
            string sVersion = null;
            RegistryKey rgKeyRibbon = null;
            try
            {
                // The version stored under the add-in's key forms part of the path of the ribbon
                // key opened next.
                sVersion = Registry.CurrentUser.OpenSubKey(StringTable.DecodeString(240) + sKeyName, false).GetValue(StringTable.DecodeString(293)).ToString();
                rgKeyRibbon = Registry.CurrentUser.OpenSubKey(StringTable.DecodeString(312) + sKeyName + StringTable.DecodeString(439) + sVersion, false);
                // A missing key or value makes OpenSubKey or GetValue return null, so the
                // dereference throws and the catch returns null.
                sValue = rgKeyRibbon.GetValue(sField).ToString();

                rgKeyRibbon.Close();
                rgKeyRibbon.Flush();
            }
            catch { return null; }
            return sValue;
        }
        /// <summary>
        /// Updates the registry with menu information
        /// </summary>
        /// <param name="sKeyName">String value representing the registry registery key to look up</param>
        /// <param name="MenuPath">String value representing the menu path to get from the registry</param>
        internal static void SaveAddinMenuInfo(string sKeyName, string MenuPath)
        {
            string sVersion = null;
            string sProgID = null;
            RegistryKey rgKeyCar = null;
            RegistryKey rgKeySetting = null;
            RegistryKey rgKeyRibbon = null;

            // There is no try/catch here, so a missing key or value throws to the caller.
            sVersion = Registry.CurrentUser.OpenSubKey(StringTable.DecodeString(240) + sKeyName, false).GetValue(StringTable.DecodeString(293)).ToString();
            // GetValue("") reads the key's default value, which supplies the ProgID.
            sProgID = Registry.CurrentUser.OpenSubKey(StringTable.DecodeString(240) + sKeyName + StringTable.DecodeString(439) + sVersion + StringTable.DecodeString(9294), false).GetValue("").ToString();

            // WE need to make sure that the entries are there
            rgKeyCar = Registry.CurrentUser.CreateSubKey(StringTable.DecodeString(459), RegistryKeyPermissionCheck.ReadWriteSubTree);
            // CreateSubKey opens a key that already exists, so repeated calls overwrite the values
            // instead of failing.
            rgKeySetting = Registry.CurrentUser.CreateSubKey(StringTable.DecodeString(9313), RegistryKeyPermissionCheck.ReadWriteSubTree);
            rgKeyRibbon = Registry.CurrentUser.CreateSubKey(StringTable.DecodeString(312) + sKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);

            rgKeyRibbon.SetValue(StringTable.DecodeString(293), sVersion);
            rgKeyRibbon.SetValue(StringTable.DecodeString(9438), MenuPath);
            rgKeyRibbon.SetValue(StringTable.DecodeString(9463), sProgID);
            // This path is built from the same pieces as the lookups above, so it stays in step
            // with sVersion and sProgID.
            rgKeyRibbon.SetValue(StringTable.DecodeString(9492), StringTable.DecodeString(240) + sKeyName + StringTable.DecodeString(439) + sVersion + StringTable.DecodeString(9525) + sProgID);

            rgKeyCar.Close();
            rgKeyRibbon.Flush();
        }
        /// <summary>
        /// Removes a registry entry for an add-on menu
        /// </summary>
        /// <param name="sKeyName">String value representing the registry registery key to look up</param>
        /// <param name="MenuPath">String value representing the menu path to get from the registry</param>
        internal static void DeleteAddinMenuInfo(string sKeyName, string MenuPath)
        {
        }
    }
}
