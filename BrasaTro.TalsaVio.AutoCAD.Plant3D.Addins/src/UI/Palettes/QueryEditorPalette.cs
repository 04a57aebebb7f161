/*
 * Hosts a WPF SQL editor inside a dockable AutoCAD palette set and routes the editor's requests to
 * the Plant3D `Connection` class. `AddPalette` attaches the editor once per palette name, wires
 * its events and toggles the palette's visibility. `RemovePalette` and `ActivatePalette` find
 * entries by name in `_PaletteSets`, whose indexes line up with the palette set's own palette
 * indexes. Select-query, object-list and definition requests fill the editor's views, and SQL
 * Server or SQLite errors are shown as text. When the editor closes, `OnQueryEditorClosed` fires
 * with the current visibility.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Configuration.Install;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Interface;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using System.Security;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;
using System.Collections.Concurrent;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Palettes
{
    /// <summary>
    /// Palette set hosting the SQL editor.
    /// </summary>
    public class QueryEditorPalette : Autodesk.AutoCAD.Windows.PaletteSet
    {
        /// <summary>
        /// Fixed id passed to the base constructor, which AutoCAD uses to identify this palette set
        /// and keep its settings between sessions.
        /// </summary>
        static Guid _guid = new Guid("4898FF94-D77A-4E4A-AA11-92504E18AA46");

        public event QueryEditorEventhandler OnQueryEditorVisibilityChanged;
        public event QueryEditorEventhandler OnQueryEditorClosed;
        /// <summary>
        /// Holds the theme while no editor is attached, so the value set before `AddPalette` is
        /// still applied to the editor later.
        /// </summary>
        bool _bUseDarkTheme = false;
        SQLEditor _SQLEditor;
        public ElementHost _SQLEditorHost;
        /// <summary>
        /// Entries are appended right after `this.Add` in `AddPalette`, so the list order matches
        /// the base palette order and a list index can be passed to `base.Remove` or
        /// `base.Activate`.
        /// </summary>
        private List<IPaletteSet> _PaletteSets = new List<IPaletteSet>();

        /// <summary>
        /// The constructor method. Construct the SQL editor palette.
        /// </summary>
        public QueryEditorPalette()
            : base("SQL Editor", _guid)
        {
            this.Style = PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton | PaletteSetStyles.ShowPropertiesMenu;
            this.Icon = BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties.Resources.SQLEditorIcon;
            this.Text = "SQL Editor";
        }

        public bool UseDarkTheme
        {
            // Reading `_SQLEditor` before any editor is attached throws, and the catch then falls
            // back to the stored field.
            get
            {
                try
                {
                    return _SQLEditor.UseDarkTheme;
                }
                catch
                {
                    return _bUseDarkTheme;
                }
            }
            // The field is always written, even without an editor, so `AddPalette` can copy the
            // value onto an editor attached later.
            set
            {
                if (_SQLEditor != null)
                {
                    _SQLEditor.UseDarkTheme = value;
                }
                _bUseDarkTheme = value;
            }
        }

        /// <summary>
        /// Needs `AddPalette` to have run first, because `_SQLEditor` is only assigned there. It
        /// reloads the editor with the active document's connection string.
        /// </summary>
        public void RefreshData()
        {
            _SQLEditor.Refresh(BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions.DocumentFunctions.ConnectionString);
        }

        public void AddPalette(IPaletteSet iPalette)
        {
            // The name match ignores case, so "SQL Editor" and "sql editor" count as the same
            // palette and the second one is not added.
            bool paletteExists = false;
            foreach (IPaletteSet p in _PaletteSets)
            {
                if (p.PaletteName.ToLower() == iPalette.PaletteName.ToLower())
                {
                    paletteExists = true;
                    break;
                }
            }

            if (!paletteExists)
            {
                // The passed palette must be an `SQLEditor`, otherwise this cast throws.
                _SQLEditor = (SQLEditor)iPalette;

                // `ElementHost` wraps the WPF editor so it can be added to the Windows Forms based
                // palette set.
                _SQLEditorHost = new ElementHost();
                _SQLEditor.OnClosed += new SQLEditorEventHandler(_SQLEditor_OnClosed);
                _SQLEditor.OnClosing += new SQLEditorEventHandler(_SQLEditor_OnClosing);
                _SQLEditor.OnDatabaseConnectionRequested += new SQLEditorEventHandler(_SQLEditor_OnDatabaseConnectionRequested);
                _SQLEditor.OnDatabaseDefinitionRequested += new SQLEditorEventHandler(_SQLEditor_OnDatabaseDefinitionRequested);
                _SQLEditor.OnDatabaseObjectListRequested += new SQLEditorEventHandler(_SQLEditor_OnDatabaseObjectListRequested);
                _SQLEditor.OnSelectQueryRequested += new SQLEditorEventHandler(_SQLEditor_OnSelectQueryRequested);
                _SQLEditorHost.VisibleChanged += new EventHandler(_SQLEditorHost_VisibleChanged);
                _SQLEditorHost.Child = _SQLEditor;
                this.Add("SQL Editor", _SQLEditorHost);

                _PaletteSets.Add(iPalette);
                // Gives the editor a back reference to the palette set that now hosts it.
                iPalette.PaletteSet = this;
            }
            // Runs even when the palette already exists, so a repeated call with the same name
            // only flips visibility: hidden becomes shown and shown becomes hidden. Any error here
            // is ignored.
            try
            {
                // The editor's own close button is hidden; the palette set's close button comes
                // from `Style`.
                _SQLEditor.CloseVisibility = Visibility.Collapsed;
                if (_SQLEditor.UseDarkTheme != this.UseDarkTheme) { _SQLEditor.UseDarkTheme = this.UseDarkTheme; }
                this.Visible = !this.Visible;
            }
            catch { }
        }

        private void _SQLEditorHost_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void QueryEditorPalette_StateChanged(object sender, PaletteSetStateEventArgs e)
        {
            try
            {
                _SQLEditor.ConnectionString = BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions.DocumentFunctions.ConnectionString;
            }
            catch { }
        }

        public void RemovePalette(string sPaletteName)
        {
            int palIndex = 0;
            // A do-while runs its body once, so this guard keeps index 0 from being read on an
            // empty list.
            if (_PaletteSets.Count == 0) { return; }
            do
            {
                // Upper-cased comparison makes the lookup ignore case; when no name matches, the
                // method returns without changing anything.
                if (_PaletteSets[palIndex].PaletteName.ToUpper() == sPaletteName.ToUpper())
                {
                    System.Windows.Forms.Control c = _PaletteSets[palIndex] as System.Windows.Forms.Control;
                    // Removing from the base and from the list at the same index keeps the two in
                    // step for later lookups.
                    base.Remove(palIndex);
                    _PaletteSets.RemoveAt(palIndex);
                    // c is null when the entry is not a Windows Forms control (the SQL editor is a
                    // WPF control); only a Windows Forms control is disposed here.
                    if (c != null)
                    {
                        c.Dispose();
                    }
                    if (_PaletteSets.Count == 0)
                    {
                        // With no palettes left, the palette set is hidden instead of being shown
                        // empty.
                        this.Visible = false;
                    }

                    return;
                }
                else
                {
                    palIndex++;
                }
            } while (palIndex < _PaletteSets.Count);
        }

        /// <summary>
        /// Same case-insensitive scan as `RemovePalette`; it brings the matching palette to the
        /// front and does nothing if there is no match.
        /// </summary>
        public void ActivatePalette(string paletteName)
        {
            int palIndex = 0;
            if (_PaletteSets.Count == 0) { return; }
            do
            {
                if (_PaletteSets[palIndex].PaletteName.ToUpper() == paletteName.ToUpper())
                {
                    base.Activate(palIndex);
                    return;
                }
                else
                {
                    palIndex++;
                }
            } while (palIndex < _PaletteSets.Count);
        }

        /// <summary>
        /// On success the results grid is filled and its tab selected. Only SQL Server and SQLite
        /// exceptions are caught; any other exception reaches the caller.
        /// </summary>
        private void _SQLEditor_OnSelectQueryRequested(object sender, SQLEditorEventArgs e)
        {
            try
            {
                // execute selejct query and show results
                _SQLEditor.QueryResultsView = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ExecuteQuery(e.SQLStatement);
                _SQLEditor.ActiveEditorControl.SetResultsTab(SelectedResultsTab.Results);
            }
            catch (SqlException ex)
            {
                _SQLEditor.ActiveEditorControl.ResultsMessage = "\nLine: " + ex.LineNumber.ToString() +
                    "\nMessage: " + ex.Message +
                    "\nNumber: " + ex.Number +
                    "\n";
                if (ex.InnerException != null) { _SQLEditor.ActiveEditorControl.ResultsMessage += ex.InnerException.Message; }
                _SQLEditor.ActiveEditorControl.SetResultsTab(SelectedResultsTab.ResultsMessage);
            }
            catch (SQLiteException ex)
            {
                _SQLEditor.ActiveEditorControl.ResultsMessage = "\n" + ex.Message + "\n";
                if (ex.InnerException != null) { _SQLEditor.ActiveEditorControl.ResultsMessage += ex.InnerException.Message; }
                _SQLEditor.ActiveEditorControl.SetResultsTab(SelectedResultsTab.ResultsMessage);
            }
        }

        private void _SQLEditor_OnDatabaseObjectListRequested(object sender, SQLEditorEventArgs e)
        {
            // The shared connection string is replaced only when the editor asks for a different
            // database.
            if (Connection.ConnectionString != e.ConnectionString)
            {
                Connection.ConnectionString = e.ConnectionString;
            }
            // For views, `FilterObjects` picks between the add-in's own views and all views. Any
            // other view type lists all tables, and the filter flag is ignored.
            if (e.ViewType == ObjectViewType.Views)
            {
                if (e.FilterObjects)
                {
                    _SQLEditor.DataObjectList = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ShowAddinViews();
                }
                else
                {
                    _SQLEditor.DataObjectList = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ShowAllViews();
                }
            }
            else
            {
                _SQLEditor.DataObjectList = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ShowAllTables();
            }
        }

        private void _SQLEditor_OnDatabaseDefinitionRequested(object sender, SQLEditorEventArgs e)
        {
            if (e.ViewType == ObjectViewType.Views)
            {
                // Views show their CREATE statement, while tables show a select statement built
                // from the name.
                _SQLEditor.TableDefinition = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.GetCreateStatement(e.DatabaseObjectName);
            }
            else
            {
                // Closing brackets in the name are doubled so the bracketed name stays whole; for
                // example, "a]b" becomes "[a]]b]".
                _SQLEditor.TableDefinition = "select * from [" + e.DatabaseObjectName.Replace("]", "]]") + "]";
            }
            // The object name is bracketed, so a name with spaces or reserved words still reads.
            // Errors from this query are not caught here.
            _SQLEditor.DatabaseObjectView = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ExecuteQuery("select * from [" + e.DatabaseObjectName.Replace("]", "]]") + "]");
        }

        private void _SQLEditor_OnDatabaseConnectionRequested(object sender, SQLEditorEventArgs e)
        {
        }

        private void _SQLEditor_OnClosing(object sender, SQLEditorEventArgs e)
        {
        }

        /// <summary>
        /// The event fires only when there are subscribers, and `Visible` reports the palette set's
        /// state at the moment the editor closed. Exceptions thrown by subscribers are ignored.
        /// </summary>
        private void _SQLEditor_OnClosed(object sender, SQLEditorEventArgs e)
        {
            try
            {
                QueryEditorEventArgs qee;
                if (OnQueryEditorClosed != null)
                {
                    qee = new QueryEditorEventArgs();
                    qee.Visible = this.Visible;
                    OnQueryEditorClosed(this, qee);
                }
            }
            catch { }
        }
    }
}
