/*
 * A WPF dialog that builds a database connection string from a chosen driver, a server or SQLite
 * file, an authentication mode and a database. All settings live on a shared Database object
 * (DriverName, ConnectionBuilder, ConnectionString). The form keeps typed SQL Server and SQLite
 * builders and assigns them to Database.ConnectionBuilder. The constructor sets the driver before
 * parsing the incoming string, and the Loaded handler then raises property changes in order so the
 * bindings fill the driver, server, database and security controls. Selection, credential and
 * browse handlers update the shared builder, and OK or Cancel sets DialogResult for the caller.
 */
using System;using System.Collections.Generic;using System.Data;
using System.Data.Odbc;using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;using System.Net.NetworkInformation;using System.Text;
using System.Windows;using System.Windows.Controls;using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;using System.Windows.Input;using System.Windows.Media;
using System.Windows.Media.Imaging;using System.Windows.Shapes;using System.ComponentModel;
using Microsoft.Win32; using BrasaTro.TalsaVio.Controls.Database.Core;

namespace BrasaTro.TalsaVio.Controls.Database.UI
{
    using BrasaTro.TalsaVio.Controls.Database.Functions;

    /// <summary>
    /// Interaction logic for frmDBConString.xaml
    /// </summary>
    public partial class frmDBConString : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Typed SQL Server builder, created by SetConnectionStringBuilder. It is kept so
        /// IntegratedSecurity, UserID and Password can be set on it before it is assigned to
        /// Database.ConnectionBuilder or turned into Database.ConnectionString.
        /// </summary>
        SqlConnectionStringBuilder _sqlServerbuilder;
        OdbcConnectionStringBuilder _odbcBuilder;
        /// <summary>
        /// SQLite builder. The DatabaseDriver setter creates it with pooling off when it is null,
        /// and either SetConnectionStringBuilder overload replaces it with a fresh one.
        /// </summary>
        SQLiteConnectionStringBuilder _sqliteBuilder;

        internal UDLEditorsCollection _Editors = new UDLEditorsCollection();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged so WPF bindings re-read the named property. Handlers and setters
        /// here often pass another property's name to refresh controls that depend on the value
        /// they just changed.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// True when the driver name contains "lite", so "SQLite" enables file selection and "SQL
        /// Server" does not. The DatabaseDriver setter raises a change for it when a SQLite driver
        /// is chosen.
        /// </summary>
        public bool EnableFileSelection
        {
            get
            {
                return (DatabaseDriver.ToLower().Contains("lite"));
            }
        }

        /// <summary>
        /// Only builds the XAML. DatabaseDriver then reads whatever driver Database.DriverName
        /// already holds.
        /// </summary>
        public frmDBConString()
        {
            InitializeComponent();
        }

