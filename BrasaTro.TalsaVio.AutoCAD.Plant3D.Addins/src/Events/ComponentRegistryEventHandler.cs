/*
 * Declares an internal delegate for handlers that take a sender and ComponentRegistryEventArgs and
 * return nothing.
 */
using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Events
{
    internal delegate void ComponentRegistryEventHandler(object sender, ComponentRegistryEventArgs EventArgs);
}
