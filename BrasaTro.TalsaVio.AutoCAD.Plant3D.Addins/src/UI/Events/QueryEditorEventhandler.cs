/*
 * Public delegate for handlers that take a sender and QueryEditorEventArgs and return void.
 */
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI;


namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events
{
    public delegate void QueryEditorEventhandler(object sender, QueryEditorEventArgs e);
}
