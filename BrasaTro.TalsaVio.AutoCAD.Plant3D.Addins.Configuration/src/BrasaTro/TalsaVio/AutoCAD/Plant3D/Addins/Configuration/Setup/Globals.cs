// Registry location (under HKEY_CURRENT_USER) where the setup records the network configuration cache.
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Configuration.Setup
{
   internal static class Globals
   {
      internal const string BASE_PRODUCT_SETTINGS_ROOT = @"Software\BrasaTro\PlantDesign.ECM";
      internal const string BASE_PRODUCT_SETTINGS_KEY_PLANT3D = "Plant3D";
   }
}
