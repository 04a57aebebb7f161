// Stand-in for the Xceed DataGrid for WPF (no registry serves it): the WPF DataGrid with Xceed's Columns (FieldName, Title), SelectionChanged and SelectionChanging, current item, edit state (fields without a setter are read-only) and views.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;
using TableView = Xceed.Wpf.DataGrid.Views.TableView;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/datagrid", "Xceed.Wpf.DataGrid")]

namespace Xceed.Wpf.DataGrid
{
    public partial class DataGridControl : System.Windows.Controls.DataGrid
    {
        public DataGridControl()
        {
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            Columns = new ColumnCollection(base.Columns);
        }

        public new ColumnCollection Columns { get; }

        /// <summary>When true, binding a list makes one column per field of its items.</summary>
        public bool AutoCreateColumns { get; set; } = true;

        public new event EventHandler<DataGridSelectionChangedEventArgs> SelectionChanged;

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (!AutoCreateColumns)
                return;
            Columns.Clear();
            // Columns come only from an ITypedList source such as a DataView, so other lists leave
            // the grid with no columns, unlike Xceed's grid, which also makes columns from the
            // properties of the items' type.
            var typedList = newValue as ITypedList;
            if (typedList != null)
                foreach (PropertyDescriptor field in typedList.GetItemProperties(null))
                    Columns.Add(new Column { FieldName = field.Name });
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectionChanged != null)
                SelectionChanged(this, new DataGridSelectionChangedEventArgs());
        }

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

    /// <summary>The grid's columns; every change is made on the WPF grid's columns as well.</summary>
    public partial class ColumnCollection : Collection<Column>
    {
        private readonly ObservableCollection<DataGridColumn> _gridColumns;

        internal ColumnCollection(ObservableCollection<DataGridColumn> gridColumns)
        {
            _gridColumns = gridColumns;
        }

        protected override void InsertItem(int index, Column item)
        {
            base.InsertItem(index, item);
            _gridColumns.Insert(index, item);
        }

        protected override void SetItem(int index, Column item)
        {
            base.SetItem(index, item);
            _gridColumns[index] = item;
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _gridColumns.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _gridColumns.Clear();
        }
    }

    /// <summary>A text column showing the item's field named FieldName, headed by that name.</summary>
    public partial class Column : DataGridTextColumn
    {
        private string _fieldName;

        public string FieldName
        {
            get { return _fieldName; }
            set
            {
                _fieldName = value;
                Binding = new Binding(value);
                if (Header == null)
                    Header = value;
            }
        }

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

    public partial class DataGridSelectionChangedEventArgs : EventArgs
    {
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

        /// <summary>
        /// Templates added here, and the UseDefaultHeadersFooters setting, are never shown or used
        /// by this stub, unlike Xceed's views, which put the headers above the rows.
        /// </summary>
        public ObservableCollection<DataTemplate> FixedHeaders { get; } = new ObservableCollection<DataTemplate>();
    }

    public class TableView : ViewBase
    {
    }
}
