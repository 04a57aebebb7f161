// Stand-in for the AutoCAD Plant 3D host (Autodesk.AutoCAD.Windows): palette sets, held in memory.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Windows
{
    [Flags]
    public enum PaletteSetStyles { ShowPropertiesMenu = 2, ShowAutoHideButton = 4, ShowCloseButton = 8 }

    [Flags]
    public enum DockSides { None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000 }

    public class PaletteSetStateEventArgs : EventArgs
    {
    }

    /// <summary>A dockable window of named pages; its pages are WinForms controls.</summary>
    public class PaletteSet : IDisposable
    {
        readonly List<KeyValuePair<string, System.Windows.Forms.Control>> _palettes = new List<KeyValuePair<string, System.Windows.Forms.Control>>();

        public PaletteSet(string name, Guid toolId) { Text = name; }

        public PaletteSetStyles Style { get; set; }
        public System.Drawing.Icon Icon { get; set; }
        public string Text { get; set; }
        public bool Visible { get; set; }

        public void Add(string name, System.Windows.Forms.Control control)
        {
            _palettes.Add(new KeyValuePair<string, System.Windows.Forms.Control>(name, control));
        }

        public void Remove(int index) { _palettes.RemoveAt(index); }

        /// <summary>
        /// This stub only checks the index and shows the set, whereas AutoCAD also makes that page
        /// the active one.
        /// </summary>
        public void Activate(int index)
        {
            if (index < 0 || index >= _palettes.Count) throw new ArgumentOutOfRangeException(nameof(index));
            Visible = true;
        }

        public void Dispose()
        {
            Visible = false;
            _palettes.Clear();
        }
    }
}
