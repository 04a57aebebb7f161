// Product ID lookup and registry writing used by the configuration setup.
using Microsoft.Win32;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Configuration.Setup
{
   internal static class Utilities
   {
      /// <summary>
      /// Starts as an empty string rather than null, so callers reading it before assignment get
      /// "".
      /// </summary>
      internal static string sID = "";
      internal static string GetProductID()
      {
         // Gives "" when the key exists but has no ProductId value; Registry.GetValue gives null
         // when the key itself is missing.
         return (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductId", "");
      }
      internal static void WriteRegistryValue(string keyPath, string valueName, string value)
      {
         // CreateSubKey opens the key under HKEY_CURRENT_USER, or creates it and any missing
         // parents; the using block closes the handle.
         using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(keyPath))
         {
            rk.SetValue(valueName, value);
         }
      }
   }
}
