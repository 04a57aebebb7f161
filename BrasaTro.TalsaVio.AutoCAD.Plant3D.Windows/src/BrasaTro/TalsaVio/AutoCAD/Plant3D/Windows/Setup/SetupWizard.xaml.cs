/*
 * Runs a WPF setup wizard that connects a project database to a Projects configuration. Along the
 * way it picks a project file or connection, can write a data-tools XML file, adds the project to
 * the project list, creates the CMSRegistry table, runs two view-creation SQL scripts and reports
 * the results. Page Enter handlers set CurrentStep and _wpCurrent and rewire NextPage and
 * PreviousPage links. The Next, Previous and Finish handlers record NavDirection, so Leave
 * handlers only do work when moving forward. Most stored choices are read from and saved straight
 * to Properties.Settings.Default, and the static Database.Connection holds the shared connection
 * used by every query, table check and script run. Leave handlers set rollback flags as they
 * change things, and the Closing handler calls RollBackChanges unless the wizard ended with
 * Finish.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BrasaTro.TalsaVio.AutoCAD.Plant3D;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties;
using Xceed.Wpf.Toolkit;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System.Xml;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Exceptions;
using System.Windows.Forms;
using Xceed.Wpf.Toolkit.Core;
using ICSharpCode.AvalonEdit;
using System.Windows.Markup;
using RichTextBox = Xceed.Wpf.Toolkit.RichTextBox;
using TextBox = System.Windows.Controls.TextBox;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup
{
    using Controls = System.Windows.Controls;
    using Database = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
    /// <summary>
    ///     Interaction logic for SetupWizard.xaml
    /// </summary>
    public partial class SetupWizard : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private NavigationSteps NavigationLists = new NavigationSteps();

        /// <summary>
        /// Page texts. InitializeScripts fills five of them from
        /// UserInformation.InformationStrings. Auto-properties raise no change notification, so
        /// bound controls only show new values after an explicit UpdateTarget.
        /// </summary>
        public string WelcomeMessage { get; set; }
        public string InitializationMessage { get; set; }
        public string SelectQueriesMessage { get; set; }
        public string SetupDatabaseMessage { get; set; }
        public string CreateRegistryTableMessage { get; set; }
        public string CreateCustomViewMessage { get; set; }
        public string CreateNavisworksViewMessage { get; set; }
        public string FinishMessage { get; set; }
        /// <summary>
        /// Running log of what the wizard did. Leave handlers append to it, and wpResults_Enter
        /// copies it into rtbResultsMessage. Some paths assign it instead of appending, which
        /// discards earlier lines.
        /// </summary>
        public string ResultsMessage {get; set;}
        /// <summary>
        /// Filled by VerifySyntax with either a syntax-correct message or the error list.
        /// btDefaultSQLFile_Click clears them.
        /// </summary>
        public string CustomViewErrors { get; set; }
        public string NavisworksErrors { get; set; }
        
        /// <summary>
        /// Set by page Enter handlers. wzSetup_Finish reads it to tell the last script page from
        /// other pages, and both help handlers pass it to HelpProvider to choose the topic.
        /// </summary>
        private SetupStep CurrentStep;
        /// <summary>
        /// Leave handlers test this to decide whether to act, so it has to be set by the Next,
        /// Previous or Finish handler before the page changes. RollBackChanges sets it to Cancel,
        /// and the Closing handler skips rollback only when it is Finish.
        /// </summary>
        private NavigationDirection NavDirection;
        /// <summary>
        /// Lazy cache for QueryList. Only the QueryList getter assigns it, so it stays null until
        /// first read.
        /// </summary>
        private List<string> _QueryList = null;
        public List<string> QueryList { 
            get 
            {
                // The first read calls Connection.ShowAddinViews and caches the list. Later reads
                // return that same list even if the connection has changed since.
                if (_QueryList == null)
                    _QueryList = Connection.ShowAddinViews();

                return _QueryList;
            } 
        }
        
        private StringCollection _scSelectedQueries = new StringCollection();
        public StringCollection SelectedQueries { get { return _scSelectedQueries; } }
        
        /// <summary>
        /// Inverse of UsePlant3D. The UsePlant3D setter and wzrdConfigureProject_Loaded raise its
        /// change notification so bindings re-evaluate it.
        /// </summary>
        public bool AllowProjectSelection { get { return !UsePlant3D; } }

        private Projects _AppConfig;

        /// <summary>
        /// The setter raises a change for Configuration. Configuration_PropertyChanged forwards any
        /// change inside the Projects object under this same name.
        /// </summary>
        public Projects Configuration { 
            get { return _AppConfig;} 
            set { _AppConfig = value; 
                OnPropertyChanged("Configuration"); 
            } 
        }
        
        /// <summary>
        /// Reads and writes the file name on the current Projects object. It raises "Configuration"
        /// rather than its own name, so bindings to the whole configuration refresh.
        /// </summary>
        public string ConfigurationFile { 
            get { return _AppConfig.FileName;} 
            set { _AppConfig.FileName = value;
                OnPropertyChanged("Configuration");
            } 
        }
        
        public bool CustomViewIsReadOnly
        {
            get
            {
                // Casting the nullable IsChecked to bool requires ckEditCustomView to be checked
                // or unchecked. A null (indeterminate) state makes the cast throw
                // InvalidOperationException.
                return (bool)!ckEditCustomView.IsChecked;
            }
        }

        public bool NavisworksViewIsReadOnly
        {
            get
            {
                // RefreshScripts uses this value directly when rtbCreateNavisworksView's
                // IsReadOnly binding has no resolved source. The same checked-or-unchecked
                // requirement applies to ckEditNavisworksView.
                return (bool)!ckEditNavisworksView.IsChecked;
            }
        }

        /// <summary>
        /// wzSetup_Loaded reads both properties. A non-empty message is put in front of every
        /// page's description, and IsLicenseValid false then routes the first two pages straight to
        /// wpFinish. Callers must set them before the window loads.
        /// </summary>
        public string LicenseMessage { get; set; }
        public bool IsLicenseValid { get; set; }
        
        /// <summary>
        /// Each read may hit the database. It returns the PROJECT value from MM_PROJECT_SPEC_DATA1
        /// through Connection.GetValue, and any unrecoverable failure gives an empty string.
        /// Because the getter has side effects, each OnPropertyChanged("ProjectName") and each
        /// binding refresh can trigger a query, a connection-file read or the connection dialog.
        /// </summary>
        public string ProjectName
        {
            get
            {
                string sProjectName;
                try {
                    if (Connection.IsConnectionStringValid)
                    {
                        sProjectName = Connection.GetValue("MM_PROJECT_SPEC_DATA1", "PROJECT", "");
                    }
                    else
                    {
                        if (!Connection.IsConnectionStringValid)
                        {
                            // When no connection string is valid, the connection is first loaded
                            // from the file named in tbPlant3dProject. If that box is empty,
                            // GetValue runs against the unchanged connection.
                            if (!string.IsNullOrEmpty(tbPlant3dProject.Text))
                                Connection.ReadProjectDataConnectionFile(tbPlant3dProject.Text);
                            
                            sProjectName = Connection.GetValue("MM_PROJECT_SPEC_DATA1", "PROJECT", "");
                        }
                        else
                            sProjectName = string.Empty;
                    }
                }
                catch (ProjectFileIsNotCorrectVersion) {
                    try
                    {
                        // A project file of the wrong version hands over to
                        // Connection.BuildConnection with this window, then retries the same query
                        // once. A second failure of any kind yields an empty name.
                        Connection.BuildConnection(this);
                        sProjectName = Connection.GetValue("MM_PROJECT_SPEC_DATA1", "PROJECT", "");
                    }
                    catch (Exception)
                    {
                        sProjectName = string.Empty;
                    }

                }
                catch (Exception)
                {
                    sProjectName = string.Empty;
                }

                return sProjectName;
            }
        }
        
        public bool HideWelcomePage
        {
            get
            {
                bool bHideWelcomePage;
                try{
                    // An exception while reading the setting counts as "hide". In that case the
                    // wizard opens on wpSelectProject instead of wpWelcome.
                    bHideWelcomePage = Plant3D.Windows.Properties.Settings.Default.DoNotShowWelcomeScreen;
                }
                catch{
                    bHideWelcomePage = true;
                }

                return bHideWelcomePage;
            }
            set
            {
                // Saved immediately, so the choice persists even if the wizard is later cancelled.
                Properties.Settings.Default.DoNotShowWelcomeScreen = value;
                Properties.Settings.Default.Save();
            }
        }
        

        public bool UsePlant3D
        { 
            get
            {
                // Proxies the static Connection.UsePlant3d flag, so every other user of Connection
                // shares this value. The constructors set that flag directly or through this
                // property before other work runs.
                return Connection.UsePlant3d;
            }
            set
            {
                Connection.UsePlant3d = value;
                try
                {
                    OnPropertyChanged("AllowProjectSelection");
                }
                catch{}
            }
        }

        /// <summary>
        /// When true, tbPlant3dProject_TextChanged reloads the connection from the chosen project
        /// file. BuildConnectionString_GotFocus clears it so a hand-built connection is not
        /// replaced, and declining the version prompt clears it too. btPlant3dProject_Click sets it
        /// back to true.
        /// </summary>
        private bool _bUseProjectConnectionString = true;




        #region CUSTOM METHODS

        /// <summary>
        /// Shared by ckCopyDataTools_Checked and _CopyDataTools. Once the user answers Yes in
        /// either place, _CopyDataTools overwrites without asking again. Only a No answer sets it
        /// back to false.
        /// </summary>
        private bool bOverWriteFile = false;
        
        /// <summary>
        /// Writes the embedded data-tools template for the version chosen by rb2013 or rb2015 to
        /// the path in tbNwDataToolsLocation. It then rewrites that file with its placeholders
        /// replaced, logging each outcome to ResultsMessage. Returns true only when the write
        /// branch ran. wpNavisworksDataTools_Leave calls it when ckCopyDataTools is checked and
        /// ignores the result.
        /// </summary>
        private bool _CopyDataTools()
        {
            bool bFileWritten = false;

            try
            {
                // The prompt appears only when the file exists and no earlier Yes was recorded. A
                // missing file, or an earlier Yes, takes the else branch and sets the flag to
                // true, so writing goes ahead without a prompt. The prompt's default button is
                // Yes.
                if(File.Exists(tbNwDataToolsLocation.Text) && bOverWriteFile == false)
                    bOverWriteFile = System.Windows.MessageBox.Show(
                        tbNwDataToolsLocation.Text + " already exists." + Environment.NewLine + "Do you want to overwrite it?", 
                        Title, 
                        MessageBoxButton.YesNo, 
                        MessageBoxImage.Question, 
                        MessageBoxResult.Yes) 
                    == MessageBoxResult.Yes;
                else
                    bOverWriteFile = true;

                if (bOverWriteFile)
                {
                    if ((bool)rb2013.IsChecked)
                        File.WriteAllText(tbNwDataToolsLocation.Text, Properties.Resources.Plant3d2013);
                    else if ((bool)rb2015.IsChecked)
                        File.WriteAllText(tbNwDataToolsLocation.Text, Properties.Resources.Plant3d);
                    ResultsMessage =  ResultsMessage + Environment.NewLine + "Navisworks Datatool file created at: " 
                            + tbNwDataToolsLocation.Text + Environment.NewLine;
                    // ResultsMessage raises no change notification, so the bound rich text box is
                    // refreshed by hand after each append.
                    rtbResultsMessage.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
                    // The file just written gets its placeholders filled in below.
                    bFileWritten = true;
                }
                else 
                {
                    bFileWritten = false;
                    ResultsMessage = ResultsMessage + Environment.NewLine
                        + "Datatool file already exists and OverWrite was cancelled." + Environment.NewLine;
                    rtbResultsMessage.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
                }

            }
            catch (DirectoryNotFoundException){
                ResultsMessage = ResultsMessage + Environment.NewLine
                    + "Datatool file already exists and OverWrite was cancelled.";
                rtbResultsMessage.Text = ResultsMessage;
            }
            catch (FileNotFoundException ex) {
                ResultsMessage = ResultsMessage + ex.Message + Environment.NewLine;
                rtbResultsMessage.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
            }
            catch (IOException ex) {
                ResultsMessage = ResultsMessage + ex.Message + Environment.NewLine;
                rtbResultsMessage.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
            }

            if (bFileWritten)
            {
                // A script with no view name found leaves the <VIEW_NAME> placeholder in place.
                System.Collections.Specialized.StringCollection oViewNames = Connection.GetViewNames(rtbCreateNavisworksView.Text);
                string sTableName = oViewNames.Count > 0 ? oViewNames[0] : "<VIEW_NAME>";
                // Strips a leading "CREATE VIEW [dbo]." and any outer brackets. For example,
                // "CREATE VIEW [dbo].[CMS_NAVISWORKS]" becomes "CMS_NAVISWORKS", and a bare
                // "[CMS_NAVISWORKS]" becomes the same. "<VIEW_NAME>" is left as it is, because
                // only square brackets are trimmed.
                sTableName = sTableName.Replace("CREATE VIEW [dbo].", "").Trim(new []{'[',']'});
                StreamReader streD = new StreamReader(tbNwDataToolsLocation.Text);
                // Reads back the file just written and fills in the three placeholders.
                // ProjectName is a live getter here, so this step may query the database. A null
                // SelectedConnectionString makes string.Replace remove the <CONNECTION_STRING>
                // placeholder rather than fill it.
                string sbatch = streD.ReadToEnd().Replace("<PROJECT_NAME>", ProjectName).Replace("<VIEW_NAME>", sTableName);
                sbatch = sbatch.Replace("<CONNECTION_STRING>", SelectedConnectionString);
                streD.Close();
                
                // The StreamWriter constructor truncates the file, so the substituted text fully
                // replaces the template. The reader is closed first, because the file cannot be
                // reopened for writing while it is still open.
                StreamWriter stream = new StreamWriter(tbNwDataToolsLocation.Text);
                stream.Write(sbatch);
                stream.Close();
            }


            return bFileWritten;
        }

        /// <summary>
        /// Pushes the current property values into the script editors through UpdateTarget. When
        /// rtbCreateNavisworksView's binding has no resolved source (DataItem is null), it instead
        /// assigns CreateNavisworksViewScript and NavisworksViewIsReadOnly directly. Any exception
        /// is swallowed, including one caused by GetBindingExpression returning null for a property
        /// that has no binding.
        /// </summary>
        public void RefreshScripts()
        {
            try
            {
                rtbCreateCustomView.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
                rtbCreateCustomView.GetBindingExpression(RichTextBox.IsReadOnlyProperty).UpdateTarget();
                if (rtbCreateNavisworksView.GetBindingExpression(RichTextBox.TextProperty).DataItem == null)
                    rtbCreateNavisworksView.Text = CreateNavisworksViewScript;
                else
                    rtbCreateNavisworksView.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();

                rtbCreateCustomView.GetBindingExpression(RichTextBox.IsReadOnlyProperty).UpdateTarget();
                if (rtbCreateNavisworksView.GetBindingExpression(RichTextBox.IsReadOnlyProperty).DataItem == null)
                    rtbCreateNavisworksView.IsReadOnly = NavisworksViewIsReadOnly;
                else
                    rtbCreateNavisworksView.GetBindingExpression(RichTextBox.IsReadOnlyProperty).UpdateTarget();
            }
            catch { }
        }
        
        /// <summary>
        /// Shows a Windows Forms save dialog and returns the chosen path. On cancel it returns
        /// sFileName unchanged, so callers keep their old value. sFilter is used as both the label
        /// and the extension: "sql" gives the filter "sql files (*.sql)|*.sql". When
        /// wpCreateView_Leave passes an empty name, a cancelled dialog returns "" and _SaveScript
        /// then writes nothing.
        /// </summary>
        private string _ShowSaveDialog(string sFileName, string sDialogTitle, string sDefaultExt, string sFilter, int iFilterIndex)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.AddExtension = true;
            sfd.DefaultExt = sDefaultExt;
            sfd.FileName = sFileName;
            sfd.Filter = sFilter + " files (*." + sFilter + ")|*." + sFilter;
            sfd.FilterIndex = iFilterIndex;
            // The starting folder comes from the directory of the given name. Unlike in
            // _ShowLoadDialog, this step is not wrapped in a try.
            if (!string.IsNullOrEmpty(sFileName))
                sfd.InitialDirectory = new FileInfo(sFileName).DirectoryName;
            sfd.SupportMultiDottedExtensions = false;
            sfd.Title = sDialogTitle;
            
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return sfd.FileName;
            else
                return sFileName;
        }
        
        /// <summary>
        /// Same contract as _ShowSaveDialog: the chosen path on OK, otherwise the name passed in.
        /// The filter adds an "All files" entry, so "db" gives "db files (*.db)|*.db|All files |
        /// *.*".
        /// </summary>
        private string _ShowLoadDialog(string sFileName, string sDialogTitle, string sDefaultExt, string sFilter, int iFilterIndex)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.AddExtension = true;
            ofd.DefaultExt = sDefaultExt;
            ofd.FileName = sFileName;
            ofd.Filter = sFilter + " files (*." + sFilter + ")|*." + sFilter + "|" + "All files | *.*";
            ofd.FilterIndex = iFilterIndex;
            // A failure to work out the starting folder is ignored and the dialog opens in its
            // default location. A bare name such as the "xml" from btProjectFile_Click resolves
            // against the current directory.
            try{if (!string.IsNullOrEmpty(sFileName))
                ofd.InitialDirectory = new FileInfo(sFileName).DirectoryName;}
            catch { }

            ofd.SupportMultiDottedExtensions = false;
            ofd.Title = sDialogTitle;

            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                return ofd.FileName;
            else
                return sFileName;
        }
        
        /// <summary>
        /// The StreamWriter constructor creates or truncates sFileName before the switch. On a page
        /// other than the two view pages, the file is therefore left empty.
        /// </summary>
        private void _SaveLog(string sFileName, string sLogData)
        {
            StreamWriter sw = new StreamWriter(sFileName);
            switch(_wpCurrent.Name)
            {
                case "wpCustomView":
                    sw.Write(sLogData);
                    break;

                case "wpNavisworksView":
                    sw.Write(sLogData);
                    break;
            }
            sw.Close();
        }
        
        private void _SaveScript(string sFileName, string sSqlScript)
        {
            // A null or empty name, as returned by a cancelled save dialog that started empty,
            // skips writing altogether.
            if (string.IsNullOrEmpty(sFileName))
                return;

            StreamWriter sw = new StreamWriter(sFileName);
            sw.Write(sSqlScript);
            sw.Close();
        }

        /// <summary>
        /// True when the stored version is "2015", empty or null, and false for any other value.
        /// </summary>
        public bool IsNavisworks2015
        {
            get
            {
                if (Plant3D.Windows.Properties.Settings.Default.NavisWorksVersion == "2015" || Plant3D.Windows.Properties.Settings.Default.NavisWorksVersion == ""
                    || Plant3D.Windows.Properties.Settings.Default.NavisWorksVersion == null)
                    return true;
                else
                    return false;
            }
        }

        public string NavisWorksVersion
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.NavisWorksVersion;
            }
            set
            {
                Plant3D.Windows.Properties.Settings.Default.NavisWorksVersion = value;
                Plant3D.Windows.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Reads and writes the same DoNotShowWelcomeScreen setting as HideWelcomePage, without
        /// inverting it, and saves immediately.
        /// </summary>
        public bool ShowWizardStartup
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.DoNotShowWelcomeScreen;
            }
            set
            {
                Plant3D.Windows.Properties.Settings.Default.DoNotShowWelcomeScreen = value;
                Plant3D.Windows.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// True exactly when the stored ProjectUsesIntegratedSecurity setting is false.
        /// </summary>
        public bool LoginRequired
        {
            get
            {
                return !ProjectUsesIntegratedSecurity;
            }
        }

        public bool ProjectUsesIntegratedSecurity
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.ProjectUsesIntegratedSecurity;
            }

            // Saves the setting, then refreshes the ckIntSecurity and grpLogin bindings so the
            // login controls follow it. Any exception is ignored and leaves whatever had already
            // been assigned or saved in place.
            set
            {
                try
                {
                    Plant3D.Windows.Properties.Settings.Default.ProjectUsesIntegratedSecurity = value;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                    ckIntSecurity.GetBindingExpression(Controls.Primitives.ToggleButton.IsCheckedProperty).UpdateTarget();
                    grpLogin.GetBindingExpression(Controls.Control.IsEnabledProperty).UpdateTarget();
                }
                catch { }
            }
        }

        public string SelectedODBCDriver
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.ODBCDriver;
            }
            set
            {
                // Saves the driver, refreshes the cbDatabaseDriver selection and raises its own
                // change. Errors are ignored in the same way as in the other settings-backed
                // setters.
                try
                {
                    Plant3D.Windows.Properties.Settings.Default.ODBCDriver = value;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                    cbDatabaseDriver.GetBindingExpression(Controls.Primitives.Selector.SelectedItemProperty).UpdateTarget();
                    OnPropertyChanged("SelectedODBCDriver");
                }
                catch { }
            }
        }

        public string SelectedPlant3DDatabase
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.Plant3DDatabase;
            }
            set
            {
                try
                {
                    Plant3D.Windows.Properties.Settings.Default.Plant3DDatabase = value;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                    cbDatabase.GetBindingExpression(Controls.ComboBox.TextProperty).UpdateTarget();
                }
                catch { }
            }
        }

        /// <summary>
        /// Backing cache for ProjectFile. btDatabaseConnection_Click clears it after a connection
        /// change so that the getter queries again.
        /// </summary>
        string sProjectFile = "";
        
        /// <summary>
        /// Set by tbPlant3dProject_TextChanged from the connection read out of the project file.
        /// btPlant3dProject_Click resets it to "". _CopyDataTools substitutes it into the
        /// data-tools file. It starts null, which affects the version prompt in
        /// tbPlant3dProject_TextChanged.
        /// </summary>
        public string SelectedConnectionString { get; set; }
        
        public string Plant3DDatabaseServer
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.Plant3DDatabaseServer;
            }
            set
            {
                try
                {
                    Plant3D.Windows.Properties.Settings.Default.Plant3DDatabaseServer = value;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                    tbDatabaseServer.GetBindingExpression(Controls.TextBox.TextProperty).UpdateTarget();
                }
                catch { }
            }
        }
        
        public string ProjectFile
        {
            set
            {
                sProjectFile = value;
                OnPropertyChanged("ProjectFile");
            }
            get
            {
                // While the cache is empty, it reads the first row's SERVPROV value from
                // dbo.[ADMIN.SERVPROV]. A failure or missing row stores an empty string, which is
                // not a real cache hit, so the next read queries again.
                if (string.IsNullOrEmpty(sProjectFile))
                {
                    try
                    {
                        DataView dv = Connection.ExecuteQuery("select [SERVPROV] from dbo.[ADMIN.SERVPROV]");
                        sProjectFile = dv.Table.Rows[0][0].ToString();
                    }
                    catch
                    {
                        sProjectFile = string.Empty;
                    }
                }
                return sProjectFile;
            }
        }

        string _sPlant3DProjectFile = "";
        
        public string ProjectPipingFile
        {
            // UsePlant3D is read before the saved setting is written, so the piping file is stored
            // in settings only in the non-UsePlant3D mode. The backing field is set in either
            // mode.
            set
            {
                _sPlant3DProjectFile = value;
                if (!UsePlant3D)
                {
                    Plant3D.Windows.Properties.Settings.Default.PipingDatabaseFile = value;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                }
                // Reading ProjectFile here can query the database. Only when it is still empty is
                // it derived by replacing "meta.db" with "xml" in the new value, so a ProjectFile
                // already set by a constructor is kept.
                if (string.IsNullOrEmpty(ProjectFile))
                    ProjectFile = value.Replace("meta.db", "xml");
                // The three notifications make bound fields re-read their getters, and the
                // ProjectName getter may query the database.
                OnPropertyChanged("ProjectPipingFile");
                OnPropertyChanged("ProjectName");
                OnPropertyChanged("ProjectFile");
            }
            get
            {
                // Caches the first row's XMLFILE value from dbo.[MM_Files] for FILE_CLASS_ID = 31.
                // As with ProjectFile, an empty result is retried on the next read.
                if (string.IsNullOrEmpty(_sPlant3DProjectFile))
                {
                    try
                    {
                        DataView dv = Connection.ExecuteQuery("select [XMLFILE] FROM dbo.[MM_Files] where FILE_CLASS_ID = 31");
                        _sPlant3DProjectFile = dv.Table.Rows[0][0].ToString();
                    }
                    catch
                    {
                        _sPlant3DProjectFile = string.Empty;
                    }
                }
                return _sPlant3DProjectFile;
            }
        }

        public string NavisworksDataFile
        {
            set
            {
                Plant3D.Windows.Properties.Settings.Default.NavisworksDataToolsFile = value;
                Plant3D.Windows.Properties.Settings.Default.Save();
            }
            // Builds the path from the folder of tbPlant3dProject and ProjectName. For example,
            // "D:\Proj\meta.db" with project "Alpha" gives "D:\Proj\Alpha.xml". When FileInfo
            // rejects the text, such as an empty string, the result is just "Alpha.xml".
            get
            {
                string NavisworksDataFile;
                try
                {
                    FileInfo fi = new FileInfo(tbPlant3dProject.Text);
                    NavisworksDataFile = fi.DirectoryName + @"\" + ProjectName + ".xml";
                }
                catch { NavisworksDataFile =  ProjectName + ".xml"; }

                return NavisworksDataFile;
            }
        }
        
        public bool CopyDataTools
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.CopyDataTools;
            }
            set
            {
                Plant3D.Windows.Properties.Settings.Default.CopyDataTools = value;
                Plant3D.Windows.Properties.Settings.Default.Save();
            }
        }
        
        public bool UseBrasaTroDefaults
        {
            get
            {
                return Plant3D.Windows.Properties.Settings.Default.UseBrasaTroDefaults;
            }
            set
            {
                Plant3D.Windows.Properties.Settings.Default.UseBrasaTroDefaults = value;
                Plant3D.Windows.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Set by VerifySyntax. wpCreateView_Leave reads them to keep the page open when the edited
        /// script has errors. btDefaultSQLFile_Click resets them.
        /// </summary>
        public bool CustomViewHasError { get; set; }
        public bool NavisworksViewHasError { get; set; }
        
        /// <summary>
        /// Runs Connection.VerifyCreateStatement on the script for the named view page and records
        /// the outcome in that page's HasError flag and error text. The notes box then shows the
        /// page's information message followed by that text. Each error is followed by a newline
        /// and two spaces, so ["E1","E2"] gives "E1\n  E2\n  ". Any other page name does nothing.
        /// </summary>
        private void VerifySyntax(string sWizardPageName, string sSqlStatement)
        {
            List<string> ErrorList;
            string sResults = "Your code was executed without any errors.";
            if (sWizardPageName == "wpCustomView")
            {
                CustomViewHasError = false;
                ErrorList = Database.Connection.VerifyCreateStatement(sSqlStatement);
                if (ErrorList.Count > 0)
                {
                    sResults = "";
                    foreach (string sLine in ErrorList)
                        sResults = sResults + sLine + Environment.NewLine + "  ";
                    CustomViewHasError = true;
                    CustomViewErrors = "The syntax is incorrect!" + Environment.NewLine + Environment.NewLine + sResults;
                }
                else
                {
                    CustomViewHasError = false;
                    CustomViewErrors = "The syntax is correct!";
                }
                rtbCreateCustomViewNotes.Text = UserInformation.InformationStrings.IntermediateQueryMessage + CustomViewErrors;
            }
            else if (sWizardPageName == "wpNavisworksView")
            {
                NavisworksViewHasError = false;
                ErrorList = Database.Connection.VerifyCreateStatement(sSqlStatement);
                if (ErrorList.Count > 0)
                {
                    sResults = "";
                    foreach (string sLine in ErrorList)
                        sResults = sResults + sLine + Environment.NewLine + "  ";
                    NavisworksViewHasError = true;
                    NavisworksErrors = "The syntax is incorrect!" + Environment.NewLine + Environment.NewLine + sResults;
                }
                else
                {
                    NavisworksViewHasError = false;
                    NavisworksErrors = "The syntax is correct!";
                }
                rtbCreateNavisworksViewNotes.Text = UserInformation.InformationStrings.NavisworksQueryMessage + NavisworksErrors;
            }
        }

        /// <summary>
        /// Set by the Enter handlers of wpSelectProject, wpProjectOptions and both view pages.
        /// _SaveLog, the view-page buttons, the edit check boxes and wpCreateView_Leave branch on
        /// its Name, so they need one of those Enter handlers to have run first.
        /// </summary>
        WizardPage _wpCurrent;

        #endregion
        
        #region INITIALIZATION

        // Project File and Database connection have not been setup. A valid path does not exist.
        public SetupWizard()
        {
            // This constructor only links a few pages. It loads no configuration and never clears
            // _bIsInitializing, so ckCopyDataTools_Checked never prompts in a window built this
            // way.
            this.InitializeComponent();
            wpWelcome.NextPage = wpSelectProject;
            wpSelectProject.NextPage = wpProjectOptions;
            
            wpCustomView.NextPage = wpNavisworksView;
            wpResults.NextPage = wpFinish;
        }
        
        // Project File has not been set up. Database connection has been re-established.
        private bool _bIsInitializing = true;
        public SetupWizard(Projects AppConfig, bool bUsePlant3D)
        {
            // The static flag is set before InitializeComponent so that bindings created there
            // read the chosen mode. The configuration is loaded from
            // Global.Default.ProjectConfigFile.
            Plant3D.Database.Connection.UsePlant3d = bUsePlant3D;
            
            AppConfig.Load(Global.Default.ProjectConfigFile, false);
            _AppConfig = AppConfig;

            InitializeComponent();
            // The handlers are attached before Configuration is assigned, so later changes inside
            // the Projects object reach bindings as "Configuration" changes.
            _AppConfig.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Configuration_CollectionChanged);
            _AppConfig.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Configuration_PropertyChanged);
            this.Configuration = AppConfig;
            // Starts on wpSelectProject or wpWelcome according to the stored preference.
            // wzSetup_Loaded later resets this from the setting again.
            wzSetup.CurrentPage = this.HideWelcomePage ? wpSelectProject : wpWelcome;
            InitializeScripts();
            RefreshScripts();
            _bIsInitializing = false;
        }

        // Project file and database both need to be configured.
        public SetupWizard(Projects AppConfig)
        {
            // Forces the non-UsePlant3D mode, where the project file or connection is chosen in
            // the wizard.
            Plant3D.Database.Connection.UsePlant3d = false;
            
            AppConfig.Load();
            _AppConfig = AppConfig;

            _AppConfig.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Configuration_CollectionChanged);
            _AppConfig.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Configuration_PropertyChanged);
            // Configuration is assigned before InitializeComponent, when PropertyChanged usually
            // has no subscribers. OnPropertyChanged's null check keeps this from throwing.
            this.Configuration = _AppConfig;
            InitializeComponent();

            wzSetup.CurrentPage = this.HideWelcomePage ? wpSelectProject : wpWelcome;
            // When the loaded configuration has no file name, the user is asked to pick one
            // through SelectConfigFile. The result is shown in tbAppConfig.
            if (string.IsNullOrEmpty(this.Configuration.FileName))
                this.Configuration.FileName = this.Configuration.SelectConfigFile(false);
            tbAppConfig.Text = this.Configuration.FileName;
            InitializeScripts();
            RefreshScripts();
            _bIsInitializing = false;
        }

        // Project File has not been set up. Database is setup and has project information.
        public SetupWizard(Projects AppConfig, string sProjectName)
        {
            // Uses AppConfig as passed, without calling Load, and forces the UsePlant3D mode.
            Plant3D.Database.Connection.UsePlant3d = true;
            _AppConfig = AppConfig;

            InitializeComponent();
            _AppConfig.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Configuration_CollectionChanged);
            _AppConfig.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Configuration_PropertyChanged);
            this.Configuration = _AppConfig;
            wzSetup.CurrentPage = this.HideWelcomePage ? wpSelectProject : wpWelcome;
            InitializeScripts();
            RefreshScripts();
            _bIsInitializing = false;
        }
        
        // Project File is available. Database connection has been established.
        public SetupWizard(Projects AppConfig, string sProjectName, string sPlant3DProjectFile, bool bUsePlant3D = true)
        {
            // Every value is supplied by the caller. UsePlant3D is set after InitializeComponent,
            // so its change notification reaches the bindings.
            _AppConfig = AppConfig;
            InitializeComponent();
            UsePlant3D = bUsePlant3D;

            _AppConfig.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Configuration_CollectionChanged);
            _AppConfig.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Configuration_PropertyChanged);
            this.Configuration = AppConfig;
            // The configuration file name is shown only when the box is still empty after XAML
            // loading.
            if (string.IsNullOrEmpty(tbAppConfig.Text))
                tbAppConfig.Text = ConfigurationFile;
            
            wzSetup.CurrentPage = this.HideWelcomePage ? wpSelectProject : wpWelcome;
            OnPropertyChanged("ProjectName");
            OnPropertyChanged("ProjectFile");
            // ProjectFile is set before ProjectPipingFile, so the piping setter finds it filled
            // and does not derive it again. Both use the same "meta.db" to "xml" replacement.
            ProjectFile = sPlant3DProjectFile.Replace("meta.db", "xml");
            ProjectPipingFile = sPlant3DProjectFile;
            tbProjectName.Text = sProjectName;
            tbProjectFile.Text = sPlant3DProjectFile.Replace("meta.db", "xml");
            tbPlant3dProject.Text = sPlant3DProjectFile;
            // Disabling gbxPlant3dProject locks the project the caller supplied, so the user
            // cannot choose another one.
            gbxPlant3dProject.IsEnabled = false;
            InitializeScripts();
            RefreshScripts();
            _bIsInitializing = false;
        }

        /// <summary>
        /// Checks for subscribers first, so calls made before any binding exists are harmless.
        /// </summary>
        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
        }
        /// <summary>
        /// Forwards every property change of the Projects object as a change of Configuration, so
        /// bindings to the whole configuration refresh.
        /// </summary>
        void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged(this, new PropertyChangedEventArgs("Configuration"));
        }
        void Configuration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
                
        /// <summary>
        /// Loads the page messages and pushes two of them into their rich text boxes by hand,
        /// because the message properties raise no notification. It ends with RefreshScripts, and
        /// the constructors then call RefreshScripts again.
        /// </summary>
        private void InitializeScripts()
        {
            WelcomeMessage = UserInformation.InformationStrings.WelcomeMessage;
            InitializationMessage = UserInformation.InformationStrings.OptionsMessage;
            SetupDatabaseMessage = UserInformation.InformationStrings.SetupDatabaseMessage;
            SelectQueriesMessage = UserInformation.InformationStrings.SelectQueriesMessage;
            CreateRegistryTableMessage = UserInformation.InformationStrings.CreateRegistryTableMessage;

            rtbInitializationMessage.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
            rtbSetupDatabaseMessage.GetBindingExpression(RichTextBox.TextProperty).UpdateTarget();
            
            RefreshScripts();
        }

        public string CreateRegistryTableScript 
        {
            get
            {
                string sCreateRegistryTable;
                try
                {
                    // Any failure to read the resource yields an empty script.
                    sCreateRegistryTable = Properties.Resources.CreateCMSRegistryTable;
                }
                catch
                {
                    sCreateRegistryTable = "";
                }
                return sCreateRegistryTable;
            }
        }

        /// <summary>
        /// The getter prefers the file named by the CreateIntermediateViewScript setting, read as
        /// UTF-8, when it exists, and otherwise uses the embedded CreateCustomView script. Any
        /// failure gives "". The setter takes a file path, not script text, and saves it only if
        /// that file exists. An empty path from a cancelled dialog therefore leaves the setting
        /// unchanged.
        /// </summary>
        public string CreateCustomViewScript
        {
            get
            {
                string sCreateCustomViewScript;
                try
                {
                    if (!string.IsNullOrEmpty ( Properties.Settings.Default.CreateIntermediateViewScript)
                        && File.Exists(Properties.Settings.Default.CreateIntermediateViewScript))
                        sCreateCustomViewScript = File.ReadAllText(Properties.Settings.Default.CreateIntermediateViewScript, Encoding.UTF8);
                    else
                        sCreateCustomViewScript = Properties.Resources.CreateCustomView;
                }
                catch
                {
                    sCreateCustomViewScript = "";
                }
                return sCreateCustomViewScript;
            }
            set
            {
                try
                {
                    if (File.Exists(value))
                    {
                        Properties.Settings.Default.CreateIntermediateViewScript = value;
                        Properties.Settings.Default.Save();
                    }
                }
                catch { }
            }
        }
        
        /// <summary>
        /// Same rules as CreateCustomViewScript, using the CreateNavisworksViewScript setting and
        /// the embedded CreateCMSNavisworksView script.
        /// </summary>
        public string CreateNavisworksViewScript
        {
            get
            {
                string sCreateNavisworksViewScript;
                try
                {
                    if (!string.IsNullOrEmpty(Properties.Settings.Default.CreateNavisworksViewScript)
                        && File.Exists(Properties.Settings.Default.CreateNavisworksViewScript))
                        sCreateNavisworksViewScript = File.ReadAllText(Properties.Settings.Default.CreateNavisworksViewScript, Encoding.UTF8);
                    else
                        sCreateNavisworksViewScript = Properties.Resources.CreateCMSNavisworksView;
                }
                catch
                {
                    sCreateNavisworksViewScript = "";
                }

                return sCreateNavisworksViewScript;
            }
            set
            {
                try
                {
                    if (File.Exists(value))
                    {
                        Properties.Settings.Default.CreateNavisworksViewScript = value;
                        Properties.Settings.Default.Save();
                    }
                }
                catch { }
            }
        }
        
        /// <summary>
        /// The stored setting holds the inverse value. Setting this property to true saves
        /// CreateIntermediateView as false, and the getter inverts it back.
        /// </summary>
        public bool CreateCustomView 
        {
            get
            {
                return !Properties.Settings.Default.CreateIntermediateView;
            }
            set
            {
                Properties.Settings.Default.CreateIntermediateView = !value;
                Properties.Settings.Default.Save();
            }
        }
        


        #endregion

        #region SETUP WIZARD METHODS

        private void wzSetup_Cancel(object sender, RoutedEventArgs e)
        {
            // Closing raises the Closing event, and because NavDirection is not Finish there,
            // RollBackChanges runs.
            this.Close();
        }
        /// <summary>
        /// Rollback flags. Leave handlers set them to the success result of each create step, and
        /// wpResults_Leave clears all three when the user goes back.
        /// </summary>
        bool bRemoveTablesOnCancel = false;
        bool bRemoveViewsOnCancel = false;
        bool bRemoveProjectFromList = false;
        /// <summary>
        /// Undoes what the rollback flags record: removes the project entry, drops CMSRegistry and
        /// the CMS_PROJECT_UPDATE trigger, and drops the views named in both script editors. It
        /// then detaches the page handlers. NavDirection becomes Cancel first, so any Leave handler
        /// that runs afterward does none of its Next-only work.
        /// </summary>
        private void RollBackChanges()
        {
            try
            {
                NavDirection = NavigationDirection.Cancel;
            
                // Remove Project from Project configuration file if SQL table did not exist and the database did not exist
                if (bRemoveProjectFromList)
                {
                    // The ProjectList indexer returns null for an unknown name, so a project that
                    // was never added is skipped. ProjectName is re-read here and may query the
                    // database.
                    if (this.Configuration.ProjectList[ProjectName] != null)
                    {
                        this.Configuration.ProjectList.Remove(this.Configuration.ProjectList[ProjectName]);
                        this.Configuration.Save();
                    }
                }

                if (bRemoveTablesOnCancel)
                {
                    if(BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.TableExists("CMSRegistry"))
                        BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.DropTable("CMSRegistry");
                    if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.TriggerExists("CMS_PROJECT_UPDATE"))
                        BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.DropTrigger("CMS_PROJECT_UPDATE");
                }
                if (bRemoveViewsOnCancel)
                {
                    if (!string.IsNullOrEmpty(rtbCreateCustomView.Text))
                    {
                        // View names come from the editor texts as they stand now, not from the
                        // scripts that were actually run. Each successful drop replaces
                        // ResultsMessage instead of appending to it.
                        foreach (string sViewName in BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.GetViewNames(rtbCreateCustomView.Text))
                        {
                            if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ViewExists(sViewName))
                                if (Plant3D.Database.Connection.DropView(sViewName))
                                    ResultsMessage = sViewName + " dropped.";
                        }
                    }
                    if (!string.IsNullOrEmpty(rtbCreateNavisworksView.Text))
                    {
                        foreach (string sViewName in BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.GetViewNames(rtbCreateNavisworksView.Text))
                        {
                            if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ViewExists(sViewName))
                                if (Plant3D.Database.Connection.DropView(sViewName))
                                    ResultsMessage = sViewName + " dropped.";
                        }
                    }
                }
            }
            catch { }

            {
                // Removing with a new delegate works because delegates to the same method on the
                // same instance compare equal. Later page changes then no longer run the setup
                // logic.
                wpSelectProject.Enter -= new RoutedEventHandler(wpSelectProject_Enter);
                wpSelectProject.Leave -= new RoutedEventHandler(wpSelectProject_Leave);
                wpProjectOptions.Enter -= new RoutedEventHandler(wpProjectOptions_Enter);
                wpProjectOptions.Leave -= new RoutedEventHandler(wpProjectOptions_Leave);
                wpCustomView.Enter -= new RoutedEventHandler(wpCreateView_Enter);
                wpCustomView.Leave -= new RoutedEventHandler(wpCreateView_Leave);
                wpNavisworksView.Enter -= new RoutedEventHandler(wpCreateView_Enter);
                wpNavisworksView.Leave -= new RoutedEventHandler(wpCreateView_Leave);
            }
        }

        private void wzSetup_Next(object sender, CancelRoutedEventArgs e)
        {
            // Only records the direction. The page Leave handlers that follow check for it.
            NavDirection =  NavigationDirection.Next;
        }

        private void wzSetup_Finish(object sender, RoutedEventArgs e)
        {
            // Finish on the last script page acts as Next to the results page. Anywhere else
            // NavDirection becomes Finish, which lets the Closing handler skip the rollback in
            // RollBackChanges.
            if (CurrentStep == SetupStep.CreateNavisworksView)
            {
                // Going straight to wpResults sets the next page. Keeping NavDirection at Next
                // means the Closing handler still treats a later close as unfinished and rolls
                // back.
                wzSetup.CurrentPage = wpResults;
                NavDirection = NavigationDirection.Next;
            }
            else
            {
                NavDirection = NavigationDirection.Finish;
            }
        }

        private void wzSetup_Previous(object sender, CancelRoutedEventArgs e)
        {
            NavDirection = NavigationDirection.Previous;
        }

        #endregion

        #region WIZARD PAGES EVENTS

        #region wpSelectProject

        /// <summary>
        /// Next is allowed only when a project path is present. In UsePlant3D mode, an existing
        /// CMSRegistry table leads to a reconfigure question that rewires the page order.
        /// </summary>
        private void wpSelectProject_Enter(object sender, RoutedEventArgs e)
        {
            CurrentStep = SetupStep.SelectProject;
            _wpCurrent = wpSelectProject;
            _wpCurrent.CanSelectNextPage = !string.IsNullOrEmpty(tbPlant3dProject.Text);

            if (this.UsePlant3D)
            {
                // An existing CMSRegistry table means the project was set up before. Yes
                // reconfigures; No, the default, jumps to the finish page.
                if (Database.Connection.TableExists("CMSRegistry"))
                {
                    if (System.Windows.MessageBox.Show("The table [CMSRegistry] was found for \"" + ProjectName +"\"." 
                            + Environment.NewLine + "Do you want to reconfigure it? This will delete and re-create all the PIPING views.", "Reconfiguration or Completed?", 
                            MessageBoxButton.YesNo, 
                            MessageBoxImage.Question, 
                            MessageBoxResult.No) 
                        == MessageBoxResult.Yes)
                    {
                        // Yes with an existing data-tools file skips wpNavisworksDataTools. Yes
                        // with an empty path goes through that page. A path that is set but
                        // missing leaves the links as they were.
                        if (!string.IsNullOrEmpty(tbNwDataToolsLocation.Text) && System.IO.File.Exists(tbNwDataToolsLocation.Text))
                        {
                            wpSelectProject.NextPage = wpProjectOptions;
                            wpProjectOptions.PreviousPage = wpSelectProject;
                        }
                        else if(string.IsNullOrEmpty(tbNwDataToolsLocation.Text))
                        {
                            wpSelectProject.NextPage = wpNavisworksDataTools;
                            wpProjectOptions.PreviousPage = wpNavisworksDataTools;
                        }
                        // Query options are enabled only when Connection.ShowAllViews finds no
                        // views. When views exist, the data-tools page leads straight to
                        // wpResults.
                        gbxDatabaseQueries.IsEnabled = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ShowAllViews().Count == 0;
                        if (!gbxDatabaseQueries.IsEnabled)
                            wpNavisworksDataTools.NextPage = wpResults;
                    }
                    else
                    {
                        wpSelectProject.NextPage = wpFinish;
                    }
                }
            }
        }

        private void wpSelectProject_Leave(object sender, RoutedEventArgs e)
        {
            // Moving forward copies the live ProjectName, which may query the database, into
            // tbProjectName. Going back leaves the box alone.
            if (NavDirection == NavigationDirection.Next)
                tbProjectName.Text = ProjectName;
        }

        #endregion

        #region wpProjectOptions
        
        /// <summary>
        /// Routes the options page. When ckCreateNavisworksView is enabled, the next page is
        /// wpCustomView if ckCreateCustomView is checked, otherwise wpNavisworksView. When it is
        /// disabled, which tbPlant3dProject_TextChanged does for an already configured project, the
        /// next page is wpResults.
        /// </summary>
        private void wpProjectOptions_Enter(object sender, RoutedEventArgs e)
        {
            if (ckCreateNavisworksView.IsEnabled)
            {
                bool bCreateCustomView = (bool)ckCreateCustomView.IsChecked;
                if (bCreateCustomView)
                {
                    wpProjectOptions.NextPage = wpCustomView;
                    wpCustomView.NextPage = wpNavisworksView;
                }
                else
                {
                    wpProjectOptions.NextPage = wpNavisworksView;
                }
            }
            else
            {
                wpProjectOptions.NextPage = wpResults;
            }
            CurrentStep = SetupStep.Options;
            _wpCurrent = wpProjectOptions;            
        }

        private void wpProjectOptions_Leave(object sender, RoutedEventArgs e)
        {
            // All changes are made only on Next. They are recorded in the rollback flags, so a
            // later cancel can undo them.
            if (NavDirection == NavigationDirection.Next)
            {
                //Add Project to Config File
                //  Build ProjectListObject and add to ProjectList
                if (this.Configuration.ProjectList[ProjectName] == null)
                {
                    // A new entry means a cancel should remove it again. For SQLite the raw
                    // connection string is stored, otherwise the builder's string.
                    bRemoveProjectFromList = true;
                    this.Configuration.ProjectList.Add(new ProjectListObject(ProjectName,
                        tbPlant3dProject.Text, Connection.IsSQLite ? Connection.ConnectionString : Connection.ConnectionStringBuilder.ConnectionString));

                    // Reading QueryList here fills its cache from Connection.ShowAddinViews if it
                    // is still empty.
                    foreach (string item in QueryList)
                        ResultsMessage = ResultsMessage + item + Environment.NewLine;

                    ResultsMessage = ResultsMessage + Environment.NewLine;
                }
                else
                    this.Configuration.ProjectList[ProjectName].IsEnabled = (bool)ckEnableProject.IsChecked;
                                
                //  Create Registry Table CMSRegistry
                if (!Database.Connection.TableExists("CMSRegistry"))
                {
                    try
                    {
                        // Chooses the SQLite or the server version of the create script.
                        // RunCreateStatement's result decides whether a cancel drops the table
                        // again.
                        if(Connection.IsSQLite)
                            bRemoveTablesOnCancel = Database.Connection.RunCreateStatement(Properties.Resources.CreateCMSRegistryTable_sqlite);
                        else
                            bRemoveTablesOnCancel = Database.Connection.RunCreateStatement(Properties.Resources.CreateCMSRegistryTable);
                        ResultsMessage = ResultsMessage + "Created [CMSRegistry] table." + Environment.NewLine;
                    }
                    catch(SqlStatementFailed ex)
                    {
                        // SqlStatementFailed is logged with its Results text. Any other exception
                        // is ignored without a log line.
                        ResultsMessage = ResultsMessage + "Unable to create [CMSRegistry] table. Ensure you have creator rights." + ex.Results;
                    }
                    catch { }
                }
                else
                    ResultsMessage = ResultsMessage + "[CMSRegistry] table already exists." + Environment.NewLine;

                //  Save APP CONFIG file
                this.Configuration.Save();
            }
        }
        
        #endregion

        #region Database Registry Scripts

        private void wpRegistryTable_Enter(object sender, RoutedEventArgs e)
        {
        }
        
        /// <summary>
        /// Repeats the CMSRegistry creation from wpProjectOptions_Leave. The TableExists check
        /// makes a second pass do nothing.
        /// </summary>
        private void wpRegistryTable_Leave(object sender, RoutedEventArgs e)
        {
            if (NavDirection == NavigationDirection.Next)
            {
                if (!Database.Connection.TableExists("CMSRegistry"))
                {
                    try 
                    { 
                        if(Connection.IsSQLite)
                            bRemoveTablesOnCancel = Database.Connection.RunCreateStatement(Properties.Resources.CreateCMSRegistryTable_sqlite);
                        else
                            bRemoveTablesOnCancel = Database.Connection.RunCreateStatement(Properties.Resources.CreateCMSRegistryTable);
                        ResultsMessage = ResultsMessage + "Created [CMSRegistry] table." + Environment.NewLine;
                    }
                    catch (SqlStatementFailed ex)
                    {
                        ResultsMessage = ResultsMessage + "Unable to create [CMSRegistry] table. Ensure you have creator rights." + ex.Results;
                    }
                    catch { }
                }

            }
        }
        #endregion

        #region Create Views for CMS
        
        /// <summary>
        /// Shared by both view pages. Entering wpNavisworksView turns off FinishButtonClosesWindow,
        /// so Finish there is handled by wzSetup_Finish and moves to wpResults instead of closing
        /// the window.
        /// </summary>
        private void wpCreateView_Enter(object sender, RoutedEventArgs e)
        {
            WizardPage wizardPage = (WizardPage)sender;
            if (wizardPage.Name == "wpCustomView")
            {
                CurrentStep = SetupStep.CreateCustomView;
            }
            else if (wizardPage.Name == "wpNavisworksView")
            {
                CurrentStep = SetupStep.CreateNavisworksView;
                wzSetup.FinishButtonClosesWindow = false;
            }
                _wpCurrent = wizardPage;
        }

        private void wpCreateView_Leave(object sender, RoutedEventArgs e)
        {
            string sFileName = "";

            // Going back creates nothing and saves no script.
            if (NavDirection == NavigationDirection.Previous)
                return;

            // Each view page creates its own view. An unchecked edit box runs the stored or
            // embedded script without checking its syntax.
            if (_wpCurrent.Name == "wpCustomView")
            {
                if ((bool)ckEditCustomView.IsChecked)
                {
                    // Syntax errors set e.Handled and force the wizard back onto wpCustomView, so
                    // the user can correct the script before anything is created.
                    VerifySyntax("wpCustomView", rtbCreateCustomView.Text);
                    if (CustomViewHasError)
                    {
                        e.Handled = true;
                        wzSetup.CurrentPage = wpCustomView;
                        return;
                    }
                    else
                    {
                        // The save dialog starts with an empty name. A cancel returns "", which
                        // makes _SaveScript write nothing and leaves the CreateCustomViewScript
                        // setter unchanged.
                        sFileName = _ShowSaveDialog(sFileName, "SQL Script Save View for CMS_INTERMEDIATE Table", "sql", "sql", 0);
                        _SaveScript(sFileName, rtbCreateCustomView.Text);
                        CreateCustomViewScript = sFileName;
                    }
                }

                // The statement run is whatever the getter returns now: the file just saved, or,
                // after a cancelled save, the earlier script file or the embedded resource. The
                // result replaces bRemoveViewsOnCancel, so the second view page overwrites the
                // first page's flag.
                bRemoveViewsOnCancel = Database.Connection.RunCreateStatement(CreateCustomViewScript);
                Database.Connection.GetViewNames(CreateCustomViewScript);
                // This line is appended whatever RunCreateStatement returned.
                ResultsMessage = ResultsMessage + "Created [CMS_INTERMEDIATE] table and view." + Environment.NewLine;
            }
            else
            {
                if ((bool)ckEditNavisworksView.IsChecked)
                {
                    VerifySyntax("wpNavisworksView", rtbCreateNavisworksView.Text);
                    if (NavisworksViewHasError)
                    {
                        e.Handled = true;
                        wzSetup.CurrentPage = wpNavisworksView;
                        return;
                    }
                    else
                    {
                        sFileName = _ShowSaveDialog(sFileName, "SQL Script Save View for CMS_INTERMEDIATE Table", "sql", "sql", 0);
                        _SaveScript(sFileName, rtbCreateNavisworksView.Text);
                        CreateNavisworksViewScript = sFileName;
                    }
                }

                // Same steps as for the custom view, applied to the wpNavisworksView script and
                // its rollback flag.
                bRemoveViewsOnCancel = Database.Connection.RunCreateStatement(CreateNavisworksViewScript);
                Database.Connection.GetViewNames(CreateNavisworksViewScript);
                ResultsMessage = ResultsMessage + "Created [CMS_NAVISWORKS] table and view." + Environment.NewLine;
            }
            _AppConfig.Save();
        }

        #endregion

        #region wpResults

        /// <summary>
        /// Shows the full log. It also allows going back to wpSelectProject and restores Finish so
        /// that it closes the window.
        /// </summary>
        private void wpResults_Enter(object sender, RoutedEventArgs e)
        {
            CurrentStep = SetupStep.Results;
            rtbResultsMessage.Text = ResultsMessage;
            wpResults.PreviousPage = wpSelectProject;
            wpResults.CanSelectPreviousPage = true;
            wpResults.NextPage = wpFinish;
            wzSetup.FinishButtonClosesWindow = true;
        }

        private void wpResults_Leave(object sender, RoutedEventArgs e)
        {
            // Going back from the results treats the work done as accepted. Clearing the flags
            // means a later cancel keeps the created tables, views and project entry.
            if(NavDirection == NavigationDirection.Previous)
            {
                bRemoveTablesOnCancel = false;
                bRemoveViewsOnCancel = false;
                bRemoveProjectFromList = false;
            }
        }
        #endregion

        #region wpFinish

        /// <summary>
        /// Allows going back to wpSelectProject and makes Finish close the window, undoing the
        /// change made in wpCreateView_Enter.
        /// </summary>
        private void wpFinish_Enter(object sender, RoutedEventArgs e)
        {
            CurrentStep = SetupStep.Finish;
            wpFinish.CanSelectPreviousPage = true;
            wpFinish.PreviousPage = wpSelectProject;
            wzSetup.FinishButtonClosesWindow = true;
        }

        private void wpFinish_Leave(object sender, RoutedEventArgs e)
        {
            // The configuration is saved on every exit from this page, including going back.
            // Handlers are detached only when the exit is a Finish.
            this.Configuration.Save();
            if (NavDirection == NavigationDirection.Finish)
            {
                wpSelectProject.Enter -= new RoutedEventHandler(wpSelectProject_Enter);
                wpSelectProject.Leave -= new RoutedEventHandler(wpSelectProject_Leave);
                wpProjectOptions.Enter -= new RoutedEventHandler(wpProjectOptions_Enter);
                wpProjectOptions.Leave -= new RoutedEventHandler(wpProjectOptions_Leave);
                wpCustomView.Enter -= new RoutedEventHandler(wpCreateView_Enter);
                wpCustomView.Leave -= new RoutedEventHandler(wpCreateView_Leave);
                wpNavisworksView.Enter -= new RoutedEventHandler(wpCreateView_Enter);
                wpNavisworksView.Leave -= new RoutedEventHandler(wpCreateView_Leave);
            }
        }

        #endregion

        #endregion

        #region MISC EVENTS

        private void ckRunSQLScripts_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking this box makes the options page lead straight to wpFinish, skipping the
            // script and results pages.
            wpProjectOptions.NextPage = wpFinish;
        }

        private void ckUseCMSConfig_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckUseCMSConfig_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void ckCreateNavisworksView_Checked(object sender, RoutedEventArgs e)
        {
            // The null check covers calls made while the XAML is still loading, before
            // ckCreateCustomView has been created.
            if (ckCreateCustomView == null)
                return;
            
            // Rebuilds both directions of the chain so that Back retraces the same route: options,
            // then optionally custom view, then wpNavisworksView.
            if (!(bool)ckCreateCustomView.IsChecked)
            {
                wpProjectOptions.NextPage = wpNavisworksView;
                wpNavisworksView.PreviousPage = wpProjectOptions;
            }
            else
            {
                wpProjectOptions.NextPage = wpCustomView;
                wpCustomView.NextPage = wpNavisworksView;
                wpNavisworksView.PreviousPage = wpCustomView;
                wpCustomView.PreviousPage = wpProjectOptions;
            }
        }

        private void ckCreateNavisworksView_Unchecked(object sender, RoutedEventArgs e)
        {
            // With no view to create, the options page leads to wpResults, and Back from there
            // returns to it.
            wpProjectOptions.NextPage = wpResults;
            wpResults.PreviousPage = wpProjectOptions;
        }

        private void ckCreateCustomView_Checked(object sender, RoutedEventArgs e)
        {
            // The try absorbs calls that arrive while the XAML is still loading, before the page
            // fields have been assigned.
            try
            {
                wpProjectOptions.NextPage = wpCustomView;
                wpNavisworksView.PreviousPage = wpCustomView;
            }
            catch { }
        }

        private void ckCreateCustomView_Unchecked(object sender, RoutedEventArgs e)
        {
            wpProjectOptions.NextPage = wpNavisworksView;
            wpNavisworksView.PreviousPage = wpProjectOptions;
        }

        private void ckCopyDataTools_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks only when the target file already exists and the window is no longer
                // initializing. A No answer unchecks the box, so nothing is copied. A Yes is kept
                // in bOverWriteFile, so _CopyDataTools does not ask again.
                if (File.Exists(tbNwDataToolsLocation.Text) )
                {
                    if (!_bIsInitializing)
                    {
                        bOverWriteFile = System.Windows.MessageBox.Show(
                            tbNwDataToolsLocation.Text + " already exists." + Environment.NewLine + "Do you want to overwrite it?",
                            Title,
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question,
                            MessageBoxResult.Yes)
                        == MessageBoxResult.Yes;

                        if (!bOverWriteFile)
                            ckCopyDataTools.IsChecked = false;
                    }
                }
            }
            catch { }
        }

        private void ckCopyDataTools_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void ckEnableEditView_Checked(object sender, RoutedEventArgs e)
        {
            // Stores the embedded default script in the matching backing field and raises a change
            // for the script property. That property's getter reads the settings file or the
            // resource, not this field.
            if (_wpCurrent.Name == "wpCustomView")
            {
                _CreateCustomViewScript = Properties.Resources.CreateCustomView;
                PropertyChanged(this, new PropertyChangedEventArgs("CreateCustomViewScript"));
            }
            else
            {
                _CreateNavisworksViewScript = Properties.Resources.CreateCMSNavisworksView;
                PropertyChanged(this, new PropertyChangedEventArgs("CreateNavisworksViewScript"));
            }
        }

        private void ckEnableEditView_Unchecked(object sender, RoutedEventArgs e)
        {
            // Keeps the editor's current text in the backing field. For the custom view it also
            // makes the editor read-only again.
            if (_wpCurrent.Name == "wpCustomView")
            {
                _CreateCustomViewScript = rtbCreateCustomView.Text;
                _bEditAreaViewEnabled = false;
                rtbCreateCustomView.IsReadOnly = true;
                PropertyChanged(this, new PropertyChangedEventArgs("CreateCustomViewScript"));
            }
            else
            {
                _CreateNavisworksViewScript = rtbCreateNavisworksView.Text;
                PropertyChanged(this, new PropertyChangedEventArgs("CreateNavisworksViewScript"));
            }
        }
        
        /// <summary>
        /// Script texts set by the edit check boxes and by btLoadSQLFile_Click. The script property
        /// getters do not read these fields.
        /// </summary>
        string _CreateCustomViewScript, _CreateNavisworksViewScript;
        bool _bEditAreaViewEnabled;
        /// <summary>
        /// Loads a script file for the current view page and shows it. A cancelled dialog returns
        /// "", which clears the setting, and the getter then falls back to the embedded script.
        /// Save() is not called here, so the new path persists only once another setter saves the
        /// settings.
        /// </summary>
        private void btLoadSQLFile_Click(object sender, RoutedEventArgs e)
        {
            if (_wpCurrent.Name == "wpCustomView")
            {
                _CreateCustomViewScript = (_ShowLoadDialog(string.Empty, "SQL script to Create Intermediate View", "sql", "sql", 0));
                
                BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties.Settings.Default.CreateIntermediateViewScript = _CreateCustomViewScript;

                rtbCreateCustomView.Document.Text = CreateCustomViewScript;
            }
            else
            {
                _CreateNavisworksViewScript = (_ShowLoadDialog(string.Empty, "SQL script to Create Intermediate View", "sql", "sql", 0));

                BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties.Settings.Default.CreateNavisworksViewScript = _CreateNavisworksViewScript;

                rtbCreateNavisworksView.Document.Text = CreateNavisworksViewScript;
            }
        }

        /// <summary>
        /// Clears the custom-script path so the getter returns the embedded script, resets that
        /// page's error state and notes, and saves the settings.
        /// </summary>
        private void btDefaultSQLFile_Click(object sender, RoutedEventArgs e)
        {
            if (_wpCurrent.Name == "wpCustomView")
            {
                BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties.Settings.Default.CreateIntermediateViewScript = "";
                rtbCreateCustomView.Document.Text = CreateCustomViewScript;

                CustomViewHasError = false;
                CustomViewErrors = "";
                rtbCreateCustomViewNotes.Text = "";
            }
            else
            {
                BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties.Settings.Default.CreateNavisworksViewScript = "";
                rtbCreateNavisworksView.Document.Text = CreateNavisworksViewScript;

                NavisworksViewHasError = false;
                NavisworksErrors = "";
                rtbCreateNavisworksViewNotes.Text = "";
            }
            Plant3D.Windows.Properties.Settings.Default.Save();
        }
        #endregion

        #region wPSetupDatabase  METHODS and Event Handlers

        /// <summary>
        /// Opens the connection builder and ignores its failures. Only when Connection reports a
        /// change does it reset the cached project paths, persist the new connection details and
        /// refresh the project fields.
        /// </summary>
        private void btDatabaseConnection_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.BuildConnection(this);
            }
            catch (Exception){}
            
            if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ConnectionChanged)
            {
                // Clearing both caches makes the ProjectFile and ProjectPipingFile getters query
                // the new database.
                sProjectFile = string.Empty;
                _sPlant3DProjectFile = string.Empty;
                if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.IsSQLite)
                {
                    // For SQLite the data source file becomes the piping file, which runs the
                    // ProjectPipingFile setter's save and ProjectFile derivation.
                    ProjectPipingFile = BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ConnectionStringBuilder.DataSource;
                }
                else
                {
                    Plant3D.Windows.Properties.Settings.Default.Plant3DDatabaseServer = Database.Connection.ConnectionStringBuilder.DataSource;
                    Plant3D.Windows.Properties.Settings.Default.Plant3DDatabase = Database.Connection.ConnectionStringBuilder.InitialCatalog;
                    Plant3D.Windows.Properties.Settings.Default.ProjectUsesIntegratedSecurity = Database.Connection.ConnectionStringBuilder.IntegratedSecurity;
                    // The user name is stored only for a login without integrated security.
                    if (!Database.Connection.ConnectionStringBuilder.IntegratedSecurity)
                        Plant3D.Windows.Properties.Settings.Default.UserName = Database.Connection.ConnectionStringBuilder.UserID;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                }

                tbProjectName.Text = ProjectName;
                OnPropertyChanged("ProjectFile");
                OnPropertyChanged("ProjectPipingFile");
                

                tbNwDataToolsLocation.Text = NavisworksDataFile;

                // A changed connection counts as a chosen project, so Next is enabled even if
                // tbPlant3dProject is still empty.
                wpSelectProject.CanSelectNextPage = true;

                // When the database is already configured, ResultsMessage is replaced by the
                // ProjectConfigured text, which drops earlier log lines.
                if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.TableExists("CMSRegistry"))
                    ResultsMessage = BrasaTro.TalsaVio.AutoCAD.Plant3D.UserInformation.InformationStrings.ProjectConfigured;
            }
        }
        
        private void btNwDataToolsLocation_Click(object sender, RoutedEventArgs e)
        {
            // A cancelled dialog returns the current text, so the path stays the same.
            tbNwDataToolsLocation.Text = _ShowSaveDialog(tbNwDataToolsLocation.Text, "Navisworks Data tools xml file to be created", "xml", "xml", 0);
        }

        private void btPlant3dProject_Click(object sender, RoutedEventArgs e)
        {
            // The text-change handler is attached only around the programmatic assignment below,
            // so it runs once for the dialog result and is then removed.
            tbPlant3dProject.TextChanged += new TextChangedEventHandler(tbPlant3dProject_TextChanged);
            if (!_bUseProjectConnectionString)
                _bUseProjectConnectionString = true;
            // Resetting the prompt state and clearing SelectedConnectionString to "" lets the
            // version prompt in tbPlant3dProject_TextChanged appear again for the newly chosen
            // file.
            _drEditConnectionStringManually = MessageBoxResult.None;
            SelectedConnectionString = "";

            string sPlant3dProject = "";
            if (!string.IsNullOrEmpty(tbPlant3dProject.Text))
                sPlant3dProject = tbPlant3dProject.Text;

            string sPreviousProject = tbPlant3dProject.Text;
            tbPlant3dProject.Text = _ShowLoadDialog(sPlant3dProject, "Select Plant 3D Project XML File", "db", "db", 0);
            tbPlant3dProject.TextChanged -= new TextChangedEventHandler(tbPlant3dProject_TextChanged);

            // A cancelled dialog returns the previous path. In that case no notifications are
            // raised.
            if (tbPlant3dProject.Text == sPreviousProject)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs("ProjectName"));
            PropertyChanged(this, new PropertyChangedEventArgs("ProjectFile"));
        }

        /// <summary>
        /// None means the version prompt has not been answered. The answer is kept, so the prompt
        /// appears at most once until btPlant3dProject_Click resets it.
        /// </summary>
        MessageBoxResult _drEditConnectionStringManually = MessageBoxResult.None;
        private void tbPlant3dProject_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler is attached while the box has focus, so typed edits reload the project.
            // tbPlant3dProject_LostFocus removes it again.
            tbPlant3dProject.TextChanged += new TextChangedEventHandler(tbPlant3dProject_TextChanged);
            if (_bUseProjectConnectionString)
                _bUseProjectConnectionString = true;
        }

        private void tbPlant3dProject_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Detaches the typing handler and refreshes tbNwDataToolsLocation from its
                // binding. Errors are ignored.
                tbPlant3dProject.TextChanged -= new TextChangedEventHandler(tbPlant3dProject_TextChanged);
                tbNwDataToolsLocation.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
            }
            catch { }
        }
        
        /// <summary>
        /// Reacts to a new project path. It enables Next, reloads the connection from the file in
        /// the non-UsePlant3D mode, logs the project and rewires the page order for an already
        /// configured project. Typing runs it once per keystroke, so each keystroke appends a
        /// "Found project" line.
        /// </summary>
        private void tbPlant3dProject_TextChanged(object sender, TextChangedEventArgs e)
        {
            wpSelectProject.CanSelectNextPage = !string.IsNullOrEmpty(tbPlant3dProject.Text);

            if (!BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.UsePlant3d)
            {
                try
                {
                    // FileInfo throws for an empty or invalid path. The outer catch then skips
                    // reading the connection and saving the setting.
                    FileInfo fi = new FileInfo(tbPlant3dProject.Text);
                    // Can be SQLite Database File or PROJECTDATA Meta.db file

                    // Verify if the Connection String needs to be updated to reflect the change in the file.
                    if (_bUseProjectConnectionString)
                    {
                        try
                        {
                            Plant3D.Database.Connection.ReadProjectDataConnectionFile(tbPlant3dProject.Text);
                            // Prefers the builder's connection string and falls back to the raw
                            // string when there is no builder.
                            SelectedConnectionString = (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ConnectionStringBuilder != null) ? 
                                BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ConnectionStringBuilder.ConnectionString : BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ConnectionString;
                        }
                        catch (ProjectFileIsNotCorrectVersion) {
                            if (_drEditConnectionStringManually == MessageBoxResult.None)
                            {
                                // SelectedConnectionString starts null, not "". The prompt
                                // therefore appears only after btPlant3dProject_Click has set it
                                // to an empty string.
                                if (SelectedConnectionString == "")
                                {

                                    _drEditConnectionStringManually = System.Windows.MessageBox.Show("The project file is not versioned correctly. SylaRix Solutions would like you to configure the project. The configuration will let SylaRix Solutions setup the CMS tables." + Environment.NewLine + "Use SylaRix wizard to Build Connection String?",
                                        Title,
                                        MessageBoxButton.YesNoCancel,
                                        MessageBoxImage.Question,
                                        MessageBoxResult.Yes);
                                    // Yes opens the connection builder through
                                    // btDatabaseConnection_Click. No or Cancel stops further
                                    // reloads from the project file, so the existing connection is
                                    // kept.
                                    if (_drEditConnectionStringManually == MessageBoxResult.Yes)
                                        btDatabaseConnection_Click(btDatabaseConnection, new RoutedEventArgs());
                                    else
                                        _bUseProjectConnectionString = false;
                                }
                            }
                        }
                        catch { }
                    
                        tbProjectName.Text = ProjectName;
                        tbNwDataToolsLocation.Text = NavisworksDataFile;
                    }
                    Plant3D.Windows.Properties.Settings.Default.PipingDatabaseFile = tbPlant3dProject.Text;
                    Plant3D.Windows.Properties.Settings.Default.Save();
                }
                catch { }
            }
            ResultsMessage = ResultsMessage + "Found project: " + ProjectName + Environment.NewLine;
            OnPropertyChanged("ProjectName");
            OnPropertyChanged("ProjectFile");

            // A project that already has CMSRegistry and an existing data-tools file skips the
            // data-tools page. Disabling both view check boxes makes wpProjectOptions_Enter route
            // to wpResults.
            if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.TableExists("CMSRegistry"))
                if (!string.IsNullOrEmpty(tbNwDataToolsLocation.Text))
                    if (System.IO.File.Exists(tbNwDataToolsLocation.Text))
                    {
                        wpSelectProject.NextPage = wpProjectOptions;
                        wpProjectOptions.PreviousPage = wpSelectProject;
                        ckCreateCustomView.IsEnabled = false;
                        ckCreateNavisworksView.IsEnabled = false;
                        return;
                    }
            // A configured project with no data-tools path is sent through wpNavisworksDataTools
            // first.
            if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.TableExists("CMSRegistry"))
                if (string.IsNullOrEmpty(tbNwDataToolsLocation.Text))
                {
                    wpSelectProject.NextPage = wpNavisworksDataTools;
                    wpProjectOptions.PreviousPage = wpNavisworksDataTools;
                }
        }

        private void BuildConnectionString_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the connection builder controls marks the connection as hand-built, so
            // later project path edits do not replace it.
            if (_bUseProjectConnectionString)
                _bUseProjectConnectionString = false;
        }

        private void BuildConnectionString_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void cbDatabaseDriver_SelectionChanged(object sender, Controls.SelectionChangedEventArgs e)
        {
        }

        private void ckIntSecurity_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckIntSecurity_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        #endregion
        
        #region wPSelectProject METHODS and Events

        private void wzSetup_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets the complete page chain when the wizard loads. These links replace any that a
            // constructor set earlier.
            wpWelcome.NextPage = wpSelectProject;
            wzSetup.CurrentPage = Properties.Settings.Default.DoNotShowWelcomeScreen ? wpSelectProject : wpWelcome;
            wpSelectProject.CanSelectPreviousPage = false;
            wpSelectProject.NextPage = wpNavisworksDataTools;
            wpNavisworksDataTools.PreviousPage = wpSelectProject;
            wpNavisworksDataTools.NextPage = wpProjectOptions;
            wpProjectOptions.PreviousPage = wpNavisworksDataTools;
            wpCustomView.PreviousPage = wpProjectOptions;
            wpCustomView.NextPage = wpNavisworksView;
            wpNavisworksView.NextPage = wpResults;
            wpResults.CanSelectPreviousPage = false;
            
            // The options page goes to wpCustomView, wpNavisworksView or wpFinish, depending on
            // which view check boxes start out checked.
            if (ckCreateCustomView.IsChecked == true)
            {
                wpProjectOptions.NextPage = wpCustomView;
            }
            else if (ckCreateNavisworksView.IsChecked == true)
            {
                wpProjectOptions.NextPage = wpNavisworksView;
            }
            else
            {
                wpProjectOptions.NextPage = wpFinish;
            }

            // A license message is put in front of each page description. When the license is
            // invalid, the welcome and project pages lead straight to wpFinish.
            if (!string.IsNullOrEmpty(LicenseMessage))
            {
                wpWelcome.Description = LicenseMessage + Environment.NewLine + wpWelcome.Description;
                wpSelectProject.Description = LicenseMessage + Environment.NewLine + wpSelectProject.Description;
                wpNavisworksDataTools.Description = LicenseMessage + Environment.NewLine + wpNavisworksDataTools.Description;
                wpProjectOptions.Description = LicenseMessage + Environment.NewLine + wpProjectOptions.Description;
                wpCustomView.Description = LicenseMessage + Environment.NewLine + wpCustomView.Description;
                wpNavisworksView.Description = LicenseMessage + Environment.NewLine + wpNavisworksView.Description;
                wpResults.Description = LicenseMessage + Environment.NewLine + wpResults.Description;
                wpFinish.Description = LicenseMessage + Environment.NewLine + wpFinish.Description;
                if (!IsLicenseValid)
                {
                    this.wpWelcome.NextPage = this.wpFinish;
                    this.wpSelectProject.NextPage = this.wpFinish;
                }
            }
        }

        private void tbProjectFile_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void tbProjectFile_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void tbProjectFile_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void btProjectFile_Click(object sender, RoutedEventArgs e)
        {
            // This local shadows the sProjectFile field. With an empty box the dialog starts from
            // the bare name "xml".
            string sProjectFile = "";
            
            if (!string.IsNullOrEmpty(tbProjectFile.Text))
                sProjectFile = tbProjectFile.Text;
            else
                sProjectFile = "xml";

            // A cancel returns the starting name, so ProjectFile may become "xml".
            this.ProjectFile = _ShowLoadDialog(sProjectFile, "Select Plant 3D Project XML File", "xml", "xml", 0);
            tbProjectFile.Text = this.ProjectFile;
            
            this.tbPlant3dProject.TextChanged += new TextChangedEventHandler(tbPlant3dProject_TextChanged);
            // Points tbPlant3dProject at the meta.db next to the chosen XML, with the text-change
            // handler attached only for this assignment. "D:\Proj\Alpha.xml" becomes
            // "D:\Proj\36\meta.db".
            this.tbPlant3dProject.Text = Path.GetDirectoryName(tbProjectFile.Text) + @"\36\meta.db";
            this.tbPlant3dProject.TextChanged -= new TextChangedEventHandler(tbPlant3dProject_TextChanged);
        }

        private void btProjectConfigFile_Click(object sender, RoutedEventArgs e)
        {
            string sProjectConfigFile = "";

            if (!string.IsNullOrEmpty(tbAppConfig.Text))
                sProjectConfigFile = tbAppConfig.Text;

            // A cancelled dialog returns the current name, which is written back unchanged.
            ConfigurationFile = _ShowLoadDialog(sProjectConfigFile, "Select SylaRix Solution Plant 3D Project Configuration File", "xml", "xml", 0);
        }
        #endregion
        
        private void wpNavisworksDataTools_Leave(object sender, RoutedEventArgs e)
        {
            // Copies the data-tools file only when moving forward with ckCopyDataTools checked.
            // The result is ignored, and failures show up only in ResultsMessage.
            if(NavDirection == NavigationDirection.Next)
                if ((bool)ckCopyDataTools.IsChecked)
                    _CopyDataTools();
        }
        
        private void wpNavisworksDataTools_Enter(object sender, RoutedEventArgs e)
        {
            CurrentStep = SetupStep.NavisworksDataTools;
        }

        private void tbAppConfig_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text is ignored, and a value is written only when it differs from the current
            // file name. This avoids reassigning the same name and the change notification that
            // comes with it.
            if (!string.IsNullOrEmpty(tbAppConfig.Text))
                if (tbAppConfig.Text != this.Configuration.FileName)
                {
                    this.Configuration.FileName = tbAppConfig.Text;
                }
        }

        private void wzrdConfigureProject_Loaded(object sender, RoutedEventArgs e)
        {
            // Loads a syntax-highlighting definition from an embedded resource and gives it to
            // both script editors, then fills the note boxes.
            System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            OnPropertyChanged("AllowProjectSelection");
            try
            {
                using (Stream s = executingAssembly.GetManifestResourceStream("Plant3D.Windows.Resources.SQL.CreateCustomViewTemplate.sql"))
                {
                    using (StreamReader reader = new StreamReader(s))
                    {
                        string result = reader.ReadToEnd();
                        // Each editor gets its own XmlReader over the same text, because a reader
                        // is forward-only and HighlightingLoader.Load consumes it.
                        using (XmlReader xshd = XmlReader.Create(new StringReader(result)))
                        {
                            rtbCreateCustomView.SyntaxHighlighting = HighlightingLoader.Load(xshd, HighlightingManager.Instance);
                            rtbCreateCustomView.Document.Text = CreateCustomViewScript;

                        }
                        using (XmlReader xshd = XmlReader.Create(new StringReader(result)))
                        {
                            rtbCreateNavisworksView.SyntaxHighlighting = HighlightingLoader.Load(xshd, HighlightingManager.Instance);
                            rtbCreateNavisworksView.Document.Text = CreateNavisworksViewScript;
                        }
                    }
                }
            }
            catch { }
            rtbCreateCustomViewNotes.Text = UserInformation.InformationStrings.IntermediateQueryMessage;
            rtbCreateNavisworksViewNotes.Text = UserInformation.InformationStrings.NavisworksQueryMessage;
            rtbDataToolsMessage.Text = UserInformation.InformationStrings.DataToolsMessage;
            rtbInitializationMessage.Text = UserInformation.InformationStrings.OptionsMessage;
            rtbSetupDatabaseMessage.Text = UserInformation.InformationStrings.SetupDatabaseMessage;
        }

        private void cmdHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Help.HelpProvider.ReadHelpFile(CurrentStep);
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
        /// Every close that is not a Finish runs RollBackChanges and undoes what the rollback flags
        /// record. That includes Cancel and the title-bar close button.
        /// </summary>
        private void wzrdConfigureProject_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Returning without setting e.Cancel lets the window close in both branches. Only a
            // Finish close keeps the changes.
            if (NavDirection == NavigationDirection.Finish)
            {
                return;
            }
            else
            {
                RollBackChanges();
            }
        }

        private void wzSetup_Help(object sender, RoutedEventArgs e)
        {
            // Opens the help for whichever step the last Enter handler recorded.
            Help.HelpProvider.ReadHelpFile(CurrentStep);
        }
    }
}
