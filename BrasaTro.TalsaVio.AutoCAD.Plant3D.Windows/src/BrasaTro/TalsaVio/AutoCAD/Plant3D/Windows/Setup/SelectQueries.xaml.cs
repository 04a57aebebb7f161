/*
 * Dialog that lists the names returned by Connection.ShowAddinViews and, when OK is pressed, keeps
 * the selected names for the caller before it closes with a true DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using System.Collections.Specialized;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup
{
    public partial class SelectQueries : Window
    {
        StringCollection _scSelectedQueries = new StringCollection();
        public SelectQueries()
        {
            InitializeComponent();
        }

        public List<String> QueryList
        {
            // Queries the connection again on each read; nothing is cached.
            get { return Connection.ShowAddinViews(); }
        }
        public StringCollection SelectedQueries
        {
            get { return this._scSelectedQueries; }
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // A new collection replaces the old one, so SelectedQueries holds only the latest OK
            // choice and stays empty if the dialog closes any other way.
            _scSelectedQueries = new StringCollection();
            foreach(var str in lbxQueryList.SelectedItems)
                _scSelectedQueries.Add((string)str);
            DialogResult = true;
            Close();
        }
    }
}
