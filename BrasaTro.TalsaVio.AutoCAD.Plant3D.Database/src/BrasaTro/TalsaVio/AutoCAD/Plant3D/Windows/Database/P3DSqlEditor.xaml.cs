/*
 * A WPF window that hosts an SQL editor control and answers the control's request events through
 * the shared Connection, writing each answer back into a control property. Only the object-list
 * handler points Connection at a database, so the definition and query handlers use whichever
 * connection string it last applied. Select queries show their rows on the results tab, while SQL
 * Server and SQLite errors become text on the messages tab. The editor's closing event closes the
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.Data.SqlClient;

using BrasaTro.TalsaVio.Global.Controls.SQLEditor;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Database
{
    /// <summary>
    /// Interaction logic for P3DSqlEditor.xaml
    /// </summary>
    public partial class P3DSqlEditor : Window
    {
        #region Constructor(s)
        public P3DSqlEditor()
        {
            InitializeComponent();
        }
        #endregion Constructor(s)

        #region Custom Properties
        /// <summary>
        /// The getter and setter both go to the hosted control, so this window keeps no copy of the
        /// string.
        /// </summary>
        public string ConnectionString
        {
            get { return cmsSqlEditor.ConnectionString; }
            // The first tab gets the connection too, so selecting it again keeps it.
            set { cmsSqlEditor.ConnectionString = value; cmsSqlEditor.Refresh(value); }
        }

        public bool UseDarkTheme
        {
            get { return cmsSqlEditor.UseDarkTheme; }
            set { cmsSqlEditor.UseDarkTheme = value; }
        }

        #endregion Custom Properties

        #region Private Methods
        /// <summary>
        /// The body is empty, so the window does nothing when the control raises this event.
        /// </summary>
        private void cmsSqlEditor_OnDatabaseConnectionRequested(object sender, SQLEditorEventArgs e)
        {
            // This just forces a reconnection of the currently actively tab
            // so WE don't care about e.
        }

        private void cmsSqlEditor_OnDatabaseDefinitionRequested(object sender, SQLEditorEventArgs e)
        {
            // A view gets its create statement, and anything else gets a generated SELECT as its
            // definition text. The data preview below runs for both.
            if (e.ViewType == ObjectViewType.Views)
            {
                this.cmsSqlEditor.TableDefinition = Connection.GetCreateStatement(e.DatabaseObjectName);
            }
            else
            {
                // Closing brackets are doubled so a name cannot end the bracket early: a]b becomes
                // SELECT * FROM [a]]b].
                this.cmsSqlEditor.TableDefinition = "SELECT * FROM [" + e.DatabaseObjectName.Replace("]", "]]") + "]";
            }

            // The object name is bracketed, so a name with spaces or reserved words still reads.
            this.cmsSqlEditor.DatabaseObjectView = Connection.ExecuteQuery("SELECT * FROM [" + e.DatabaseObjectName.Replace("]", "]]") + "]");
        }

        private void cmsSqlEditor_OnDatabaseObjectListRequested(object sender, SQLEditorEventArgs e)
        {
            // The string is replaced only when the event carries a different one.
            if (Connection.ConnectionString != e.ConnectionString)
            {
                Connection.ConnectionString = e.ConnectionString;
            }

            if (e.ViewType == ObjectViewType.Views)
            {
                // FilterObjects narrows only views, to the add-in ones. Tables are always listed
                // in full.
                if (e.FilterObjects)
                {
                    this.cmsSqlEditor.DataObjectList = Connection.ShowAddinViews();
                }
                else
                {
                    this.cmsSqlEditor.DataObjectList = Connection.ShowAllViews();
                }
            }
            else
            {
                this.cmsSqlEditor.DataObjectList = Connection.ShowAllTables();
            }
        }

        private void cmsSqlEditor_OnSelectQueryRequested(object sender, SQLEditorEventArgs e)
        {
            try
            {
                // The results tab is selected only after the query returns. Exceptions other than
                // the two caught below leave this handler.
                this.cmsSqlEditor.QueryResultsView = Connection.ExecuteQuery(e.SQLStatement);
                this.cmsSqlEditor.ActiveEditorControl.SetResultsTab(SelectedResultsTab.Results);
            }
            catch (SqlException ex)
            {
                // SqlClient errors give the line within the batch and the server error number.
                this.cmsSqlEditor.ActiveEditorControl.ResultsMessage = "Error: (" + ex.LineNumber + ") " + ex.Message + " (" + ex.Number + ")" + Environment.NewLine;
                // The inner message follows the newline added above.
                if (ex.InnerException != null) this.cmsSqlEditor.ActiveEditorControl.ResultsMessage += ex.InnerException.Message;
                this.cmsSqlEditor.ActiveEditorControl.SetResultsTab(SelectedResultsTab.ResultsMessage);
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // SQLite errors show only the message, with no line or error number. Any inner
                // message runs on directly after the trailing space.
                this.cmsSqlEditor.ActiveEditorControl.ResultsMessage = "Error: (" + ex.Message + ") ";
                if (ex.InnerException != null) this.cmsSqlEditor.ActiveEditorControl.ResultsMessage += ex.InnerException.Message;
                this.cmsSqlEditor.ActiveEditorControl.SetResultsTab(SelectedResultsTab.ResultsMessage);
            }
        }

        private void cmsSqlEditor_OnClosing(object sender, SQLEditorEventArgs e)
        {
            this.Close();
        }
        #endregion Private Methods
    }
}
