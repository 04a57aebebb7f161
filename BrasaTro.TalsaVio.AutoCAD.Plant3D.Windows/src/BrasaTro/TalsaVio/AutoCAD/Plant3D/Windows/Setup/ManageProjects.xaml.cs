/*
 * Provides the WPF window for managing the add-in's project list: it loads a Projects data source
 * from a configuration file, shows its entries in an Xceed grid and lets the user add, import,
 * delete or clear projects. Each constructor runs InitializeComponent, collapses the tab headers,
 * loads the data source and forwards its property and collection changes through this window's
 * PropertyChanged so that bindings refresh. Deleting and clearing switch the static Connection to
 * each project's connection string before dropping that project's views, storage table and
 * trigger. An edit to the selected project is saved at once, because the selection handlers hook
 * and unhook that project's PropertyChanged. A current-user registry key holds the
 * network-configuration flag and the shared configuration-file path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.ComponentModel;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Database;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Help;
using System.Data;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using System.Windows.Forms;
using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup
{
    /// <summary>
    /// Interaction logic for ManageProjects.xaml
    /// </summary>
    public partial class ManageProjects : System.Windows.Window, INotifyPropertyChanged
    {
        #region "INotifyPropertyChanged Members"
        /// <summary>
        /// Raised for this window's own properties and also re-raised for the data source's
        /// changes, with the data source as sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // This class implements property change notification.
        public event ProjectConfigurationEventHandler OnWindowClosed;
        #endregion

        #region "Fields"
        /// <summary>
        /// Holds the project whose PropertyChanged is hooked to the save handler; the
        /// selection-changing handler unhooks it before the selection moves on.
        /// </summary>
        private ProjectListObject _CurrentProject;
        private Projects _DataSource = new Projects();
        /// <summary>
        /// Style whose only setter collapses each TabItem, so the tab control shows its content
        /// without visible tab headers.
        /// </summary>
        private Style _styleTab = new Style();
        /// <summary>
        /// Set to true only by the constructor that receives a file name; it decides how FileName
        /// is read and written and disables the network checkbox.
        /// </summary>
        private bool bHasFileName;
        /// <summary>
        /// Passed to the setup wizard only when IsLicenseValid is false.
        /// </summary>
        private string _LicenseMessage;
        private bool _IsLicenseValid;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Uses a caller-supplied configuration file: the name is stored as WriteableFileName, and
        /// handlers are attached before Load, so changes raised during loading are forwarded too.
        /// </summary>
        public ManageProjects(string sAssemblyPath, string sFileName)
        {
            try
            {
                bHasFileName = true;
                InitializeComponent();

                this.DataSource.WriteableFileName = sFileName;
                _styleTab.Setters.Add(new Setter(TabItem.VisibilityProperty, System.Windows.Visibility.Collapsed));
                tbcConfiguration.ItemContainerStyle = _styleTab;

                DataSource.PropertyChanged += new PropertyChangedEventHandler(DataSource_PropertyChanged);
                DataSource.CollectionChanged += new NotifyCollectionChangedEventHandler(DataSource_CollectionChanged);
                DataSource.Load();

                PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
                PropertyChanged(this, new PropertyChangedEventArgs("ProjectList"));
                PropertyChanged(this, new PropertyChangedEventArgs("DataSource"));
            }
            catch (Exception ex)
            {
                // Shows the inner exception's message when there is one, since that usually names
                // the real cause rather than a wrapping exception.
                System.Windows.Forms.MessageBox.Show((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Without a file name in the data source, the user is asked to pick one before loading;
        /// here Load runs before the handlers are attached.
        /// </summary>
        public ManageProjects()
        {
            try
            {
                InitializeComponent();

                if (string.IsNullOrEmpty(this.DataSource.FileName))
                {
                    this.DataSource.SelectConfigFile(false);
                }

              _styleTab.Setters.Add(new Setter(TabItem.VisibilityProperty, Visibility.Collapsed));
              tbcConfiguration.ItemContainerStyle = _styleTab;

                DataSource.Load();
                DataSource.PropertyChanged += new PropertyChangedEventHandler(DataSource_PropertyChanged);
                DataSource.CollectionChanged += new NotifyCollectionChangedEventHandler(DataSource_CollectionChanged);

                PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
                PropertyChanged(this, new PropertyChangedEventArgs("ProjectList"));
                PropertyChanged(this, new PropertyChangedEventArgs("DataSource"));
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show((ex.InnerException ?? ex).Message);
            }
        }

        /// <summary>
        /// Adopts a Projects instance that already exists instead of the default one created by the
        /// field initializer, then reloads it.
        /// </summary>
        public ManageProjects(Projects _CurrentProjectList)
        {
            try
            {
                InitializeComponent();

                DataSource = _CurrentProjectList;

                _styleTab.Setters.Add(new Setter(TabItem.VisibilityProperty, System.Windows.Visibility.Collapsed));
                tbcConfiguration.ItemContainerStyle = _styleTab;

                DataSource.Load();
                DataSource.PropertyChanged += new PropertyChangedEventHandler(DataSource_PropertyChanged);
                DataSource.CollectionChanged += new NotifyCollectionChangedEventHandler(DataSource_CollectionChanged);
                PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
                PropertyChanged(this, new PropertyChangedEventArgs("ProjectList"));
                PropertyChanged(this, new PropertyChangedEventArgs("DataSource"));
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show((ex.InnerException ?? ex).Message);
            }
        }


        #endregion

        #region "Properties"

        /// <summary>
        /// Forwards to a static help provider, so setting it changes the SQL editor help file for
        /// every window, not only this one.
        /// </summary>
        public string SQLEditorHelpFile
        {
            get { return BrasaTro.TalsaVio.Global.Controls.SQLEditor.Help.HelpProvider.HelpFile; }
            set { BrasaTro.TalsaVio.Global.Controls.SQLEditor.Help.HelpProvider.HelpFile = value; }
        }

        /// <summary>
        /// With a caller-supplied file, reads and writes the data source's file name; otherwise
        /// reads the "Internal"/"UsingNetwork" configuration entry, asks the user for a file when
        /// that entry is empty, and writes the value back into the same entry.
        /// </summary>
        public string FileName
        {
            get
            {
                string sFile;

                if (this.bHasFileName)
                {
                    return this._DataSource.FileName;
                }

                sFile = this.DataSource.ReadConfigurationFile("Internal", "UsingNetwork");

                if (string.IsNullOrEmpty(sFile))
                {
                    sFile = this._DataSource.SelectConfigFile(false);
                }

                return sFile;
            }
            set
            {
                if (this.bHasFileName)
                {
                    this._DataSource.WriteableFileName = value;
                }
                else
                {
                    this.DataSource.SaveConfigurationFile("Internal", "UsingNetwork", value);
                }
            }
        }

        /// <summary>
        /// Reads and writes a flag in the current user's registry hive; the value is stored as a
        /// DWORD.
        /// </summary>
        public bool UseNetworkConfig
        {
            get
            {
                // Starts as true, so when the key is missing the null key throws, the exception is
                // swallowed and true is returned; if the key exists without the value,
                // Convert.ToBoolean(null) gives false.
                bool _bResult = true;

                RegistryKey _registryKey = Registry.CurrentUser.OpenSubKey(@"Software\BrasaTro\torbeLix", false);
                try
                {
                    _bResult = Convert.ToBoolean(_registryKey.GetValue("TalsaVio_OnNetwork"));
                    _registryKey.Close();
                }
                catch { }

                return _bResult;
            }
            set
            {
                // Registry failures are swallowed, so a failed write leaves the stored flag
                // unchanged without telling the user.
                try
                {
                    RegistryKey _registryKey1 = Registry.CurrentUser.CreateSubKey(@"Software\BrasaTro\torbeLix");
                    _registryKey1.SetValue("TalsaVio_OnNetwork", value, RegistryValueKind.DWord);
                    _registryKey1.Flush();
                    _registryKey1.Close();
                }
                catch { }
            }
        }

        /// <summary>
        /// True when the data source reports that the user has no access to the loaded
        /// configuration file.
        /// </summary>
        private bool EditingDenied
        {
            get
            {
                return !(_DataSource.UserHasAccess);
            }
        }

        public string LicenseMessage
        {
            get { return this._LicenseMessage; }
            set { this._LicenseMessage = value; }
        }

        public bool IsLicenseValid
        {
            get { return this._IsLicenseValid; }
            set { this._IsLicenseValid = value; }
        }

        /// <summary>
        /// True only while the grid has a current item; it is re-notified after selection, add,
        /// delete and clear so the delete button can follow it.
        /// </summary>
        public bool IsDeleteEnabled
        {
            get
            {
                return (this.lbProjectList.CurrentItem != null);
            }
        }

        /// <summary>
        /// Passes through to the data source, so whenever DataSource is replaced this returns the
        /// new source's list.
        /// </summary>
        public ProjectList ProjectList
        {
            get { return DataSource.ProjectList; }
            set { DataSource.ProjectList = value; }
        }

        public DefaultSqlFiles DefaultSqlFiles
        {
            get { return DataSource.DefaultSqlFiles; }
            set { DataSource.DefaultSqlFiles = value; }
        }

        /// <summary>
        /// Setting this raises a change notification, so bindings to DataSource and its members
        /// read from the new instance.
        /// </summary>
        public Projects DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                PropertyChanged(this, new PropertyChangedEventArgs("DataSource"));
            }
        }
        #endregion

        #region "Private_Procedures"
        /// <summary>
        /// Replaces the grid's view with a new TableView whose fixed headers hold only a column
        /// manager row, so the default group headers and footers are not shown.
        /// </summary>
        private void HideGroupHeader()
        {
            this.lbProjectList.View.UseDefaultHeadersFooters = false;
            this.lbProjectList.View.FixedHeaders.Clear();

            DataTemplate groupHeaderTemplate = new DataTemplate();
            groupHeaderTemplate.VisualTree = new FrameworkElementFactory(typeof(ColumnManagerRow));
            TableView view = new TableView();

            view.FixedHeaders.Add(groupHeaderTemplate);

            this.lbProjectList.View = view;
        }
        #endregion

        #region "Events"

        /// <summary>
        /// A change to the project collection can change the current item and the list, so all
        /// three dependent properties are re-notified.
        /// </summary>
        private void DataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PropertyChanged(sender, new PropertyChangedEventArgs("IsDeleteEnabled"));
            PropertyChanged(sender, new PropertyChangedEventArgs("ProjectList"));
            PropertyChanged(this, new PropertyChangedEventArgs("DataSource"));
        }

        /// <summary>
        /// Relays the data source's notifications unchanged, with the data source as sender.
        /// </summary>
        private void DataSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PropertyChanged(sender, e);
        }

        /// <summary>
        /// Asks for a file to import, loads it with the import flag set and saves straight away;
        /// the grid binding is then refreshed and the grid is enabled only when it has rows.
        /// </summary>
        private void btImportProjects_Click(object sender, RoutedEventArgs e)
        {
            string _FileName = null;
            _FileName = this._DataSource.SelectConfigFile(true);
            // A cancelled file dialog returns an empty name, and in that case nothing is loaded or
            // saved.
            if (string.IsNullOrEmpty(_FileName)) return;
            this._DataSource.Load(_FileName, true);
            this._DataSource.Save();
            this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            this.lbProjectList.IsEnabled = this.lbProjectList.HasItems;
        }

        /// <summary>
        /// Switches to another configuration file without saving; the project group is enabled only
        /// when the user has access to the new file, which can trigger the permission warning.
        /// </summary>
        private void btSelectFile_Click(object sender, RoutedEventArgs e)
        {
            string _FileName = null;
            _FileName = this._DataSource.SelectConfigFile(false);
            if (string.IsNullOrEmpty(_FileName)) return;
            this._DataSource.Load(_FileName, false);

            this.gbxProject.IsEnabled = this._DataSource.UserHasAccess;
            this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            this.lbProjectList.IsEnabled = this.lbProjectList.HasItems;
            this.tbCfgFile.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// Opens the setup wizard on the same data source as a modal child window, passing on the
        /// license state.
        /// </summary>
        private void btAddProject_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetupWizard _wnSetup = new SetupWizard(this.DataSource);
                _wnSetup.Owner = this;
                _wnSetup.IsLicenseValid = this.IsLicenseValid;

                if ((this.IsLicenseValid == false))
                {
                    _wnSetup.LicenseMessage = this.LicenseMessage;
                }

                // For example, a window titled "Manage Projects" and a wizard titled "Add" give
                // the wizard the title "Add Projects".
                _wnSetup.Title = this.Title.Replace("Manage", _wnSetup.Title);
                try
                {
                    _wnSetup.ShowDialog();
                }
                catch (System.Exception _ex)
                {
                    // Errors thrown by the wizard are swallowed here so that the reload below
                    // still runs.
                    ;
                }

                // The list is reloaded even when the wizard throws, so projects the wizard saved
                // still appear; Load replaces the list, so the grid is pointed at the new one.
                DataSource.Load();
                this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                this.lbProjectList.IsEnabled = this.lbProjectList.HasItems;
                PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
            }
            catch (System.Exception _ex)
            {
                // Any failure during setup or reload is swallowed, so the window stays open
                // without an error message.
                ;
            }
        }

        /// <summary>
        /// Deletes the selected project after confirmation: the project's database objects are
        /// handled first, and the list entry is removed afterwards.
        /// </summary>
        private void btDelProject_Click(object sender, RoutedEventArgs e)
        {
            ProjectListObject _Project = ((ProjectListObject)(lbProjectList.CurrentItem));
            // The current shared connection string is saved here so it can be restored after the
            // project's database has been changed.
            string _OriginalConnection = Connection.ConnectionString;

            // Only an explicit No cancels; the dialog is shown on the default desktop, so it can
            // appear outside this window.
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete " + _Project.Name + Environment.NewLine +
                          "This action will delete all existing queries for this project ?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                          MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly) == System.Windows.Forms.DialogResult.No)
                return;

            Connection.ConnectionString = _Project.ConnectionString;

            // Connection is used through static members, so setting ConnectionString above
            // retargets every Connection call in the add-in to the project being deleted until the
            // original string is put back below.
            foreach (string _CustomView in Connection.ShowAddinViews())
            {
                if (Connection.ViewExists(_CustomView))
                {
                    // Backups go to a "backup" folder beside the configuration file, e.g.
                    // C:\cfg\torbeLix.xml gives C:\cfg\backup, created on first use.
                    string saveTo = System.IO.Path.GetDirectoryName(this.DataSource.FileName) + "\\backup";
                    if (!System.IO.Directory.Exists(saveTo))
                    {
                        System.IO.Directory.CreateDirectory(saveTo);
                    }
                    // Each view is written to a file named after the project and the view, e.g.
                    // project P1 and view V give "P1(V).sql", and is dropped only after that
                    // backup.
                    Connection.BackupView(saveTo + @"\\" + _Project.Name + "(" + _CustomView + ").sql", _CustomView);
                    Connection.DropView(_CustomView);
                }
            }

            // The query storage table and the logging trigger are dropped as well, which is why
            // the prompt warns that the project's queries will be deleted.
            if (Connection.TableExists("TalsaVioSqlStorage"))
                Connection.DropTable("TalsaVioSqlStorage");

            if (Connection.TriggerExists("TalsaVioP3dGnLogging"))
                Connection.DropTrigger("TalsaVioP3dGnLogging");

            // The shared connection goes back to the database it used before the delete.
            Connection.ConnectionString = _OriginalConnection;

            // The entry leaves the list only after its database objects are dropped. Save then
            // Load rereads the file so the grid shows what was written; Load replaces the list, so
            // the grid is pointed at the new one.
            DataSource.ProjectList.Remove((ProjectListObject)(this.lbProjectList.CurrentItem));
            DataSource.Save();

            DataSource.Load();
            this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            this.lbProjectList.IsEnabled = this.lbProjectList.HasItems;
            PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
        }

        /// <summary>
        /// Clears every project after one confirmation by dropping each project's storage table,
        /// logging trigger and add-in views in turn.
        /// </summary>
        private void btClearProjects_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to clear all projects from list ?" + Environment.NewLine +
                          "This action will delete all existing queries for all the projects!", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                          MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            foreach (ProjectListObject _currentEach in DataSource.ProjectList)
            {
                // The shared static connection is retargeted for each project; after the loop it
                // is left pointing at the last project in the list.
                Connection.ConnectionString = _currentEach.ConnectionString;

                if (Connection.TableExists("TalsaVioSqlStorage"))
                    Connection.DropTable("TalsaVioSqlStorage");

                if (Connection.TriggerExists("TalsaVioP3dGnLogging"))
                    Connection.DropTrigger("TalsaVioP3dGnLogging");

                // Unlike the single delete, views are dropped here without being backed up first.
                foreach (string _CustomView in Connection.ShowAddinViews())
                {
                    if (Connection.ViewExists(_CustomView))
                        Connection.DropView(_CustomView);
                }
            }

            // The list is emptied before Save, so the file no longer lists the dropped projects.
            DataSource.ProjectList.Clear();
            DataSource.Save();
            // The grid is not rebound here, so only IsDeleteEnabled is re-notified.
            PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
        }

        /// <summary>
        /// The selection-changing handler has already unhooked the previous project, so only the
        /// newly selected project saves on edit.
        /// </summary>
        private void lbProjectList_SelectionChanged(object sender, Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs e)
        {
            try
            {
                // A null global current item, such as an empty selection, leaves _CurrentProject
                // as it was.
                if (this.lbProjectList.GlobalCurrentItem == null)
                {
                    return;
                }

                this._CurrentProject = ((ProjectListObject)(this.lbProjectList.GlobalCurrentItem));
                this._CurrentProject.PropertyChanged += new PropertyChangedEventHandler(_CurrentProject_PropertyChanged);
                PropertyChanged(this, new PropertyChangedEventArgs("IsDeleteEnabled"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any property change on the selected project saves the whole data source, so grid edits
        /// are persisted immediately without a separate save step.
        /// </summary>
        private void _CurrentProject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.DataSource.Save();
        }

        /// <summary>
        /// Runs before the selection moves: it unhooks the old project's save handler, and removal
        /// with a new delegate works because delegates with the same target and method are equal.
        /// </summary>
        private void lbProjectList_SelectionChanging(object sender, Xceed.Wpf.DataGrid.DataGridSelectionChangingEventArgs e)
        {
            try
            {
                if (this._CurrentProject != null)
                {
                    this._CurrentProject.PropertyChanged -= new PropertyChangedEventHandler(_CurrentProject_PropertyChanged);

                    // A pending edit on the old row is cancelled rather than committed, so partial
                    // input is discarded when the user selects another row.
                    if (this.lbProjectList.IsBeingEdited)
                    {
                        this.lbProjectList.CancelEdit();
                    }
                }
            }
            catch
            {
            }
        }

        private void colEnable_Changed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Ending the edit commits the cell value to the project object, whose PropertyChanged then
        /// triggers the save.
        /// </summary>
        private void Column_Changed(object sender, System.EventArgs e)
        {
            if (this.lbProjectList.IsBeingEdited)
            {
                this.lbProjectList.EndEdit();
            }
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The network checkbox can be used only when no file name was passed in; the bindings are
        /// refreshed so the grid, checkbox and file box show the loaded state.
        /// </summary>
        private void wnConfigAddin_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((this.bHasFileName == false))
                {
                    this.ckUseNetworkConfig.IsEnabled = true;
                }
                else
                {
                    this.ckUseNetworkConfig.IsEnabled = false;
                }

                // The items binding is refreshed only when the grid has no rows, which covers a
                // data source replaced or loaded before the grid was bound.
                if (!this.lbProjectList.HasItems)
                    this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();

                // Disabling the group here fires the IsEnabledChanged handler, which shows the
                // permission message.
                this.gbxProject.IsEnabled = (this._DataSource.UserHasAccess);
                this.lbProjectList.IsEnabled = this.lbProjectList.HasItems;
                this.ckUseNetworkConfig.GetBindingExpression(System.Windows.Controls.CheckBox.IsCheckedProperty).UpdateTarget();
                this.tbCfgFile.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateTarget();
            }
            catch (Exception ex)
            {
                  System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Warns only on a change to disabled, which follows from a missing UserHasAccess in the
        /// Loaded or file-selection handlers.
        /// </summary>
        private void gbxProject_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.gbxProject.IsEnabled)
            {
                System.Windows.Forms.MessageBox.Show("You don't have permission to make any changes in this configuration file!" + System.Environment.NewLine + "Please, ask the project supervisor for" + "\r\n" + "access permission or select other configuration file!");
            }
        }

        /// <summary>
        /// Stores the shared configuration path built from USERPROFILE, then reloads the file named
        /// by FileName and rebinds the grid; every error is swallowed.
        /// </summary>
        private void ckUseNetworkConfig_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    RegistryKey _registryKey1 = Registry.CurrentUser.CreateSubKey(@"Software\BrasaTro\torbeLix");
                    _registryKey1.SetValue("TalsaVio_MapShareCfgFile", System.Environment.GetEnvironmentVariable("USERPROFILE") + "\\AppData\\Roaming\\BrasaTro.TalsaVio\\torbeLix.xml", RegistryValueKind.String);
                    _registryKey1.Flush();
                    _registryKey1.Close();

                    this.tbCfgFile.Text = this.FileName;
                    this.DataSource.Load(this.tbCfgFile.Text, false);
                    this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Same as the checked handler, except that the stored path is built from the APPDATA
        /// environment variable.
        /// </summary>
        private void ckUseNetworkConfig_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                try
                {
                    RegistryKey _registryKey1 = Registry.CurrentUser.CreateSubKey(@"Software\BrasaTro\torbeLix");
                    _registryKey1.SetValue("TalsaVio_MapShareCfgFile", System.Environment.GetEnvironmentVariable("APPDATA") + "\\BrasaTro.TalsaVio\\torbeLix.xml", RegistryValueKind.String);
                    _registryKey1.Flush();
                    _registryKey1.Close();

                    this.tbCfgFile.Text = this.FileName;
                    this.DataSource.Load(this.tbCfgFile.Text, false);
                    this.lbProjectList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                }
                catch { }
            }
            catch { }
        }

        private void cmdHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The help content is looked up by this resource-style name, which is specific to this
            // window.
            BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help.HelpProvider.ReadHelpFile(@"BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help.manageProjects.xml");
        }

        private void cmdHelp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

        }

        private void cmdClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void cmdClear_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        }

        /// <summary>
        /// The cell's text is used as the key into ProjectList's string indexer to find the project
        /// under the mouse.
        /// </summary>
        private void Cell_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            string _currentWP = ((Cell)(sender)).Content.ToString();
            ProjectListObject _currentProject = this.DataSource.ProjectList[_currentWP];
            System.Windows.Controls.ToolTip _toolTip = new System.Windows.Controls.ToolTip();
            _toolTip.Content = _currentProject.QueryList;
        }

        /// <summary>
        /// The event is raised only when a subscriber exists.
        /// </summary>
        private void wnConfigAddin_Closed(object sender, EventArgs e)
        {
            if (OnWindowClosed != null) { OnWindowClosed(this, new ProjectConfigurationEventArgs()); }
        }

        /// <summary>
        /// The SQL editor opens only when the license check for the PE feature passes; otherwise
        /// the user is offered the sales page in the default browser.
        /// </summary>
        private void btEditViews_Click(object sender, RoutedEventArgs e)
        {
            if (InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.PE, false) == true)
            {
                ProjectListObject _Project = ((ProjectListObject)(lbProjectList.CurrentItem));
                // Both the shared Connection and the editor get the selected project's connection
                // string, so static Connection calls made while the editor is open use that
                // project.
                Connection.ConnectionString = _Project.ConnectionString;
                P3DSqlEditor _EditorView = new P3DSqlEditor()
                {
                    UseDarkTheme = false,
                    ConnectionString = _Project.ConnectionString,
                    Owner = this
                };
                _EditorView.ShowDialog();
            }
            else
            {
                if (System.Windows.Forms.MessageBox.Show("You don't have required P3dP3D license to use SQL-Editor." + System.Environment.NewLine +
                                            "Click Yes to Contact Sales for a quotation", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                                            MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                {
                    Process.Start("https://www.brasatro.com/shop/");
                }
                return;
            }
        }
        #endregion

    }
}
