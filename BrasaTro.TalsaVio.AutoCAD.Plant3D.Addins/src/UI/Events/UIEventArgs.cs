/*
 * Internal event data holding one string, a menu folder path. The path is null until set, and only
 * code in this assembly can create the object or read the value.
 */
using System;
using System.Windows.Forms;


namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events
{
    internal class UIEventArgs : System.EventArgs
    {
        private string _menuFolder;

        internal string MenuFolder
        {
            get
            {
                return _menuFolder;
            }
            set
            {
                _menuFolder = value;
            }
        }

        internal UIEventArgs() : base()
        {
         }
    }
}
