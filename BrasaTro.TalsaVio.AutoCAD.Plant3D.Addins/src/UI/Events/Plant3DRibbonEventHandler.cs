/*
 * Public delegate for handlers that take a sender and Plant3DRibbonEventArgs and return void.
 */
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Events;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events
{
    public delegate void Plant3DRibbonEventHandler(object sender, Plant3DRibbonEventArgs e);
}