        /// <param name="sDriverName"></param>
        /// <param name="sConnectionString"></param>
        /// <param name="sDatabaseFilter"></param>
        public frmDBConString(string sDriverName,
            string sConnectionString, string sDatabaseFilter)
        {
            try
            {
                InitializeComponent();
                try
                {
                    // Assigning DatabaseDriver runs its setter, which stores Database.DriverName
                    // and enables the controls and builder for that driver.
                    DatabaseDriver = sDriverName;
                    DatabaseFilter = sDatabaseFilter;
                    // The string is parsed after the driver is assigned, so
                    // SetConnectionStringBuilder branches on this driver.
                    if (!String.IsNullOrEmpty(sConnectionString))
                    {
                        SetConnectionStringBuilder(sConnectionString);
                    }
                    // Every driver whose name lacks "sqlite" starts with Windows authentication.
                    // For example, "SQL Server" ends up with IntegratedSecurity true, overriding
                    // the false set by the DatabaseDriver setter, and UseSQLSecurity is raised
                    // along with it.
                    if (!DatabaseDriver.ToLower().Contains("sqlite"))
                    {
                        UseIntegratedSecurity = true;

                    }
                }
                catch { }
                // Pushes the bound driver into the combo so it shows the assigned driver. This
                // still runs when the inner block failed, because that inner catch swallows the
                // error.
                cboDataSource.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
            }
            catch (SqlException) { }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs when the user, or the Loaded handler, picks a driver. It copies the choice into
        /// Database.DriverName and enables server controls only for non-SQLite drivers. It then
        /// rebuilds the builder for the new driver and refreshes the server bindings, showing a
        /// wait cursor meanwhile.
        /// </summary>
        private void cboDataSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Cursor = Cursors.Wait;

            // A null selection makes ToString throw, so the driver already in DatabaseDriver is
            // kept.
            try
            { Database.DriverName = cboDataSource.SelectedValue.ToString(); }
            catch { Database.DriverName = DatabaseDriver; }

            if (cboDataSource.SelectedValue.ToString().ToLower().Contains("sqlite"))
            {
                // The null check covers the handler firing before the stpUseServer field has been
                // assigned.
                if (stpUseServer != null)
                {
                    stpUseServer.IsEnabled = false;
                }
            }
            else
            {
                if (stpUseServer != null)
                {
                    stpUseServer.IsEnabled = true;
                }
            }

            // With no connection string yet, a blank builder is made and SQL Server defaults to
            // Windows authentication. An existing string is reparsed so the builder type follows
            // the newly selected driver.
            if (String.IsNullOrEmpty(ConnectionString))
            {
                SetConnectionStringBuilder();
                if (_sqlServerbuilder != null)
                {
                    _sqlServerbuilder.IntegratedSecurity = true;
                }
            }
            else
            {
                SetConnectionStringBuilder(ConnectionString);
            }

            try
            {
                // ItemsSource is refreshed before SelectedValue so the server list exists before
                // the current server is matched against it.
                acbServerName.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                acbServerName.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
            }
            catch { }

            // The ServerName getter fills an empty data source with the first entry of ServerList,
            // so raising it here also seeds a default server.
            try { NotifyPropertyChanged("ServerName"); }
            catch { }

            Cursor = Cursors.Arrow;
        }

        private void acbServerName_Populating(object sender, PopulatingEventArgs e)
        {
        }

        private void acbServerName_TextChanged(object sender, RoutedEventArgs e)
        {
        }

        private void acbServerName_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void acbServerName_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The order matters. Driver and server bindings come first, then a default driver, then
        /// the database list and its selection, then the security radios, so each step reads values
        /// set by the one before.
        /// </summary>
        private void wnConnectionString_Loaded(object sender, RoutedEventArgs e)
        {
            Cursor = Cursors.Wait;
         
            NotifyPropertyChanged("DatabaseDriver");
            NotifyPropertyChanged("ServerName");

            try
            {
                if (cboDataSource.SelectedIndex == -1)
                {
                    // If no driver matched, the first one is selected. Its SelectionChanged
                    // handler then sets up the connection string builder.
                    cboDataSource.SelectedIndex = 0;
                }
            }
            catch { }

            // Raised after the driver is settled so the list is queried with the final builder.
            // Reading DatabaseList also clears DatabaseName.
            NotifyPropertyChanged("DatabaseList");

            try
            {
                if (cboSelectDatabase.SelectedIndex == -1)
                {
                    // Picking the first database raises cboSelectDatabase_SelectionChanged, which
                    // for SQL Server writes that name into InitialCatalog.
                    cboSelectDatabase.SelectedIndex = 0;
                }
            }
            catch { }

            // Raised last so the radio buttons reflect the IntegratedSecurity value of the builder
            // that now exists.
            NotifyPropertyChanged("UseIntegratedSecurity");
            NotifyPropertyChanged("UseSQLSecurity");

            Cursor = Cursors.Arrow;
        }

