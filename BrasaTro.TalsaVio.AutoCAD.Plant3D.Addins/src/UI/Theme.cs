/*
 * Lists two themes, Dark and Light, with fixed numeric values.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    public enum Theme
    {
        /// <summary>
        /// Dark is zero, so default(Theme) and any unset Theme field read as Dark.
        /// </summary>
        Dark = 0,
        Light = 1,
    }
}
