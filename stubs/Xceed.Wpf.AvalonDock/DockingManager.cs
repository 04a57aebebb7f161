// Stand-in for Xceed AvalonDock (no registry serves it): the layout as WPF DockPanels and TabControls; panes neither float nor split.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>Shows its LayoutRoot as content.</summary>
    public partial class DockingManager : ContentControl
    {
    }
}

namespace Xceed.Wpf.AvalonDock.Layout
{
    public partial class LayoutRoot : Decorator
    {
    }

    /// <summary>Docks its panes side by side (Horizontal) or one above the other; the last pane fills the rest.</summary>
    public partial class LayoutPanel : DockPanel
    {
        public Orientation Orientation { get; set; }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // Orientation is read only when a child is added, so setting it later leaves earlier
            // children docked as they were, unlike AvalonDock, which lays them out again.
            if (visualAdded is UIElement)
                SetDock((UIElement)visualAdded, Orientation == Orientation.Horizontal ? Dock.Left : Dock.Top);
        }
    }

    /// <summary>A tab control whose tabs are its Children; while it has children one of them is selected.</summary>
    [ContentProperty("Children")]
    public abstract partial class LayoutPane : TabControl
    {
        protected LayoutPane()
        {
            Children = new ObservableCollection<LayoutContent>();
            Children.CollectionChanged += Children_CollectionChanged;
        }

        public ObservableCollection<LayoutContent> Children { get; }

        public int ChildrenCount
        {
            get { return Children.Count; }
        }

        public new LayoutContent SelectedContent
        {
            get { return SelectedItem as LayoutContent; }
        }

        public int SelectedContentIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
                Items.Clear();
            if (e.OldItems != null)
                foreach (LayoutContent content in e.OldItems)
                    Items.Remove(content);
            if (e.NewItems != null)
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    var content = (LayoutContent)e.NewItems[i];
                    content.Pane = this;
                    Items.Insert(e.NewStartingIndex + i, content);
                }
            if (SelectedIndex < 0 && Items.Count > 0)
                SelectedIndex = 0;
        }
    }

    public partial class LayoutDocumentPane : LayoutPane
    {
    }

    public partial class LayoutAnchorablePane : LayoutPane
    {
        private GridLength _dockWidth;

        public GridLength DockWidth
        {
            get { return _dockWidth; }
            set
            {
                _dockWidth = value;
                // Only an absolute width is applied, so a star or Auto DockWidth leaves the
                // DockPanel to size the pane, unlike AvalonDock, which gives a star width its
                // share of the space.
                Width = value.IsAbsolute ? value.Value : double.NaN;
            }
        }
    }

    /// <summary>A tab: Title is its header, IsActive selects it, Close removes it unless a Closing handler cancels.</summary>
    public abstract partial class LayoutContent : TabItem
    {
        public event EventHandler<CancelEventArgs> Closing;

        internal LayoutPane Pane { get; set; }

        public string Title
        {
            get { return Header as string; }
            set { Header = value; }
        }

        public string ContentId { get; set; }

        public bool CanClose { get; set; } = true;

        public bool IsActive
        {
            get { return Pane != null && Pane.SelectedItem == this; }
            set
            {
                // Setting false does nothing here, unlike AvalonDock, which then marks the content
                // inactive.
                if (value && Pane != null)
                    Pane.SelectedItem = this;
            }
        }

        public void Close()
        {
            var e = new CancelEventArgs();
            if (Closing != null)
                Closing(this, e);
            if (!e.Cancel && Pane != null)
                Pane.Children.Remove(this);
        }
    }

    public partial class LayoutDocument : LayoutContent
    {
        public event EventHandler IsSelectedChanged;

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            if (IsSelectedChanged != null)
                IsSelectedChanged(this, EventArgs.Empty);
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            if (IsSelectedChanged != null)
                IsSelectedChanged(this, EventArgs.Empty);
        }
    }

    public partial class LayoutAnchorable : LayoutContent
    {
    }
}
