using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Configuration;

using System.Collections.Specialized;
using System.Windows;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration
{
    /// <summary>
    /// => PVI Class - Manage all the properties . . . . 
    /// </summary>
    [Serializable()] 
    public class Projects : INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// Declare Events
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;    
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #region Class Declarations
        // Class Local Variables . . . .
        private string _FileName = "";
        private string _sTempFile = "";
        private ProjectList _ProjectList = new ProjectList();
        private DefaultSqlFiles _DefaultSqlFiles = new DefaultSqlFiles();
        private bool _bListsHooked = false;
        #endregion
        #region Class Constructors
        // Class Constructor . . . . 
        public Projects()
        {
            // The key is opened read-only and the ConfigurationFile setter reopens it for writing.
            // If the key or the value is missing, the exception is swallowed and ConfigurationFile
            // stays unchanged.
            Microsoft.Win32.RegistryKey TalsaVioKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\BrasaTro\TalsaVio\", false);
            try
            {
                this.ConfigurationFile = TalsaVioKey.GetValue("ConfigurationFile").ToString();
                TalsaVioKey.Close();
            }
            catch {}
        }
        public Projects(string sConfigFile)
        {
            this.ConfigurationFile = sConfigFile;
        }
        /// <summary>
        /// => PVI Constructor
        /// </summary>
        /// <param name="sFileName"></param>
        /// <param name="sConfigFile"></param>
        /// <remarks>
        /// Allows us to pass values to our class
        /// </remarks>
        public Projects(string sFileName,string sConfigFile)
        {
            // This is the only constructor that hooks the collection events; lists built by the
            // other constructors do not save themselves or forward change notifications.
            this.ConfigurationFile = sConfigFile;
            // Setting FileName stores the path in the user settings and raises PropertyChanged. At
            // this point the event has no subscribers, so the null delegate throws and the empty
            // catch absorbs it.
            this.FileName = sFileName;
            // The handlers are attached to the current list instances. Replacing ProjectList or
            // DefaultSqlFiles through their setters, as Load does, moves them to the new instances.
            this._bListsHooked = true;
            this.ProjectList.CollectionChanged += new NotifyCollectionChangedEventHandler(ProjectsList_CollectionChanged);
            this.ProjectList.PropertyChanged += new PropertyChangedEventHandler(ProjectList_PropertyChanged);
            this.DefaultSqlFiles.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(DefaultSqlFiles_CollectionChanged);
            this.DefaultSqlFiles.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(DefaultSqlFiles_PropertyChanged);
        }
        #endregion
        #region Methods for Retrieving the Projects.config file
        public string SelectConfigFile(bool bImport)
        {
            Microsoft.Win32.OpenFileDialog oFileDialog = new Microsoft.Win32.OpenFileDialog();
            oFileDialog.CheckFileExists = false;
            oFileDialog.AddExtension = true;
            oFileDialog.DefaultExt = ".config";
            oFileDialog.FileName = "TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration.Project.Projects.config";
            oFileDialog.Filter = "Configuration Projects (*.config)|*.config|All Files (*.*)|*.*";  
            oFileDialog.FilterIndex = 0;
            oFileDialog.Multiselect = false;
            oFileDialog.Title = "Select a file to save the configuration as";
            bool? bResult = oFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and a cancelled dialog yields false, so .Value
            // is read here.
            if (bResult.Value)
            {
                // On import the chosen path is only returned; the current file name and the stored
                // setting stay as they are, so the imported file never becomes the file this list
                // saves to.
                if (!bImport)
                {
                    // Stash name so we don't have to retrieve it again . . . . 
                    this._FileName = oFileDialog.FileName;

                    // If the chosen file does not exist yet, the current list is written to it,
                    // since the new name is already stored in _FileName.
                    if (!System.IO.File.Exists(oFileDialog.FileName))
                    {
                        // Copy Configuration to new file . . . . 
                        this.Save();  // Assure that passes vaild Project File to the save process  . . . . 
                    }

                    // Save Information back to the user configuration file
                    this.SaveConfigurationFile("TalsaVioKey", "ConfigurationFile", oFileDialog.FileName);
                }

                // Retrieve project configuration file . . . . 
                return oFileDialog.FileName;
            }
            
            // A cancelled dialog returns an empty string; callers that store this value store "".
            return "";
        }

        #endregion  // Note: Project Methods
        #region "Properties.config Project File Methods"
        /// <summary>
        /// => PVI Property Procedures. . . . 
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Any of these can be inlined for code browniness
        /// </remarks> 
        [System.Xml.Serialization.XmlIgnore]
        public bool UserHasAccess
        {
            get
            {
                bool result;
                try
                {
                    result = BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Security.FileSecurity.UserHasAccess(this.FileName);
                }
                catch
                {
                   result = false; 
                }
                return result;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string FileName
        {
            get
            {
                
                try
                {
                    // A path set through WriteableFileName takes precedence over the saved project
                    // file until it is cleared, so Save and Load both work on that file while it
                    // is set.
                    if (!string.IsNullOrEmpty(_sTempFile))
                    {
                        return this._sTempFile;
                    }

                    // The lookup runs only while the cached name is empty: first the user setting,
                    // then the TalsaVioKey section of the mapped configuration file. Once a name
                    // is cached, later changes to those stores are not picked up.
                    if (string.IsNullOrEmpty(_FileName))
                    {
                        if (!String.IsNullOrEmpty(Global.Default.ProjectConfigFile))
                        {
                            _FileName = Global.Default.ProjectConfigFile;
                        }
                        else
                        {
                            _FileName = this.ReadConfigurationFile("TalsaVioKey", "ConfigurationFile");
                        }
                    }
                }
                catch (Exception)
                {
                    this._FileName = this.ReadConfigurationFile("TalsaVioKey", "ConfigurationFile");
                }

                if ((String.IsNullOrEmpty(_FileName)))
                {
                    // Select Project Configuration File . . . . 
                    this.SaveConfigurationFile("TalsaVioKey", "ConfigurationFile", this.SelectConfigFile(false));

                    // Assign the filename . . . . SelectConfigFile has already stored the chosen name,
                    // which a mapped file lacking the setting must not overwrite with "".
                    if (String.IsNullOrEmpty(_FileName))
                        _FileName = this.ReadConfigurationFile("TalsaVioKey", "ConfigurationFile");
                }                                   

                return this._FileName;
            }

            set
            {
                // A null or empty path is ignored, so the cached name and the stored settings keep
                // their previous values.
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }
                else
                {
                    _FileName = value;
    
                    try
                    {
                        // Put File Location in Properties.Windows.Setup.Configuration.Project . . . . 
                        Global.Default.ProjectConfigFile = value;
                        Global.Default.Save(); 
                    }
                    catch
                    {
                        // Put Project File Location in the TalsaVioKey . . . . 
                        this.SaveConfigurationFile("TalsaVioKey", "ConfigurationFile", value);
                    }

                    try
                    {
                        // Fire Event for PropertyChanged . . . . 
                        PropertyChanged(this, new PropertyChangedEventArgs("FileName"));  // Handles saving new information to Project File
                    }
                    catch 
                    {               
                        // We will reach this point if the Initialize Components for a property was not completed . . . . 
                    }                
                }
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string WriteableFileName
        {
            set
            {
                this._sTempFile = value;

                // Setting this property loads the list straight away from the given file, since
                // FileName now returns that path.
                this.Load();
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public string ConfigurationFile
        {
            get
            {
                // Set File Location . . . .  
                string sConfigFile = "";
                Microsoft.Win32.RegistryKey oKeyValue = null;
                try
                {
                    // If the key is missing, OpenSubKey returns null, the exception is swallowed,
                    // and this property returns "".
                    oKeyValue = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\BrasaTro\TalsaVio\", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
                    sConfigFile = oKeyValue.GetValue("ConfigurationFile").ToString();
                }
                catch { }
                finally 
                {
                    if (oKeyValue != null)
                        oKeyValue.Dispose();
                }
                
                return sConfigFile;
            }
            set 
            {
                Microsoft.Win32.RegistryKey oKeyValue = null;
                try
                {
                    oKeyValue = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\BrasaTro\TalsaVio\", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                    // The key is created when missing, and an absent value reads as null, so the
                    // first value is stored too. The value is written and flushed only when it differs.
                    if (value != (oKeyValue.GetValue("ConfigurationFile") as string))
                    {
                        oKeyValue.SetValue("ConfigurationFile", value, Microsoft.Win32.RegistryValueKind.String);
                        oKeyValue.Flush();
                    }
                }
                catch { }
                finally 
                {
                    if (oKeyValue != null)
                        oKeyValue.Dispose();
                }
            }
        }
        // ProjectList as Sorted Enumerable
        public IEnumerable<ProjectListObject> SortedProjectList
        {
            get
            {
                return _ProjectList.Sorted();
            }
        }
        /// <summary>
        /// => PVI ProjectList Passthrough. . . . 
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Any of these can be in-lined for code browniness
        /// </remarks>      
        public ProjectList ProjectList
        {
            get { return _ProjectList; }
            set
            {
                if (_bListsHooked)
                {
                    _ProjectList.CollectionChanged -= new NotifyCollectionChangedEventHandler(ProjectsList_CollectionChanged);
                    _ProjectList.PropertyChanged -= new PropertyChangedEventHandler(ProjectList_PropertyChanged);
                    value.CollectionChanged += new NotifyCollectionChangedEventHandler(ProjectsList_CollectionChanged);
                    value.PropertyChanged += new PropertyChangedEventHandler(ProjectList_PropertyChanged);
                }
                _ProjectList = value;
            }
        }
        public DefaultSqlFiles DefaultSqlFiles
        {
            get { return _DefaultSqlFiles; }
            set
            {
                if (_bListsHooked)
                {
                    _DefaultSqlFiles.CollectionChanged -= new NotifyCollectionChangedEventHandler(DefaultSqlFiles_CollectionChanged);
                    _DefaultSqlFiles.PropertyChanged -= new PropertyChangedEventHandler(DefaultSqlFiles_PropertyChanged);
                    value.CollectionChanged += new NotifyCollectionChangedEventHandler(DefaultSqlFiles_CollectionChanged);
                    value.PropertyChanged += new PropertyChangedEventHandler(DefaultSqlFiles_PropertyChanged);
                }
                _DefaultSqlFiles = value;
            }
        }
        #endregion

        #region Class Event Monitors
        /// <summary>
        /// Monitor all events for the above collections . . . . 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void DefaultSqlFiles_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every change to an item saves the whole list to disk before listeners are notified.
            this.Save();
            // Provide a forward on event for listeners .  . . . 
            if (this.PropertyChanged != null) this.PropertyChanged(this, e);
        }
        private void DefaultSqlFiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            //Provide forward on event for listeners . . . . 
            if (this.CollectionChanged != null) this.CollectionChanged(this, e);
            // For the default SQL files, listeners are notified before the save, while the project
            // list handler saves first.
            this.Save();
        }
        private void ProjectsList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Provide forward on event for listeners . . . . 
            this.Save();
            if (this.CollectionChanged != null) this.CollectionChanged(this, e);
        }
        private void ProjectList_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Save Project File . . . .
            this.Save();
            // Provide a forward on event for listeners .  . . . 
            if (this.PropertyChanged != null) this.PropertyChanged(this, e);
        }
        #endregion

        #region Methods for Managing the User Configuration File
        /// <summary>
        /// Function to determine which configuration file is being used by user . . . . 
        /// </summary>
        /// <returns></returns>
        public string ReadConfigurationFile(string clientSectionName, string settingName)
        {
            string settingValue = "";

            try
            {
                // The mapped file is opened fresh on each call, so edits written by
                // SaveConfigurationFile are read back at once. A missing section or setting
                // returns "", and failures show a message and also return "".
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = this.ConfigurationFile }, ConfigurationUserLevel.None);
                ConfigurationSectionGroup sectionGroup = config.SectionGroups["applicationSettings"];

                if (sectionGroup != null)
                {
                    ClientSettingsSection clientSection = sectionGroup.Sections[clientSectionName] as ClientSettingsSection;

                    if (clientSection != null)
                    {

                        SettingElement projectInstance = null;
                        // Only the first setting with a matching name is used.
                        foreach (SettingElement s in clientSection.Settings)
                        {
                            if (s.Name == settingName)
                            {
                                projectInstance = s;
                                break;
                            }
                        }

                        if (projectInstance == null)
                            return settingValue;

                        settingValue = projectInstance.Value.ValueXml.InnerText;
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + System.Environment.NewLine + this.ConfigurationFile + ".  Would you like to select another configuration file or exit the VIP Data Center application?");
            }
            return settingValue;
        }
        public void SaveConfigurationFile(string clientSectionName, string settingName, object settingValue)
        {
            try
            {
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = this.ConfigurationFile }, ConfigurationUserLevel.None);
                ConfigurationSectionGroup sectionGroup = config.SectionGroups["applicationSettings"];

                if (sectionGroup == null)
                    return;

                ClientSettingsSection clientSection = sectionGroup.Sections[clientSectionName] as ClientSettingsSection;

                if (clientSection == null)
                    return;

                SettingElement projectInstance = null;
                foreach (SettingElement s in clientSection.Settings)
                {
                    if (s.Name == settingName)
                    {
                        projectInstance = s;
                        break;
                    }
                }

                // An unknown setting name is not created, so this call silently does nothing
                // unless the setting already exists in the file.
                if (projectInstance == null)
                    return;

                // The element is removed and added back around the value change so that the
                // section records the edit and config.Save writes it out.
                clientSection.Settings.Remove(projectInstance);
                projectInstance.Value.ValueXml.InnerText = settingValue.ToString();
                clientSection.Settings.Add(projectInstance);
                // Full mode writes all properties of the configuration, not only the changed ones.
                config.Save(ConfigurationSaveMode.Full);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message + System.Environment.NewLine + this.ConfigurationFile + ".  Would you like to select another configuration file or exit the VIP Data Center application?");
            }
        }
        #endregion


        #region "Serialization Methods"
        /// <summary>
        /// => PVI Method. . . . 
        /// </summary>
        /// <remarks>
        /// This is for Saving the Raw XML
        /// </remarks>
        public void Save()
        {
            // FileName can open a file dialog when no path is known, so calling Save may prompt
            // the user.
            Serialization.XMLSerializer.Save(this, this.FileName, false);
        }
        /// <summary>
        /// => PVI Method. . . . 
        /// </summary>
        /// <remarks>
        /// This is for Loading the Raw XML
        /// </remarks>
        public void Load()
        {
            if (System.IO.File.Exists(this.FileName))
            {
                System.IO.FileAccess fa;
                // Without write access the file is opened read-only; the list still loads, but
                // later automatic saves write to the same path.
                if (this.UserHasAccess)
                {
                    fa = System.IO.FileAccess.ReadWrite;
                }
                else
                {
                    fa = System.IO.FileAccess.Read;
                }

                Projects o = (Projects)Serialization.XMLSerializer.Open(this.FileName, Serialization.XMLFormat.Document, this, fa);

                // The lists are replaced wholesale; the setters move any handlers the two-argument
                // constructor attached to the new instances.
                this.ProjectList = o.ProjectList;
                this.DefaultSqlFiles = o.DefaultSqlFiles;
            }
        }
        public void Load(string sFileName, bool bImport)
        {
            System.IO.FileAccess fa;
            Projects oProjects = null;
            if (!bImport)
            {
                if (BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Security.FileSecurity.UserHasAccess(sFileName))
                {
                    fa = System.IO.FileAccess.ReadWrite;
                }
                else
                {
                    fa = System.IO.FileAccess.Read;
                }

                // If the file does not exist, oProjects stays null and the current lists are kept;
                // the next save writes them to the new file.
                if (System.IO.File.Exists(sFileName))
                {
                    oProjects = (Projects)Serialization.XMLSerializer.Open(sFileName, Serialization.XMLFormat.Document, this, fa);
                }

                // FileName is assigned before the lists are replaced, and its PropertyChanged
                // event goes to listeners while the old lists are still in place.
                this.FileName = sFileName;
                if (System.IO.File.Exists(sFileName))
                {
                    this.ProjectList = oProjects.ProjectList;
                    this.DefaultSqlFiles = oProjects.DefaultSqlFiles;
                }
            }
            else
            {
                fa = System.IO.FileAccess.ReadWrite;
                if (System.IO.File.Exists(sFileName))
                {
                    oProjects = (Projects)Serialization.XMLSerializer.Open(sFileName, Serialization.XMLFormat.Document, this, fa);
                }
                else
                    return;  // A file that does not exist has nothing to import.

                // The merge is keyed on project name: a project already present by name keeps its
                // current entry, and only new names are added. Each Add can trigger a save through
                // the collection handler.
                foreach (ProjectListObject oProject in oProjects.ProjectList)
                {
                    if (this.ProjectList[oProject.Name] == null)
                    {
                        this.ProjectList.Add(oProject);
                    }
                }

                // Default SQL files are not merged; the imported set replaces the current one.
                this.DefaultSqlFiles = oProjects.DefaultSqlFiles;

            }
        }
        #endregion

    }



    #region Classes for List Collections . . . . 
    /// <summary>
    /// Each entry raises PropertyChanged on every assignment, even when the value is unchanged, so
    /// with the owner's handlers attached every assignment leads to a save.
    /// </summary>
    [Serializable()]
    public class DefaultSqlFileObject : INotifyPropertyChanged
    {
        // Class Event Declaration . . . . 
        public event PropertyChangedEventHandler PropertyChanged;

        // Class Local Variables . . . . 
        private string _sName = "";
        private string _sFileName = "";
        private string _sSQLStatement = "";

        // Class Constructors
        public DefaultSqlFileObject()
        {

        }
        public string Name
        {
            get 
            {
                return this._sName; 
            }

            set
            {
                this._sName = value;
                if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));            
            }
        }

        public string FileName
        {
            get 
            {
                return this._sFileName; 
            }

            set
            {

                this._sFileName = value;
                if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("FileName"));            
            }
        }
        public string SQLStatement
        {
            get 
            {
                return this._sSQLStatement; 
            }

            set
            {

                this._sSQLStatement = value;
                if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs("SQLStatement"));            
            }
        }
    }

    #endregion

}