        private void acbServerName_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void acbServerName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// For SQL Server the chosen database becomes the initial catalog. Other recognised drivers
        /// only reload the server suggestions from the user settings lists. Any exception, such as
        /// a null selection, is swallowed.
        /// </summary>
        private void cboSelectDatabase_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // This is an exact match, so "SQL Server" writes the catalog but "SQL Server
                // Compact" does not. That name also matches none of the branches below, so nothing
                // changes for it.
                if (Database.DriverName.ToLower() == "sql server")
                {
                    Database.ConnectionBuilder.InitialCatalog = cboSelectDatabase.SelectedValue.ToString();
                }
                else if (Database.DriverName.ToLower().Contains("oracle"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListOracle;
                }
                else if (Database.DriverName.ToLower().Contains("firebird"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListFirebird;
                }
                else if (Database.DriverName.ToLower().Contains("mysql"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListMySQL;
                }
                else if (Database.DriverName.ToLower().Contains("postgre"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListPostgre;
                }
                else if (Database.DriverName.ToLower().Contains("sqlite"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListSQLLite;
                }
            }
            catch { }
        }

        /// <summary>
        /// Re-reads DatabaseList, which queries Database.DatabaseList with the current builder and
        /// clears the selected database name.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        { cboSelectDatabase.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget(); }

        /// <summary>
        /// Selecting Windows authentication turns on integrated security for SQL Server and stores
        /// the resulting string in Database.ConnectionString. Other drivers only reload the server
        /// suggestions. The database list is refreshed in both cases.
        /// </summary>
        private void rbtWinAuth_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
            if (Database.DriverName.ToLower() == "sql server")
            {
                _sqlServerbuilder.IntegratedSecurity = true;
                // The credentials are blanked so they are left out of the string generated with
                // integrated security.
                _sqlServerbuilder.UserID = "";
                _sqlServerbuilder.Password = "";
                Database.ConnectionString = _sqlServerbuilder.ConnectionString;
            }
            else if(!Database.DriverName.ToLower().Contains("sql server") || !Database.DriverName.ToLower().Contains("compact"))
            {
                if (Database.DriverName.ToLower().Contains("oracle"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListOracle;
                }
                else if (Database.DriverName.ToLower().Contains("firebird"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListFirebird;
                }
                else if (Database.DriverName.ToLower().Contains("mysql"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListMySQL;
                }
                else if (Database.DriverName.ToLower().Contains("postgre"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListPostgre;
                }
                else if (Database.DriverName.ToLower().Contains("sqlite"))
                {
                    acbServerName.ItemsSource = Properties.Settings.Default.ServerListSQLLite;
                }
            }
            cboSelectDatabase.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            }
            catch { }
        }

        /// <summary>
        /// Leaving Windows authentication applies the typed user name and password through
        /// LoginToDatabase.
        /// </summary>
        private void rbtWinAuth_Unchecked(object sender, RoutedEventArgs e)
        { LoginToDatabase(); }

        private void btTestConn_Click(object sender, RoutedEventArgs e)
        {
            // Shows the text returned by Database.TestConnection as an information box on the
            // default desktop.
            MessageBox.Show(Database.TestConnection(), "Test Database Connection", MessageBoxButton.OK,
                MessageBoxImage.Information, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
        }

        /// <summary>
        /// A caller that showed the dialog modally reads DialogResult to decide whether to keep
        /// ConnectionString.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
        { DialogResult = true; Close();  }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        { DialogResult = false; Close();  }

        private void tbUserID_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void tbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Credentials are applied when a box loses focus, not on every keystroke, so the database
        /// list is re-queried once per edit.
        /// </summary>
        private void tbUserID_LostFocus(object sender, RoutedEventArgs e)
        { LoginToDatabase(); }

        private void tbPassword_LostFocus(object sender, RoutedEventArgs e)
        { LoginToDatabase(); }

        /// <summary>
        /// Lets the user choose a SQLite file. The path goes into the text box and the shared
        /// builder's DataSource, with pooling off. Because it bypasses DatabaseFile, the path is
        /// not saved to user settings here.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofdSQLLite = new OpenFileDialog();
            ofdSQLLite.AddExtension = true;
            ofdSQLLite.DefaultExt = ".dcf";
            ofdSQLLite.Filter = "SQLite Databases (*.dcf)|*.dcf|All Files (*.*)|*.*";
            ofdSQLLite.FilterIndex = 0;
            ofdSQLLite.Multiselect = false;
            ofdSQLLite.Title = "Connect to SQLite Database.";

            if ((bool)ofdSQLLite.ShowDialog())
            {
                tbFileName.Text = ofdSQLLite.FileName;
                Database.ConnectionBuilder.Pooling = false;
                Database.ConnectionBuilder.DataSource = ofdSQLLite.FileName;
            }
        }

        #region private bool LoginToDatabase()
        /// <summary>
        /// Applies SQL authentication. For SQL Server it turns integrated security off and writes
        /// the builder only when both user ID and password are non-empty. Otherwise it returns at
        /// once, skipping the database list refresh. Other drivers reload the server suggestions.
        /// The result is false on every path, and the callers here discard it.
        /// </summary>
        private bool LoginToDatabase()
        {
            bool bAuthenticated = false;
            try
            {


                if (Database.DriverName.ToLower() == "sql server")
                {
                    _sqlServerbuilder.IntegratedSecurity = false;
                    // For example, user "sa" with an empty password leaves IntegratedSecurity
                    // false on the builder while the previously stored user and password remain.
                    if (!string.IsNullOrEmpty(tbUserID.Text) && !string.IsNullOrEmpty(tbPassword.Password))
                    {
                        _sqlServerbuilder.UserID = tbUserID.Text;
                        _sqlServerbuilder.Password = tbPassword.Password;
                        Database.ConnectionBuilder = _sqlServerbuilder;
                    }
                    else
                        return bAuthenticated;
                }
                else if (!Database.DriverName.ToLower().Contains("sql server") || !Database.DriverName.ToLower().Contains("compact"))
                {
                    if (Database.DriverName.ToLower().Contains("oracle"))
                    {
                        acbServerName.ItemsSource = Properties.Settings.Default.ServerListOracle;
                    }
                    else if (Database.DriverName.ToLower().Contains("firebird"))
                    {
                        acbServerName.ItemsSource = Properties.Settings.Default.ServerListFirebird;
                    }
                    else if (Database.DriverName.ToLower().Contains("mysql"))
                    {
                        acbServerName.ItemsSource = Properties.Settings.Default.ServerListMySQL;
                    }
                    else if (Database.DriverName.ToLower().Contains("postgre"))
                    {
                        acbServerName.ItemsSource = Properties.Settings.Default.ServerListPostgre;
                    }
                    else if (Database.DriverName.ToLower().Contains("sqlite"))
                    {
                        acbServerName.ItemsSource = Properties.Settings.Default.ServerListSQLLite;
                    }
                }
                // The database list is refreshed only after the credentials are in the builder, so
                // the query uses them.
                cboSelectDatabase.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            }
            catch { }

            return bAuthenticated;
        }
        #endregion private bool LoginToDatabase()

        #region public List<string> ServerList
        /// <summary>
        /// Passes through Database.ServerList. The ServerName getter takes its first entry as the
        /// default server.
        /// </summary>
        public List<string> ServerList
        { get { return Database.ServerList; } }
        #endregion public List<string> ServerList

        #region public List<string> DatabaseList
        /// <summary>
        /// Returns an empty list unless both a connection string and a data source are set.
        /// Otherwise it asks Database for the names matching DatabaseFilter. Every read also clears
        /// DatabaseName, so refreshing this binding resets the selected catalog.
        /// </summary>
        public List<string> DatabaseList
        {
            get {
                List<string> dbList = new List<string>();
                if (!String.IsNullOrEmpty(ConnectionString) && !String.IsNullOrEmpty(Database.ConnectionBuilder.DataSource))
                {
                    dbList = Database.DatabaseList(DatabaseFilter);
                }
                DatabaseName = String.Empty;

                return dbList;
            }
        }
        #endregion public List<string> DatabaseList

        #region public List<string> DriverList
        public List<string> DriverList
        {
            get
            {
                return Database.DriverList;
            }
        }   
        #endregion public List<string> DriverList

        #region public string DatabaseDriver
        /// <summary>
        /// The getter returns an empty string when Database.DriverName throws. The setter stores
        /// the name, then configures the builder and controls for that driver. Any exception is
        /// swallowed, leaving later steps undone.
        /// </summary>
        public string DatabaseDriver
        {
            get 
            {
                try { return Database.DriverName; }
                catch { return ""; }
            }
            set
            {
                try
                {
                    Database.DriverName = value;
                    // This is an exact, case-insensitive match. SetConnectionStringBuilder, by
                    // contrast, uses Contains.
                    if (Database.DriverName.ToLower() == "sql server")
                    {
                        // A builder must exist before its properties are set, and
                        // SetConnectionStringBuilder makes a SqlConnectionStringBuilder because
                        // the name contains "sql server".
                        if (_sqlServerbuilder == null)
                        {
                            SetConnectionStringBuilder();
                        }
                        _sqlServerbuilder.IntegratedSecurity = false;
                        // The typed credentials are copied only when both boxes hold text.
                        // Otherwise the builder keeps whatever user and password it already had.
                        if (!string.IsNullOrEmpty(tbUserID.Text) && !string.IsNullOrEmpty(tbPassword.Password))
                        {
                            _sqlServerbuilder.UserID = tbUserID.Text;
                            _sqlServerbuilder.Password = tbPassword.Password;
                            Database.ConnectionString = _sqlServerbuilder.ConnectionString;
                        }
                        Database.ConnectionBuilder = _sqlServerbuilder;
                        // SQL Server picks its database from a server list, so database selection
                        // is enabled and file attach is disabled.
                        gbxSelectDatabase.IsEnabled = true;
                        gbxAttachDatabase.IsEnabled = false;
                        btTestConn.IsEnabled = true;
                    }
                    else if (!Database.DriverName.ToLower().Contains("sql server") || !Database.DriverName.ToLower().Contains("compact"))
                    {
                        if (Database.DriverName.ToLower().Contains("oracle"))
                        {
                            acbServerName.ItemsSource = Properties.Settings.Default.ServerListOracle;
                        }
                        else if (Database.DriverName.ToLower().Contains("firebird"))
                        {
                            acbServerName.ItemsSource = Properties.Settings.Default.ServerListFirebird;
                        }
                        else if (Database.DriverName.ToLower().Contains("mysql"))
                        {
                            acbServerName.ItemsSource = Properties.Settings.Default.ServerListMySQL;
                        }
                        else if (Database.DriverName.ToLower().Contains("postgre"))
                        {
                            acbServerName.ItemsSource = Properties.Settings.Default.ServerListPostgre;
                        }
                        else if (Database.DriverName.ToLower().Contains("sqlite"))
                        {
                            // The SQLite builder is created only once, with pooling off. Later
                            // selections reuse it and keep its DataSource.
                            if (_sqliteBuilder == null)
                            {
                                _sqliteBuilder = new SQLiteConnectionStringBuilder();
                                _sqliteBuilder.Pooling = false;
                                Database.ConnectionBuilder = _sqliteBuilder;
                            }
                            // SQLite works on a file, so the dialog switches to attach mode and
                            // disables server database selection.
                            rbAttachDatabase.IsChecked = true;
                            gbxSelectDatabase.IsEnabled = false;
                            gbxAttachDatabase.IsEnabled = true;
                            acbServerName.ItemsSource = Properties.Settings.Default.ServerListSQLLite;
                            // Assigning DatabaseFile also writes the value to the builder and
                            // saves it to user settings. A builder with no data source takes the
                            // remembered file instead.
                            DatabaseFile = String.IsNullOrEmpty(_sqliteBuilder.DataSource) ? DatabaseFile : _sqliteBuilder.DataSource;
                            PropertyChanged(this, new PropertyChangedEventArgs("EnableFileSelection"));
                            PropertyChanged(this, new PropertyChangedEventArgs("DatabaseFile"));
                            // The early return means SQLite never refreshes the database list
                            // binding.
                            return;
                        }
                    }
                    // SQL Server and the other drivers re-query the database list with the new
                    // settings.
                    cboSelectDatabase.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
               }
                catch { }
            }
        }
        #endregion public string DatabaseDriver

        #region public string DatabaseFilter
        /// <summary>
        /// Passed to Database.DatabaseList to filter the names it returns. The constructor sets it.
        /// </summary>
        public string DatabaseFilter { get; set; }
        #endregion public string DatabaseFilter

        #region public string DatabaseName
        /// <summary>
        /// Reads and writes InitialCatalog on the shared builder, with null stored as "". A failing
        /// read returns "" and a failing write is ignored.
        /// </summary>
        public string DatabaseName
        {
            get {
                try
                { return Database.ConnectionBuilder.InitialCatalog; }
                catch { return ""; }
            }
            set
            {
                try
                {
                    Database.ConnectionBuilder.InitialCatalog = (string.IsNullOrEmpty(value)) ? "" : value;
                }
                catch { }
            }
        }
        #endregion public string DatabaseName

        #region public string ServerName
        /// <summary>
        /// The getter fills an empty DataSource with the first ServerList entry. It then assigns
        /// ConnectionString, which rebuilds the builder from that string and raises driver, list
        /// and server changes. An empty ServerList throws on index 0, so the getter returns "".
        /// </summary>
        public string ServerName
        {
            get
              {
                try
                {
                    if (String.IsNullOrEmpty(Database.ConnectionBuilder.DataSource))
                    {
                        Database.ConnectionBuilder.DataSource = ServerList[0];
                        ConnectionString = Database.ConnectionBuilder.ConnectionString;
                    }
                    return Database.ConnectionBuilder.DataSource;
                }
                catch { return ""; }
            }
            // The database name is cleared first, so no catalog from the previous server carries
            // over. The host is then pinged. Only a Success status sets DataSource and refreshes
            // the database list, so an unreachable name or a ping exception leaves the server
            // unchanged. Ping.Send blocks the UI thread until it replies or times out.
            set
            {
                try
                {
                  if (!String.IsNullOrEmpty(DatabaseName))
                      DatabaseName = String.Empty;
                  Ping pingTest = new Ping();
                  if (pingTest.Send(value).Status == IPStatus.Success)
                  {
                            Database.ConnectionBuilder.DataSource = value;
                            NotifyPropertyChanged("DatabaseList");
                  }
               }
               catch { }
            }
        }
        #endregion

        #region public bool UseIntegratedSecurity
        /// <summary>
        /// Mirrors IntegratedSecurity on the shared builder and returns false on error. The setter
        /// raises UseSQLSecurity so the opposite radio button follows.
        /// </summary>
        public bool UseIntegratedSecurity
        {
            get {
                try { return Database.ConnectionBuilder.IntegratedSecurity; } catch { return false; }
            }
            set
            {
                try { Database.ConnectionBuilder.IntegratedSecurity = value; NotifyPropertyChanged("UseSQLSecurity"); }
                catch { }

            }
        }
        #endregion public bool UseIntegratedSecurity

        #region public bool UseSQLSecurity
        /// <summary>
        /// The exact inverse of UseIntegratedSecurity. For example, setting it true sets
        /// IntegratedSecurity to false on the builder.
        /// </summary>
        public bool UseSQLSecurity
        {
            get { return !UseIntegratedSecurity; }
            set { UseIntegratedSecurity = !value; NotifyPropertyChanged("UseSQLSecurity"); }
        }
        #endregion public bool UseSQLSecurity

        #region public object ConnectionStringBuilder
        /// <summary>
        /// Gives untyped access to whichever builder Database currently holds, whether SQL Server,
        /// SQLite or another.
        /// </summary>
        public object ConnectionStringBuilder
        {
            get { return Database.ConnectionBuilder; }
            set { Database.ConnectionBuilder = value; }
        }
        #endregion public object ConnectionStringBuilder

        #region public string ConnectionString
        /// <summary>
        /// Only a non-empty value is reparsed and announced to the driver, list and server
        /// bindings. The two security properties are raised for every assignment, including an
        /// empty one.
        /// </summary>
        public string ConnectionString
        {
            get { return Database.ConnectionString; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    SetConnectionStringBuilder(value);
                    NotifyPropertyChanged("DatabaseDriver");
                    NotifyPropertyChanged("DatabaseList");
                    NotifyPropertyChanged("ServerName");
                }
                NotifyPropertyChanged("UseIntegratedSecurity");
                NotifyPropertyChanged("UseSQLSecurity");
            }
        }
        #endregion public string ConnectionString

        #region public string DatabaseFile
        /// <summary>
        /// The path lives in user settings under SQLLiteFileName, so it persists between runs. Each
        /// assignment writes the builder's DataSource, updates the setting and saves it
        /// immediately.
        /// </summary>
        public string DatabaseFile
        {
            get { return Properties.Settings.Default.SQLLiteFileName; }
            set
            {
                Database.ConnectionBuilder.DataSource = value;
                Properties.Settings.Default.SQLLiteFileName = value;
                Properties.Settings.Default.Save();
            }
        }
        #endregion public string DatabaseFile

        #region internal void SetConnectionStringBuilder()
        /// <summary>
        /// Creates an empty builder matched by substring: a name containing "sql server" gets a
        /// SqlConnectionStringBuilder, and one containing "sqlite" gets a
        /// SQLiteConnectionStringBuilder. Any other driver leaves Database.ConnectionBuilder
        /// unchanged.
        /// </summary>
        internal void SetConnectionStringBuilder()
        {
         #region SQL Server
            if (DatabaseDriver.ToLower().Contains("sql server"))
            {
                _sqlServerbuilder = new SqlConnectionStringBuilder();
                Database.ConnectionBuilder = _sqlServerbuilder;
            }
            #endregion SQL Server

         #region SQLite
            else if (DatabaseDriver.ToLower().Contains("sqlite"))
            {
                _sqliteBuilder = new SQLiteConnectionStringBuilder();
                Database.ConnectionBuilder = _sqliteBuilder;
            }
            #endregion SQLite
        }
        #endregion internal void SetConnectionStringBuilder()

        #region helper functions
        /// <summary>
        /// Uses the same substring test. For SQL Server the string is parsed into a new builder,
        /// and a malformed string makes the constructor throw to the caller. For SQLite a fresh,
        /// empty builder replaces the current one.
        /// </summary>
        internal void SetConnectionStringBuilder(string sConnectionString)
        {
            if (DatabaseDriver.ToLower().Contains("sql server"))
            {
                #region SQL Server
                _sqlServerbuilder = new SqlConnectionStringBuilder(sConnectionString);
                Database.ConnectionBuilder = _sqlServerbuilder;
            #endregion SQL Server
            }
            else if (DatabaseDriver.ToLower().Contains("sqlite"))
            {
                #region SQLite
                _sqliteBuilder = new SQLiteConnectionStringBuilder();
                Database.ConnectionBuilder = _sqliteBuilder;
                #endregion SQLite
            }
        }

        /// <summary>
        /// When bMaster is true for SQL Server, the builder is pointed at the selected server's
        /// master catalog with the chosen authentication. For SQLite it only switches to attach
        /// mode. When bMaster is false, nothing happens.
        /// </summary>
        internal void SetInitialCatalog(bool bMaster)
        {
            if (bMaster)
            {
                if (Database.DriverName.ToLower() == "sql server")
                {
                    // Throws if no server is selected, since SelectedValue is null.
                    Database.ConnectionBuilder.DataSource = acbServerName.SelectedValue.ToString();
                    Database.ConnectionBuilder.InitialCatalog = "master";
                    // The Windows branch leaves any stored user and password on the builder. The
                    // SQL branch copies the boxes even when they are empty.
                    if (rbtWinAuth.IsChecked.Value)
                    {
                        Database.ConnectionBuilder.IntegratedSecurity = true;
                    }
                    else
                    {
                        Database.ConnectionBuilder.UserID = tbUserID.Text;
                        Database.ConnectionBuilder.Password = tbPassword.Password;
                    }
                }
                else if (Database.DriverName.ToLower().Contains("sqlite"))
                {
                    rbAttachDatabase.IsChecked = true;
                }
            }
        }
        #endregion helper functions
    }
}
