/*
 * An event argument type that carries nothing beyond EventArgs. Its constructor only calls the
 * base.
 */
using System;

using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.DataLinks;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Events
{
    internal class ComponentRegistryEventArgs : EventArgs
    {
        public ComponentRegistryEventArgs() : base()
        {
        }
    }
}
