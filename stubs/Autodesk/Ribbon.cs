// Stand-in for the AutoCAD Plant 3D host (Autodesk.Windows): the ribbon, held in memory.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        /// <summary>
        /// Always present in this stub, whereas in AutoCAD it is null until the ribbon has been
        /// created.
        /// </summary>
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public enum RibbonItemSize { Standard, Large }

    public class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();

        public RibbonTab FindTab(string id) { return Tabs.FirstOrDefault(t => t.Id == id); }

        /// <summary>Finds a panel of any tab by its UID.</summary>
        public RibbonPanel FindPanel(string id, bool highlight)
        {
            return Tabs.SelectMany(t => t.Panels).FirstOrDefault(p => p.UID == id);
        }
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();

        /// <summary>Finds an item of any panel, rows included, by its Id.</summary>
        public RibbonItem FindItem(string id)
        {
            return Panels.Where(p => p.Source != null).Select(p => p.Source.FindItem(id)).FirstOrDefault(i => i != null);
        }
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
        public string SourceId { get; set; }
        public string UID { get; set; }
    }

    public class RibbonItemCollection : Collection<RibbonItem>
    {
        internal RibbonItem Find(string id)
        {
            foreach (RibbonItem item in this)
            {
                if (item.Id == id) return item;
                RibbonRowPanel row = item as RibbonRowPanel;
                RibbonItem found = row == null ? null : row.Items.Find(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class RibbonPanelSource
    {
        public string Title { get; set; }
        public string UID { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public RibbonItem FindItem(string id) { return Items.Find(id); }
    }

    /// <summary>A ribbon item. Its WPF values are held as object, so items load where WPF does not.</summary>
    public class RibbonItem
    {
        object _orientation, _image, _largeImage;

        public string Id { get; set; }
        public string Text { get; set; }
        public object ToolTip { get; set; }
        public RibbonItemSize Size { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowText { get; set; }
        public Orientation Orientation { get { return _orientation == null ? Orientation.Horizontal : (Orientation)_orientation; } set { _orientation = value; } }
        public ImageSource Image { get { return (ImageSource)_image; } set { _image = value; } }
        public ImageSource LargeImage { get { return (ImageSource)_largeImage; } set { _largeImage = value; } }
        public Uri HelpSource { get; set; }
        public string HelpTopic { get; set; }
        public bool IsEnabled { get; set; } = true;
    }

    public class RibbonButton : RibbonItem
    {
        /// <summary>Run with the button as parameter when the button is clicked.</summary>
        public ICommand CommandHandler { get; set; }
    }

    public class RibbonToggleButton : RibbonButton
    {
        public bool IsChecked { get; set; }
    }

    public class RibbonRowPanel : RibbonItem
    {
        public bool IsTopJustified { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public class RibbonSeparator : RibbonItem { }

    public class RibbonRowBreak : RibbonItem { }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public Uri HelpSource { get; set; }
        public string HelpTopic { get; set; }
    }
}
