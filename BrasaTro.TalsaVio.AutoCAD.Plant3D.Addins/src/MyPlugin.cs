/*
 * Hosts the AutoCAD extension application for a Plant 3D add-in, wiring the add-in's state to
 * document, command, system variable, idle and quit events. Initialize records where the assembly
 * lives, loads the shared Projects configuration and subscribes the handlers. DocumentActivated
 * then shows license notices, repoints the shared database connection at the activated piping
 * model's project, builds menus and ribbons, and hooks that drawing's BeginSave. On SaveComplete,
 * SaveData runs when the project is enabled, the license passes and SaveCount is not above zero.
 * Static properties keep per-user flags in the registry, and AddinEnabled keeps the Projects list
 * in step with whether the project database has an AddinConfiguration table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Palettes;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events;
using BrasaTro.TalsaVio.Controls.Database.Security;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration;
using System.Security;

using System.CodeDom.Compiler;
using Exceptions = BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Exceptions;
using Exception = System.Exception;
using System.Windows;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement;

using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Interface;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins
{
    /// <summary>
    /// Entry point of the add-in for AutoCAD.
    /// </summary>
    [Guid("5E22CF7A-9816-42A3-8D69-4D22548CD2C4")]
    public partial class MyPlugin : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        #region Declarations

        #region Class variables

        System.Random _rndLicNot = new System.Random();
        
        /// <summary>
        /// Windows Forms timer whose Tick events stop once LicenseReminder_Idle sees a valid
        /// license and sets Enabled to false.
        /// </summary>
        System.Windows.Forms.Timer _timLicNot = new System.Windows.Forms.Timer();

        #endregion

        #region Public variables

        /// <summary>
        /// Single shared SQL editor palette, null until either CreateSQLEditorPalette overload
        /// creates it. IsSQLEditorPaletteVisible and the BACKGROUNDPLOT branch of
        /// vellaLin_SystemVariableChanged read it, DocumentActivated refreshes it, and Terminate
        /// disposes it.
        /// </summary>
        internal static QueryEditorPalette _paletteSet = null;

        /// <summary>
        /// Filled in Initialize from Projects.FileName before Projects.Load runs, so it holds the
        /// path even when loading fails.
        /// </summary>
        private static string _ProjectFile = null;

        private static bool _RemoveAddin = false;
        
        private static bool _RemoveBundleOnExit = false;
        
        /// <summary>
        /// Piping-model document last activated. Its database carries the BeginSave and
        /// SaveComplete handlers, and every detach goes through this field. DocumentActivated sets
        /// it to null when an untitled, null or non-piping document becomes active, and the
        /// handlers that use it wrap the access in try blocks for that case.
        /// </summary>
        private Document _CurrentModel = null;
        
        /// <summary>
        /// Text written to the command line by DocumentActivated when the license is valid and
        /// bFirstRun is true.
        /// </summary>
        private string _LicenseInformation = null;
        
        private static bool _bIsEnabled = false;
        
        public static bool bMenuLoaded = false;

        /// <summary>
        /// Shared project configuration created in Initialize. AddinEnabled reloads and saves it on
        /// each access, and IsProjectFileAccessible and Terminate read it directly, so they expect
        /// Initialize to have created it.
        /// </summary>
        public static Windows.Setup.Configuration.Projects Projects;
        
        /// <summary>
        /// Read by DocumentActivated together with IsLicenseValid to decide whether
        /// LicenseInformation is printed, and set to true again after each enabled activation.
        /// </summary>
        public bool bFirstRun = true;
        
        /// <summary>
        /// Set to true by vellaLin_CommandWillStart when a command whose name contains "quit"
        /// starts.
        /// </summary>
        private bool bIsQuitting = true;
        
        /// <summary>
        /// Assembly, file and folder of the running add-in, captured at the start of Initialize
        /// before anything can fail.
        /// </summary>
        public static Assembly _CurrentAssembly;
        
        public static System.IO.FileInfo _fiAssembly;
        
        public static System.IO.DirectoryInfo _diAssembly;

        public static bool bConfigCanceled = false;

        static bool MenuInitialized = false;

        /// <summary>
        /// AddinTabInitialized and RibbonTabInitialized hold the return values of the ribbon
        /// builders when the MENUECHO branch of vellaLin_SystemVariableChanged runs them.
        /// </summary>
        static bool AddinTabInitialized = false;

        static bool RibbonTabInitialized = false;
        #endregion

        #region Private Variables

        /// <summary>
        /// Once true, vellaLin_Idle stops calling the update check. Initialize resets it to false,
        /// so each load checks once.
        /// </summary>
        private static bool __CheckForUpdateComplete = false;

        /// <summary>
        /// Set to true by the AddinEnabled setter after it copies an inaccessible projects file
        /// into TEMP. It picks the wording of the read-only and enabled messages in that setter and
        /// in DocumentActivated.
        /// </summary>
        private static bool __ShowTemporaryPrompt = false;
        
        #endregion

        #region Public properties

        /// <summary>
        /// Plant Project database file
        /// </summary>
        public static string ProjectFile
        {
            get { return _ProjectFile; }
            set { _ProjectFile = value; }
        }
        
        /// <summary>
        /// Remove add-in after next time the project is activated and connected
        /// </summary>
        public static bool RemoveAddin
        {
            get { return _RemoveAddin; }
            set { _RemoveAddin = value; }
        }
        
        /// <summary>
        /// Remove the entire bundle at end of Application processing in typical end user mode
        /// </summary>
        public static bool RemoveBundleOnExit
        {
            get { return _RemoveBundleOnExit; }
            set { _RemoveBundleOnExit = value; }
        }

        /// <summary>
        /// string containing license information
        /// </summary>
        public string LicenseInformation
        {
            get { return this._LicenseInformation; }
            set { this._LicenseInformation = value; }
        }

        internal static bool CheckForUpdateComplete
        {
            get { return __CheckForUpdateComplete; }
            set { __CheckForUpdateComplete = value; }
        }

        /// <summary>
        /// False when no palette has been created or when reading Visible throws, so callers never
        /// see an exception from the palette here.
        /// </summary>
        public static bool IsSQLEditorPaletteVisible
        {
            get
            {
                try
                {
                    if (MyPlugin._paletteSet == null)
                        return false;

                    return MyPlugin._paletteSet.Visible;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Determines if temporary notification should be displayed when user is in project read only mode with no lock
        /// </summary>
        public static bool ShowTemporaryPrompt
        {
            get { return __ShowTemporaryPrompt; }
            set { __ShowTemporaryPrompt = value; }
        }

        /// <summary>
        /// Status of whether Projects file is accessible
        /// </summary>
        public static bool IsProjectFileAccessible
        {
            get
            {
                // Passes Projects.UserHasAccess straight through, so it needs Projects to have
                // been created in Initialize.
                return Projects.UserHasAccess;
            }
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Get Registry name of the current AutoCAD product
        /// </summary>
        /// <remarks>
        /// Property contains only value needed to access current product in 
        /// registry.
        /// </remarks>
        private static string CurrentProduct
        {
            // Returns the CurVer string stored under
            // HKCU\SOFTWARE\Autodesk\AutoCAD\<CurrentVersion>. FirstRun uses it as the name of the
            // product subkey below that version key.
            get
            {
                // This throws if the key or the CurVer value is absent. FirstRun and its setter
                // read it inside their own try blocks to absorb that.
                string sSoft = Microsoft.Win32.Registry.CurrentUser.OpenSubKey
                    (@"SOFTWARE\Autodesk\AutoCAD\" + CurrentVersion,false).
                    GetValue("CurVer").ToString();

                return sSoft;
            }
        }

        /// <summary>
        /// Current version of AutoCAD
        /// </summary>
        /// <remarks>
        /// Property returns only value needed to access current product version
        /// in registry. Version contains major and minor version.
        /// </remarks>
        private static string CurrentVersion
        {
            // Builds the version key name as "R" + major + "." + minor. For example, an
            // Application.Version of 24.1 gives "R24.1", which CurrentProduct and FirstRun append
            // to their registry paths.
            get
            {
                int iVersion = 0;
                
                string sVersion = "R";
                iVersion = Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major;
                sVersion = sVersion + iVersion.ToString() + "." +
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor;

                return sVersion;
            }
        }

        /// <summary>
        /// Determines if the software has been run before or not.
        /// </summary>
        /// <remarks>
        /// Property keeps track of first time run of the Plant3D 3D Nwt to 
        /// Plant3D Converter.  Registry will be used to keep track of
        /// the add-in notifications.
        /// </remarks>
        public static bool FirstRun
        {
            // Defaults to true and opens the product key read-only. A stored DWORD of 1 gives true
            // and 0 gives false. A non-numeric value makes Convert.ToInt32 throw, and the catch
            // returns the default true.
            get
            {
                bool bFirst = true;
                Microsoft.Win32.RegistryKey regKey = null;
                
                try
                {
                    regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey
                        (@"SOFTWARE\Autodesk\AutoCAD\" + CurrentVersion + "\\" +
                            CurrentProduct, false);

                    //Check the regkey value and return value accordingly
                    // A missing key (or product key) throws, is caught, and returns true. A missing
                    // value converts from null to 0 and returns false.
                    bFirst = Convert.ToBoolean(
                        Convert.ToInt32(regKey.GetValue("FirstRun")));
                    
                    regKey.Close();
                }
                catch
                {
                }

                return bFirst;
            }
            // CreateSubKey opens the key writable and creates it if missing. The bool is stored as
            // a DWORD, true as 1 and false as 0. Every failure is swallowed, so a denied write
            // leaves the old value in place without notice.
            set
            {
                try
                {
                    Microsoft.Win32.RegistryKey regKey = 
                        Microsoft.Win32.Registry.CurrentUser.
                        CreateSubKey(@"SOFTWARE\Autodesk\AutoCAD\" +
                        CurrentVersion + "\\" + CurrentProduct);
                    
                    regKey.SetValue("FirstRun", value, 
                        Microsoft.Win32.RegistryValueKind.DWord);
                    regKey.Flush();
                    regKey.Close();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Returns folder where configuration data file is stored.
        /// </summary>
        /// <remarks>
        /// Property checks the value of the ConfigFolder from registry, to find
        /// out if the configuration file(s) for the Plant3D 3D Nwt to 
        /// Plant3D Converter are saved in a different folder. Registry will be 
        /// used to get the location of the config file only.
        /// </remarks>
        public static string ConfigurationFolder
        {
            // OpenSubKey yields null when the add-in key is missing, and GetValue then throws
            // inside the try. The same happens when the ConfigFolder value is absent, so in both
            // cases the getter returns an empty string.
            get
            {
                string Folder = "";
                Microsoft.Win32.RegistryKey regKey = null;

                regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                    @"SOFTWARE\BrasaTro\TalsaVio\AutoCAD\Plant3D\Plant3D 3D Nwt to " +
                    "Plant3D Converter 2.5", false);

                try
                {
                    Folder = regKey.GetValue("ConfigFolder").ToString();
                    
                    regKey.Close();
                }
                catch
                {
                }

                return Folder;
            }
            // Writes ConfigFolder as a REG_SZ string under the add-in's own HKCU key, creating the
            // key if needed. Failures are swallowed.
            set
            {
                try
                {
                    Microsoft.Win32.RegistryKey regKey =
                        Microsoft.Win32.Registry.CurrentUser.
                        CreateSubKey(@"SOFTWARE\BrasaTro\TalsaVio\AutoCAD\Plant3D\" +
                        @"Plant3D 3D Nwt to Plant3D Converter 2.5");

                    regKey.SetValue("ConfigFolder", value,
                        Microsoft.Win32.RegistryValueKind.String);
                    regKey.Flush();
                    regKey.Close();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Primary switch to enable/disable the add-in
        /// </summary>
        /// <remarks>
        /// Property to access whether the add-in is enabled for the current project
        /// </remarks>
        public static bool AddinEnabled
        {
            // The getter has side effects. It reloads Projects and may add or remove the current
            // project's entry and save the file, depending on whether the project database has an
            // AddinConfiguration table. Every exception yields false. Untitled drawings, whose
            // names start with "drawing" such as Drawing1.dwg, and the no-document case are
            // rejected before any of that.
            get
            {
                try
                {
                    if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument == null ||
                        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name.ToLower().StartsWith("drawing"))
                    {
                        return false;
                    }

                    // Reloads from disk on every read, so changes saved by another session or by
                    // the setter are seen.
                    Projects.Load();

                    // The indexer returns null for a project that is not listed, which starts the
                    // path that registers the project.
                    if (Projects.ProjectList[Functions.DocumentFunctions.ProjectName] == null)
                    {
                        if (!Projects.UserHasAccess)
                        {
                            // The exception is thrown and caught at once, only to carry
                            // SupportInfo and ProjectName into the command line message before
                            // returning false.
                            try
                            {
                                throw new Exceptions.UnauthorizedProjectAccessException(Functions.DocumentFunctions.ProjectName);
                            }
                            catch (Exceptions.UnauthorizedProjectAccessException accessEx)
                            {
                                string MessageString = "\nProject access error: {0}" + System.Environment.NewLine + "{1}";

                                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.
                                    WriteMessage(string.Format(MessageString, accessEx.SupportInfo, accessEx.ProjectName));
                                return false;
                            }
                            catch
                            {
                            }
                        }

                        // Sets the shared connection string if it is still empty, because
                        // TableExists below queries through it.
                        if (string.IsNullOrEmpty(AutoCAD.Plant3D.Database.Connection.ConnectionString))
                        {
                            AutoCAD.Plant3D.Database.Connection.ConnectionString =
                                AutoCAD.Plant3D.Addins.Functions.DocumentFunctions.ConnectionString;
                        }

                        // An unlisted project whose database has the table is added with a final
                        // argument of true and saved, then read back after the reload below. An
                        // unlisted project without the table returns true without being added.
                        if (AutoCAD.Plant3D.Database.Connection.TableExists("AddinConfiguration"))
                        {
                            ProjectListObject projectItem = new ProjectListObject(
                                Functions.DocumentFunctions.ProjectName,
                                Functions.DocumentFunctions.Plant3DProjectFile,
                                Functions.DocumentFunctions.ConnectionString, true);

                            Projects.ProjectList.Add(projectItem);
                            Projects.Save();
                        }
                        else
                        {
                            return true;
                        }

                        Projects.Load();
                    }
                    else if (!AutoCAD.Plant3D.Database.Connection.TableExists("AddinConfiguration"))
                    {
                        Projects.ProjectList.Remove(Projects.ProjectList[Functions.DocumentFunctions.ProjectName]);
                        Projects.Save();
                        return false;
                    }

                    // Reached for a project that was already listed, or one that was just added
                    // and reloaded. The result is that entry's IsEnabled flag.
                    return Projects.ProjectList[Functions.DocumentFunctions.ProjectName].IsEnabled;
                }
                catch
                {
                    return false;
                }
            }
            // Expects an active document and a current project that already has an entry in
            // Projects.ProjectList, since it writes to the command line and sets IsEnabled on that
            // entry directly.
            set
            {
                string MessageString = null;

                // Without access to the projects file, saves go to a copy in TEMP through
                // WriteableFileName. The Contains test keeps a file that is already under TEMP
                // from being copied again.
                if (!Projects.UserHasAccess)
                {
                    if (!Projects.FileName.Contains(System.Environment.GetEnvironmentVariable("TEMP")))
                    {
                        Projects.WriteableFileName = Functions.FileFunctions.CopyToTempFolder(Projects.FileName);
                        ShowTemporaryPrompt = true;
                    }
                }

                // Four messages: disabled with or without the temporary-data hint, and enabled
                // either saving to temporary drawing data or to the project.
                if (!value)
                {
                    if (ShowTemporaryPrompt)
                    {
                        MessageString = "\n" + Functions.DocumentFunctions.ProjectName +
                            @" is currently in ReadOnly mode and will not be able to save data. You may save temporary information to this " +
                            "drawing.  If the icon in the quick-access toolbar is available, you may also export the information to be used on commit.";
                    }
                    else
                    {
                        MessageString = "\n" + Functions.DocumentFunctions.ProjectName +
                            @" is currently in ReadOnly mode and will not be able to save data." +
                            "  You may export the information to be used on commit.";
                    }
                }
                else if (ShowTemporaryPrompt)
                {
                    MessageString = "\n" + Functions.DocumentFunctions.ProjectName +
                        " is enabled. You may save temporary information to this drawing.";
                }
                else
                {
                    MessageString = "\n" + Functions.DocumentFunctions.ProjectName +
                        " is enabled and will save data to the project.";
                }

                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.
                    WriteMessage(MessageString + System.Environment.NewLine);

                // Sets the flag and saves after the message, so a failure in Save comes after the
                // user has already been told the new state.
                Projects.ProjectList[Functions.DocumentFunctions.ProjectName].IsEnabled = value;
                Projects.Save();
            }
        }

        /// <summary>
        /// Defaults to true. A missing key leaves regKey null, the read throws and the catch keeps
        /// true. A key without IsConfigured returns false, because Convert.ToBoolean(null) is
        /// false. Otherwise the stored DWORD must be non-zero and Global.Default.ProjectConfigFile
        /// must be non-empty.
        /// </summary>
        public static bool AddinConfigured
        {
            get
            {
                bool   bEnabled = true;
                Microsoft.Win32.RegistryKey regKey = null;

                regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                    @"SOFTWARE\BrasaTro\TalsaVio\AutoCAD\Plant3D\Plant3D 3D Nwt to Plant3D" +
                    @" Converter 2.5", false);

                try
                {   //Check the regkey value and return value accordingly
                    bEnabled = Convert.ToBoolean(regKey.GetValue("IsConfigured")) &&
                        (!string.IsNullOrEmpty(Windows.Global.Default.ProjectConfigFile));

                    regKey.Close();
                }
                catch
                {
                }

                return bEnabled;
            }
            // Stores the flag as a DWORD, 1 or 0, under the add-in's own HKCU key, creating the
            // key if needed. Failures are swallowed.
            set
            {
                //The regkey value gets created when Project is
                //first configured.
                try
                {
                    Microsoft.Win32.RegistryKey regKey =
                        Microsoft.Win32.Registry.CurrentUser.
                        CreateSubKey(@"SOFTWARE\BrasaTro\TalsaVio\AutoCAD\Plant3D\" +
                        "Plant3D 3D Nwt to Plant3D Converter 2.5");

                    regKey.SetValue("IsConfigured", value,
                        Microsoft.Win32.RegistryValueKind.DWord);
                    regKey.Flush();
                    regKey.Close();
                }
                catch
                {

                }
            }
        }
        #endregion
        #endregion

        #region Events

        /// <summary>
        /// Runs when AutoCAD loads the assembly. The nested try lets a failure in Projects setup
        /// pass without stopping the event subscriptions below. Any later failure is written to the
        /// active document's command line.
        /// </summary>
        void IExtensionApplication.Initialize()
        {
            CheckForUpdateComplete = false;
            _CurrentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            _fiAssembly = new System.IO.FileInfo(_CurrentAssembly.Location);
            _diAssembly = new System.IO.DirectoryInfo(_fiAssembly.DirectoryName + "");
           
            try
            {
                try
                {
                    Projects = new Windows.Setup.Configuration.Projects();

                    ProjectFile = Projects.FileName;
                    Projects.Load();
                }
                catch
                {
                }

                #region Document Event Handlers

                // Activation drives the main per-document setup in DocumentActivated. Deactivation
                // and destruction only detach save handlers from _CurrentModel.
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated +=
                    new DocumentCollectionEventHandler(
                    vellaLin_DocumentActivated);
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentToBeDeactivated +=
                    new DocumentCollectionEventHandler(
                    vellaLin_DocumentToBeDeactivated);
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentDestroyed += new
                    DocumentDestroyedEventHandler(vellaLin_DocumentDestroyed);

                // Command events are attached only to the document active at load time. Documents
                // opened later do not get them here, nor does a load with no drawing open.
                if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument != null)
                {
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.CommandWillStart +=
                        new CommandEventHandler(vellaLin_CommandWillStart);
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.CommandEnded +=
                        new CommandEventHandler(vellaLin_CommandEnded);
                }
                Autodesk.AutoCAD.ApplicationServices.Application.SystemVariableChanged +=
                    new SystemVariableChangedEventHandler(vellaLin_SystemVariableChanged);

                #endregion

                #region Command event handlers
                // Idle fires repeatedly while AutoCAD waits for input. vellaLin_Idle uses
                // CheckForUpdateComplete so the update check succeeds only once per load.
                Autodesk.AutoCAD.ApplicationServices.Application.Idle += new EventHandler(vellaLin_Idle);
                Autodesk.AutoCAD.ApplicationServices.Application.BeginQuit +=
                    new EventHandler(cmsaP3dNwLink_BeginQuit);
                #endregion
            }
            catch (Autodesk.AutoCAD.Runtime.Exception eEx)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(
                    "\nError: " + eEx.Message + System.Environment.NewLine);
            }
            catch (Exception ex)
            {
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor.
                    WriteMessage("\nError: " + ex.Message + System.Environment.NewLine);
            }
        }
        
        /// <summary>
        /// Loads the license, then picks one notice: the evaluation message for an unexpired
        /// evaluation, an expiry notice for an expired one, or an invalid-license notice. A valid
        /// full license gets no notice and turns the reminder timer off. Only LicensingException is
        /// caught here. Other exceptions leave the handler.
        /// </summary>
        private void LicenseReminder_Idle(object sender, EventArgs e)
        {
            try
            {
                Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.Load();

                if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense)
                {
                    if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                    {
                        DisplayNotification("License Information", 
                            Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationLicenseMessage,
                            new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                        return;
                    }
                }

                // Reached only for a non-evaluation license or an expired evaluation, because the
                // unexpired evaluation case returned above.
                if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense &&
                    Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                {
                    DisplayNotification("License Information",
                        "You are currently using a Plant3D to Plant3D Evaluation license, that has expired." +
                        "Please contact license@vendor.example or purchase a license.",
                        new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/" +
                        "Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                }
                else
                {
                    if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid)
                    {
                        DisplayNotification("License Information",
                            "The Plant3D to Plant3D Converter is currently running without a valid license." +
                            System.Environment.NewLine + " Please contact license@vendor.example for license questions." +
                            System.Environment.NewLine + "Click to open documentation.",
                            new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                    }
                    else
                    {
                        _timLicNot.Enabled = false;
                    }
                }
            }
            catch (Brasatro.Talsavio.Licensing.Licensevalidation.LicensingException licEx)
            {
                DisplayNotification("License Information",
                    "An error occurred loading the license manager." + System.Environment.NewLine +
                    licEx.Message + System.Environment.NewLine + "Please contact license@vendor.example for license questions.",
                    new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
            }
        }

        /// <summary>
        /// The flag is set only after CheckForUpdate returns. If it throws, the catch leaves the
        /// flag false and the next Idle event tries again, subscribing OnUpdateAvailable once more
        /// first.
        /// </summary>
        private void vellaLin_Idle(object sender, EventArgs e)
        {
            if (!MyPlugin.CheckForUpdateComplete)
            {
                try
                {
                    UpdateNotify.OnUpdateAvailable += new AutoUpdateEventHandler(vellaLin_OnUpdateAvailable);
                    
                    UpdateNotify.CheckForUpdate(false, Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.
                        vellaLin.InitializeLicense.HostAssembly);

                    CheckForUpdateComplete = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// The message uses only {0}. AssemblyName.ToString gives the full display name with
        /// version, culture and public key token, and the extra empty argument is ignored. The
        /// handler then unsubscribes itself, so a later update event shows nothing more. Removing a
        /// new delegate works because delegates with the same target and method compare equal.
        /// </summary>
        private void vellaLin_OnUpdateAvailable(object sender, AutoUpdateEventArgs EventArgs)
        {
            string MessageString = "An update for {0} is available! Click here to install.";

            DisplayNotification("Update available!", 
                string.Format(MessageString, 
                    Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.HostAssembly.GetName(), 
                        ""),
                                new Uri(@"http://www.vendor.example"));                
            
            UpdateNotify.OnUpdateAvailable -= new AutoUpdateEventHandler(vellaLin_OnUpdateAvailable);
        }

        /// <summary>
        /// Subscribed only on the document active during Initialize. A command such as QUIT
        /// lowercases to "quit" and matches EndsWith, and both save handlers are then detached from
        /// _CurrentModel.
        /// </summary>
        private void vellaLin_CommandEnded(object sender, CommandEventArgs e)
        {
            if (e.GlobalCommandName.ToLower().EndsWith("quit"))
            {
                _CurrentModel.Database.SaveComplete -= new DatabaseIOEventHandler(vellaLin_SaveComplete);
                _CurrentModel.Database.BeginSave -= new DatabaseIOEventHandler(cmsaP3dNwLink_BeginSave);
            }
        }
        
        /// <summary>
        /// Uses Contains rather than EndsWith, so any command name holding "quit" anywhere sets the
        /// flag.
        /// </summary>
        private void vellaLin_CommandWillStart(object sender, CommandEventArgs e)
        {
            if (e.GlobalCommandName.ToLower().Contains("quit"))
            {
                bIsQuitting = true;
            }
        }
        
        /// <summary>
        /// Subscribed in Initialize, but the body is empty, so quitting runs no add-in code here.
        /// </summary>
        private void cmsaP3dNwLink_BeginQuit(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Detaches from whichever document _CurrentModel holds; the destroyed document in e is not
        /// consulted. The catch absorbs the null _CurrentModel case.
        /// </summary>
        private void vellaLin_DocumentDestroyed(object sender, DocumentDestroyedEventArgs e)
        {
            try
            {
                _CurrentModel.Database.BeginSave -= new DatabaseIOEventHandler(cmsaP3dNwLink_BeginSave);
                _CurrentModel.Database.SaveComplete -= new DatabaseIOEventHandler(vellaLin_SaveComplete);
            }
            catch
            {
            }
        }

        private void _CurrentModel_CommandEnded(object sender, CommandEventArgs e)
        {
        }

        /// <summary>
        /// Saving the user settings makes the choice last across sessions. Unchecking "do not show
        /// again" restores AlwaysConfirm, and checking it stores NeverConfirm.
        /// </summary>
        private void _ConfirmExplode_OnDoNotShowAgainUnchecked(object sender, ConfirmExplodeEventArgs e)
        {
            Properties.Settings.Default.ExplodeArrays = Windows.Confirm.ExplodeArrayEnum.AlwaysConfirm;
            Properties.Settings.Default.Save();
        }

        private void _ConfirmExplode_OnDoNotShowAgainChecked(object sender, ConfirmExplodeEventArgs e)
        {
            Properties.Settings.Default.ExplodeArrays = Windows.Confirm.ExplodeArrayEnum.NeverConfirm;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Only SaveComplete is removed here. BeginSave stays attached until DocumentActivated
        /// detaches it from the previous model or from the same document.
        /// </summary>
        private void vellaLin_DocumentToBeDeactivated(object sender, DocumentCollectionEventArgs e)
        {
            try
            {
                _CurrentModel.Database.SaveComplete -= new DatabaseIOEventHandler(vellaLin_SaveComplete);
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Both activation handlers forward to the same routine, so activation and becoming current
        /// behave the same.
        /// </summary>
        private void vellaLin_DocumentBecameCurrent(object sender, DocumentCollectionEventArgs e)
        {
            DocumentActivated(sender, e);
        }

        private void vellaLin_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            DocumentActivated(sender, e);
        }

        /// <summary>
        /// Drives per-document setup for piping models. It shows license notices on the first
        /// piping activation, rebinds save handlers and the database connection, loads menus and
        /// ribbons, refreshes the palette and prints the project's enabled or read-only state. Any
        /// exception is written to the activated document's command line, with its own try in case
        /// that write fails as well.
        /// </summary>
        private void DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            try
            {
                // Untitled drawings, whose names start with "drawing", and non-piping documents
                // clear _CurrentModel and skip everything, so later saves of those drawings run no
                // add-in save logic.
                if (e.Document == null || e.Document.Name.ToLower().StartsWith("drawing") ||
                    !AutoCAD.Plant3D.Addins.Functions.DocumentFunctions.IsPipingModel)
                {
                    _CurrentModel = null;
                    return;
                }

                try
                {
                    // With a previous model, its save handlers are detached and no notice is
                    // shown. The license notice branch runs only when _CurrentModel was null, that
                    // is, on the first piping activation or after switching from an untitled or
                    // non-piping document.
                    if (_CurrentModel != null)
                    {
                        _CurrentModel.Database.SaveComplete -= new DatabaseIOEventHandler(vellaLin_SaveComplete);
                        _CurrentModel.Database.BeginSave -= new DatabaseIOEventHandler(cmsaP3dNwLink_BeginSave);
                    }
                    else
                    {
                        Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.Load();

                        try
                        {
                            // The same three-way choice as LicenseReminder_Idle, run after a fresh
                            // Load. A valid full license shows nothing.
                            if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense &&
                                !Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                            {
                                DisplayNotification("License Information",
                                    Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationLicenseMessage,
                                    new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                            }
                            else if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense &&
                                Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                            {
                                DisplayNotification("License Information",
                                    "You are currently using a Plant3D to Plant3D Evaluation license, that has expired." +
                                    "Please contact license@vendor.example or purchase a license.",
                                    new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/" +
                                    "Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                            }
                            else
                            {
                                if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid)
                                {
                                    DisplayNotification("License Information",
                                        "The Plant3D to Plant3D Converter is currently running without a valid license." +
                                        System.Environment.NewLine + " Please contact license@vendor.example for license questions." +
                                        System.Environment.NewLine + "Click to open documentation.",
                                        new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                                }
                            }
                        }
                        catch (Brasatro.Talsavio.Licensing.Licensevalidation.LicensingException licEx2)
                        {
                            DisplayNotification("License Information",
                                "An error occurred loading the license manager." + System.Environment.NewLine +
                                licEx2.Message + System.Environment.NewLine + "Please contact license@vendor.example for license questions.",
                                new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                        }
                    }
                }
                catch
                {
                }

                // The menu class and _CurrentModel must both point at the new document before the
                // connection and menu steps below.
                UI.Menus.ixvoNiaMenu.ActiveDocument = e.Document;
                _CurrentModel = e.Document;
                // Only BeginSave is attached on activation. It attaches SaveComplete when a save
                // begins. It is detached first: a model left for an untitled drawing keeps it.
                _CurrentModel.Database.BeginSave -= new DatabaseIOEventHandler(cmsaP3dNwLink_BeginSave);
                _CurrentModel.Database.BeginSave += new DatabaseIOEventHandler(cmsaP3dNwLink_BeginSave);

                try
                {
                    // Switching between drawings from different projects repoints the shared
                    // connection at the activated document's project. Only AutoCAD runtime
                    // exceptions are caught here, and they go to the console.
                    if (Database.Connection.ConnectionString !=
                    Functions.DocumentFunctions.ConnectionString)
                    {
                        Database.Connection.ConnectionString =
                            Functions.DocumentFunctions.ConnectionString;
                    }
                }
                catch (Autodesk.AutoCAD.Runtime.Exception dbEx)
                {
                    Console.WriteLine(dbEx.Message);
                }
               
                try
                {
                    // The menu is rebuilt only when MENUECHO is 1 and the menu file is missing or
                    // lacks any of its macros, pop menu or toolbars. The partial menu is then
                    // loaded from MenuFileDirectory joined to MenuFile with a backslash.
                    if (Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.
                        Application.GetSystemVariable("MENUECHO")) == 1)
                    {
                        if (!UI.Menus.ixvoNiaMenu.MenuFileExists || (UI.Menus.ixvoNiaMenu.MenuFileExists &&
                            (!UI.Menus.ixvoNiaMenu.HasP3dNwMenuMacros || !UI.Menus.ixvoNiaMenu.HasP3dNwPopMenu ||
                            !UI.Menus.ixvoNiaMenu.HasP3dNwToolbars)))
                        {
                                UI.Menus.ixvoNiaMenu.BuildMenu();
                        }

                        Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu
                            (UI.Menus.ixvoNiaMenu.MenuFileDirectory + @"\" + UI.Menus.ixvoNiaMenu.MenuFile);
                    }

                    // Each ribbon builder runs only when its panel is not loaded yet, so repeated
                    // activations do not add panels twice. All exceptions in this menu and ribbon
                    // block are swallowed.
                    if (!UI.Ribbons.ixvoNiaAddinRibbon.IsAddinPanelLoaded)
                    {
                        UI.Ribbons.ixvoNiaAddinRibbon.AddAddinButtons();
                    }

                    if (!UI.Ribbons.PlantRibbonBuilder.IsPanelLoaded)
                    {
                        Plant3D.Addins.UI.Ribbons.PlantRibbonBuilder.BuildRibbon();
                    }
                }
                catch (Exception)
                {
                }

                // Fills the connection string only if the earlier step left it empty, so
                // AddinEnabled below can query the project database.
                if (string.IsNullOrEmpty(AutoCAD.Plant3D.Database.Connection.ConnectionString))
                {
                    AutoCAD.Plant3D.Database.Connection.ConnectionString =
                        AutoCAD.Plant3D.Addins.Functions.DocumentFunctions.ConnectionString;
                }

                if (_paletteSet != null)
                {
                    RefreshSQLEditorPalette();
                }

                // Each read of AddinEnabled reloads Projects and may save it. The else-if below
                // reads the getter a second time when the first read is false.
                if (AddinEnabled)
                {
                    try
                    {
                        if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid &&
                                bFirstRun)
                        {
                            e.Document.Editor.WriteMessage(LicenseInformation + System.Environment.NewLine);
                        }
                        else
                        {
                            // An invalid license prints its Status with an "Error:" prefix, unless
                            // Status already contains "Error".
                            if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid)
                            {
                                if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.Status.Contains("Error"))
                                {
                                    e.Document.Editor.WriteMessage("\nError: " +
                                        Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.Status +
                                            System.Environment.NewLine);
                                }
                            }
                        }
                                                                                    
                        // Only for server connections using SQL logins, neither SQLite nor
                        // integrated security: the user ID and the password from the connection
                        // string, passed through DecryptString, are copied into user settings when
                        // they differ, then saved.
                        if (!Database.Connection.IsSQLite &&
                            !Database.Connection.ConnectionStringBuilder.IntegratedSecurity)
                        {
                            if (Plant3D.Addins.Properties.Settings.Default.
                                UserID != Database.Connection.ConnectionStringBuilder.UserID)
                            {
                                Plant3D.Addins.Properties.Settings.Default.UserID =
                                    Database.Connection.ConnectionStringBuilder.UserID;
                            }
                             
                            if (Plant3D.Addins.Properties.Settings.Default.
                                Password != BrasaTro.TalsaVio.Controls.Database.Security.Security.DecryptString(
                                    Database.Connection.ConnectionStringBuilder.Password))
                            {
                                Plant3D.Addins.Properties.Settings.Default.Password =
                                    BrasaTro.TalsaVio.Controls.Database.Security.Security.DecryptString(
                                        Database.Connection.ConnectionStringBuilder.Password);
                            }

                            Plant3D.Addins.Properties.Settings.Default.Save();
                        }
                        
                        bFirstRun = true;
                    }
                    catch
                    {
                    }
                }
                else if (!AddinEnabled)
                {
                    if (ShowTemporaryPrompt)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                            MdiActiveDocument.Editor.WriteMessage(
                            "\n" + Functions.DocumentFunctions.ProjectName + @" is currently in ReadOnly mode and will not be able to save data. You may save temporary information to this " +
                            "drawing.  If the icon in the quick-access toolbar is available, you may also export the information to be used on commit." +
                            System.Environment.NewLine);
                    }
                    else
                    {
                        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                            MdiActiveDocument.Editor.WriteMessage(
                            "\n" + Functions.DocumentFunctions.ProjectName + @" is currently in ReadOnly mode and will not be able to save data." +
                            "  You may export the information to be used on commit." + System.Environment.NewLine);
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                try
                {
                    if (e.Document != null)
                    {
                        e.Document.Editor.WriteMessage("\nError: " + ex.Message + System.Environment.NewLine);
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                try
                {
                    if (e.Document != null)
                    {
                        e.Document.Editor.WriteMessage("\nError: " + ex.Message + System.Environment.NewLine);
                    }
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// Saves add-in data after a drawing save, but only when SaveCount is not above zero, the
        /// project is enabled, the document is a piping model and a command other than SAVEAS is in
        /// progress. A save with no command in progress, or a SAVEAS, which lowercases to "saveas",
        /// does nothing here.
        /// </summary>
        private void vellaLin_SaveComplete(object sender, DatabaseIOEventArgs e)
        {
            if (Plant3D.Addins.Functions.DocumentFunctions.SaveCount <= 0)
            {
                if (AddinEnabled)
                {
                    if (Plant3D.Addins.Functions.DocumentFunctions.IsPipingModel)
                    {
                        if (!string.IsNullOrEmpty(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                            MdiActiveDocument.CommandInProgress))
                        {
                            if (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.
                                CommandInProgress.ToLower() != "saveas")
                            {
                                try
                                {
                                    // An invalid license or an expired evaluation prints a message
                                    // and returns before SaveData, and the handler stays attached.
                                    // A valid full license passes without a message, and an
                                    // unexpired evaluation prints a success line first.
                                    if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid)
                                    {
                                        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                                            MdiActiveDocument.Editor.WriteMessage(
                                            "\nAddin Load Error: An error occurred loading the license manager." +
                                            System.Environment.NewLine + "License information is not valid for this system." +
                                            System.Environment.NewLine + "Please contact license@vendor.example for license questions.");
                                        return;
                                    }
                                    else
                                    {
                                        if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense)
                                        {
                                            if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                                            {
                                                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                                                    MdiActiveDocument.Editor.WriteMessage(
                                                    "\nAddin Load Error: A valid license has expired. You are currently using a "+
                                                    "Plant3D to Plant3D Evaluation license, that has expired." +
                                                    System.Environment.NewLine + "Please contact license@vendor.example or purchase a license.");
                                                return;
                                            }
                                            else
                                            {
                                                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                                                    MdiActiveDocument.Editor.WriteMessage(
                                                    "\nAddin Load Success: License loaded successfully." +
                                                    System.Environment.NewLine + Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.
                                                        vellaLin.InitializeLicense.EvaluationLicenseMessage);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {                                                                            
                                    // The shared connection string must be set before SaveData, so
                                    // an empty one is filled from the document's project.
                                    if (string.IsNullOrEmpty(AutoCAD.Plant3D.Database.Connection.ConnectionString))
                                    {
                                        AutoCAD.Plant3D.Database.Connection.ConnectionString =
                                            AutoCAD.Plant3D.Addins.Functions.DocumentFunctions.ConnectionString;
                                    }

                                    // After SaveData the count goes up. Starting from 0, the first
                                    // save leaves SaveCount at 1, and later SaveComplete events
                                    // fail the first test and do nothing while it stays above
                                    // zero.
                                    Plant3D.Addins.Functions.DocumentFunctions.SaveData(false);
                                    Plant3D.Addins.Functions.DocumentFunctions.SaveCount++;
                                }
                                catch (System.Data.SQLite.SQLiteException)
                                {
                                    // Only SQLite errors are reported here. Other exceptions from
                                    // SaveData leave the handler before the detach below.
                                    try
                                    {
                                        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.
                                            MdiActiveDocument.Editor.WriteMessage(
                                            "\nSQLite Error: " + System.Environment.NewLine +
                                            "There may be an error in your connection string or the configuration file" +
                                            "may have been updated using a newer version of the software." +
                                            "  Please contact license@vendor.example");
                                    }
                                    catch
                                    {

                                    }
                                }
                                // Reached after a save attempt, even one that raised a SQLite
                                // error. The handler detaches itself from _CurrentModel's
                                // database, so each attachment serves one save.
                                try
                                {
                                    _CurrentModel.Database.SaveComplete -= new DatabaseIOEventHandler(vellaLin_SaveComplete);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event driver to create SQL Editor Palette for drawing
        /// </summary>
        /// <remarks>
        /// Event creates and/or toggles the SQL Editor Panel for use.
        /// </remarks>
        public static QueryEditorPalette CreateSQLEditorPalette(IPaletteSet palette)
        {
            // Toggles the shared palette. It creates the palette and subscribes both visibility
            // handlers when none exists. A visible palette is hidden and stops tracking system
            // variables. A hidden one gets its theme, the supplied palette added, and system
            // variable tracking. Errors go to the console, and the shared instance is returned,
            // which is null if construction failed.
            int DarkMode = 0;

            try
            {
                if (MyPlugin._paletteSet == null)
                {
                    MyPlugin._paletteSet = new QueryEditorPalette();
                    MyPlugin._paletteSet.OnQueryEditorVisibilityChanged +=
                        new QueryEditorEventhandler(_paletteSet_OnQueryEditorVisibilityChanged);
                    MyPlugin._paletteSet.OnQueryEditorClosed +=
                        new QueryEditorEventhandler(_paletteSet_OnQueryEditorClosed);
                }

                if (MyPlugin._paletteSet.Visible)
                {
                    MyPlugin._paletteSet.Visible = false;

                    try
                    {
                        Autodesk.AutoCAD.ApplicationServices.Application.SystemVariableChanged -=
                            new SystemVariableChangedEventHandler(vellaLin_SystemVariableChanged);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // A BACKGROUNDPLOT value of 0 selects the dark theme, and any other value the
                    // light one. vellaLin_SystemVariableChanged applies the same mapping when the
                    // variable changes.
                    DarkMode = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.
                        Application.GetSystemVariable("BACKGROUNDPLOT"));
                    MyPlugin._paletteSet.UseDarkTheme = (DarkMode == 0); 

                    // AddPalette runs on every show, with whatever palette the caller passes.
                    _paletteSet.AddPalette(palette);
                                        
                    // Initialize subscribes this same handler as well. Each show here adds one
                    // subscription, and each hide removes one.
                    Autodesk.AutoCAD.ApplicationServices.
                        Application.SystemVariableChanged +=
                        new SystemVariableChangedEventHandler(vellaLin_SystemVariableChanged);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception aEx)
            {
                Console.WriteLine(aEx.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return MyPlugin._paletteSet;
        }

        /// <summary>
        /// Both palette events copy e.Visible into the ribbon's state and fall back to false when
        /// that assignment throws, so the ribbon's toggle follows the palette.
        /// </summary>
        private static void _paletteSet_OnQueryEditorClosed(object sender, QueryEditorEventArgs e)
        {
            try
            {
                UI.Ribbons.ixvoNiaAddinRibbon.IsSQLEditorPaletteVisible = e.Visible;
            }
            catch
            {
                UI.Ribbons.ixvoNiaAddinRibbon.IsSQLEditorPaletteVisible = false;
            }
        }

        private static void _paletteSet_OnQueryEditorVisibilityChanged(object sender, QueryEditorEventArgs e)
        {
            try
            {
                UI.Ribbons.ixvoNiaAddinRibbon.IsSQLEditorPaletteVisible = e.Visible;
            }
            catch
            {
                UI.Ribbons.ixvoNiaAddinRibbon.IsSQLEditorPaletteVisible = false;
            }
        }

        /// <summary>
        /// BACKGROUNDPLOT changes re-theme the palette only while it is visible. A hidden palette
        /// lets the event fall through to the MENUECHO test, which does not match. Names are
        /// compared case-sensitively in upper case.
        /// </summary>
        private static void vellaLin_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            int DarkMode = 0;

            if (e.Name == "BACKGROUNDPLOT")
            {
                if (MyPlugin._paletteSet != null && MyPlugin._paletteSet.Visible)
                {
                    DarkMode = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.
                    Application.GetSystemVariable("BACKGROUNDPLOT"));
                    MyPlugin._paletteSet.UseDarkTheme = (DarkMode == 0);
                    return;
                }
            }

            // MENUECHO set to 1 rebuilds the menu if needed and loads it. Any other value unloads
            // it by file name, ignoring errors. Ribbon panels that are not loaded are then built
            // either way, and their results are stored in the static flags.
            if (e.Name == "MENUECHO")
            {
                if (Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.
                    Application.GetSystemVariable("MENUECHO")) == 1)
                {
                    if (!UI.Menus.ixvoNiaMenu.MenuFileExists || (UI.Menus.ixvoNiaMenu.MenuFileExists &&
                        (!UI.Menus.ixvoNiaMenu.HasP3dNwMenuMacros || !UI.Menus.ixvoNiaMenu.HasP3dNwPopMenu ||
                        !UI.Menus.ixvoNiaMenu.HasP3dNwToolbars)))
                    {
                        UI.Menus.ixvoNiaMenu.BuildMenu();
                    }

                    Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu
                        (UI.Menus.ixvoNiaMenu.MenuFileDirectory + @"\" + UI.Menus.ixvoNiaMenu.MenuFile);
                }
                else
                {
                    try
                    {
                        Autodesk.AutoCAD.ApplicationServices.Application.UnloadPartialMenu
                            (UI.Menus.ixvoNiaMenu.MenuFile);
                    }
                    catch
                    {
                    }
                }

                if (!UI.Ribbons.ixvoNiaAddinRibbon.IsAddinPanelLoaded)
                {
                    AddinTabInitialized = UI.Ribbons.ixvoNiaAddinRibbon.AddAddinButtons();
                }

                if (!UI.Ribbons.PlantRibbonBuilder.IsPanelLoaded)
                {
                    RibbonTabInitialized = Plant3D.Addins.UI.Ribbons.PlantRibbonBuilder.BuildRibbon();
                }
            }
        }
        
        /// <summary>
        /// Event driver to create SQL Editor Palette for drawing
        /// </summary>
        /// <remarks>
        /// Event creates and/or toggles the SQL Editor Panel for use.
        /// </remarks>
        public static QueryEditorPalette CreateSQLEditorPalette()
        {
            // Only toggles visibility and sets the theme. It subscribes no events and adds no
            // palette. A palette first created here never gets the two visibility handlers,
            // because the other overload subscribes them only when it creates the instance.
            int DarkMode = 0;

            if (MyPlugin._paletteSet == null)
            {
                MyPlugin._paletteSet = new QueryEditorPalette();
            }

            if (MyPlugin._paletteSet.Visible)
            {
                MyPlugin._paletteSet.Visible = false;
            }
            else
            {
                DarkMode = Convert.ToInt32(Autodesk.AutoCAD.ApplicationServices.
                    Application.GetSystemVariable("BACKGROUNDPLOT"));
                MyPlugin._paletteSet.UseDarkTheme = (DarkMode == 0);
            }
            
            return MyPlugin._paletteSet;
        }

        private void _ComponentRegistry_OnLicenseLoaded(object sender, AutoCAD.Plant3D.Addins.Events.ComponentRegistryEventArgs EventArgs)
        {
        }

        private void _ComponentRegistry_OnLicenseRequested(object sender, AutoCAD.Plant3D.Addins.Events.ComponentRegistryEventArgs EventArgs)
        {
        }

        #endregion

        /// <summary>
        /// The same decision tree as LicenseReminder_Idle, but it reads InitializeLicense without
        /// calling Load and leaves the reminder timer alone.
        /// </summary>
        internal static void DisplayLicenseNotification()
        {
            try
            {
                if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense)
                {
                    if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                    {
                        DisplayNotification("License Information",
                            Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationLicenseMessage,
                            new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                        return;
                    }
                }

                if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense &&
                    Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                {
                    DisplayNotification("License Information",
                        "You are currently using a Plant3D to Plant3D Evaluation license, that has expired." +
                        "Please contact license@vendor.example or purchase a license.",
                        new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/" +
                        "Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                }
                else
                {
                    if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid)
                    {
                        DisplayNotification("License Information",
                            "The Plant3D to Plant3D Converter is currently running without a valid license." +
                            System.Environment.NewLine + " Please contact license@vendor.example for license questions." +
                            System.Environment.NewLine + "Click to open documentation.",
                            new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
                    }
                }
            }
            catch (Brasatro.Talsavio.Licensing.Licensevalidation.LicensingException licEx2)
            {
                DisplayNotification("License Information",
                    "An error occurred loading the license manager." + System.Environment.NewLine +
                    licEx2.Message + System.Environment.NewLine + "Please contact license@vendor.example for license questions.",
                    new Uri(@"https://vendor.example/updates/Plant3D-to-Plant3D-Converter/Plant3D-to-Plant3D-Converter-Documentation.pdf"));
            }
        }
        
        /// <summary>
        /// Runs when AutoCAD unloads the add-in. Steps run in order inside one try, so an exception
        /// in an early step, such as a null Projects, skips the menu unload and the license
        /// disposal after it.
        /// </summary>
        void IExtensionApplication.Terminate()
        {
            try
            {
                if (MyPlugin._paletteSet != null)
                {
                    MyPlugin._paletteSet.Dispose();
                }
                // A projects file whose path contains the TEMP folder is deleted here, since it
                // only lives for the session.
                if (MyPlugin.Projects.FileName.Contains
                    (System.Environment.GetEnvironmentVariable("TEMP")))
                {

                    Functions.FileFunctions.DeleteFile
                        (MyPlugin.Projects.FileName);
                }

                try
                {
                    if (UI.Menus.ixvoNiaMenu.IsMenuLoaded)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Application.UnloadPartialMenu(
                            UI.Menus.ixvoNiaMenu.MenuFile);
                    }
                }
                catch
                {
                }

                // License resources are released last, after the palette and menu are gone.
                Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.Dispose();
            }
            catch
            {
            }
        }
    }
}
