// Stand-in for the Xceed DataGrid members ManageProjects uses: current item, edit state (fields without a setter are read-only), selection changing, column titles, views.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;
using TableView = Xceed.Wpf.DataGrid.Views.TableView;

namespace Xceed.Wpf.DataGrid
{
    public partial class DataGridControl
    {
        // Raised just before SelectionChanged, while the handlers still hold the item being left.
        static DataGridControl()
        {
            EventManager.RegisterClassHandler(typeof(DataGridControl), Selector.SelectionChangedEvent, new SelectionChangedEventHandler((s, e) =>
            {
                DataGridControl grid = (DataGridControl)s;
                if (e.OriginalSource == grid && grid.SelectionChanging != null)
                    grid.SelectionChanging(grid, new DataGridSelectionChangingEventArgs());
            }));
        }

        public event EventHandler<DataGridSelectionChangingEventArgs> SelectionChanging;

        public object GlobalCurrentItem { get { return CurrentItem; } }

        public bool IsBeingEdited { get; private set; }

        public ViewBase View { get; set; } = new TableView();

        public void EndEdit()
        {
            CommitEdit(DataGridEditingUnit.Row, true);
        }

        protected override void OnBeginningEdit(DataGridBeginningEditEventArgs e)
        {
            // A cell whose field has no setter stays read-only.
            Column column = e.Column as Column;
            if (column != null && column.FieldName != null)
            {
                PropertyDescriptor field = TypeDescriptor.GetProperties(e.Row.Item)[column.FieldName];
                if (field == null || field.IsReadOnly)
                    e.Cancel = true;
            }
            base.OnBeginningEdit(e);
            IsBeingEdited = !e.Cancel;
        }

        protected override void OnRowEditEnding(DataGridRowEditEndingEventArgs e)
        {
            base.OnRowEditEnding(e);
            IsBeingEdited = false;
        }
    }

    public partial class Column
    {
        public event EventHandler Changed;

        public string Title
        {
            get { return Header as string; }
            set
            {
                Header = value;
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
            }
        }
    }

    public class DataGridSelectionChangingEventArgs : EventArgs
    {
    }

    public class Cell : ContentControl
    {
    }

    public class ColumnManagerRow : Control
    {
    }
}

namespace Xceed.Wpf.DataGrid.Views
{
    public class ViewBase
    {
        public bool UseDefaultHeadersFooters { get; set; } = true;

        public ObservableCollection<DataTemplate> FixedHeaders { get; } = new ObservableCollection<DataTemplate>();
    }

    public class TableView : ViewBase
    {
    }
}
