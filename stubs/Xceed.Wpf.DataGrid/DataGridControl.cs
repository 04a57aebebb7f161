// Stand-in for the Xceed DataGrid for WPF (no registry serves it): the WPF DataGrid with Xceed's Columns (FieldName) and SelectionChanged.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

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
    }

    public partial class DataGridSelectionChangedEventArgs : EventArgs
    {
    }
}
