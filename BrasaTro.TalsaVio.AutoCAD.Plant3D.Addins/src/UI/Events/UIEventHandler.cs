/*
 * Internal delegate for UI handlers that take a sender and UIEventArgs and return void.
 */
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events
{
    internal delegate void UIEventHandler(object sender, UIEventArgs e);
}
