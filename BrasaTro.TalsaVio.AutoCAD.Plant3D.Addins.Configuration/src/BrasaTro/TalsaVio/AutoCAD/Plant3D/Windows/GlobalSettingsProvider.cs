/*
 * Stores .NET application settings for the calling assembly in one XML file, in a directory taken
 * from a per-user registry value. Initialize records the application name and creates that
 * directory if it is missing. Reads and writes share the SettingsXml document. It is loaded from
 * disk on first access, or built as an empty configuration skeleton when loading fails.
 * GetPropertyValues returns each stored value through GetSettingValue, falling back to defaults.
 * SetPropertyValues writes every value into the document through SetSettingValue and then saves
 * the whole document to the same path.
 */
using Microsoft.Win32;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows
{
    /// <summary>
    /// Implementing IApplicationSettingsProvider lets ApplicationSettingsBase send its Reset,
    /// Upgrade and GetPreviousVersion calls here.
    /// </summary>
    public class GlobalSettingsProvider : SettingsProvider, IApplicationSettingsProvider
    {
        private const string ConfigurationElementName = "configuration";
        private const string ConfigSectionsElementName = "configSections";
        private const string SectionGroupElementName = "sectionGroup";
        private const string UserSettingsElementName = "userSettings";
        private static string currentApplicationName;
        private string applicationSectionName;
        /// <summary>
        /// Shared by every instance. The first constructor to run records the assembly that called
        /// it, and ApplicationName, Name and the settings file name are all derived from it.
        /// </summary>
        private static Assembly callingAssembly;
        /// <summary>
        /// Cached document created on first access to SettingsXml. While it is null the next access
        /// reloads from disk, which Reset relies on.
        /// </summary>
        private XmlDocument settingsDocument;
        /// <summary>
        /// Taken only by GetPreviousVersion, Reset and Upgrade; the get and set paths run without
        /// it.
        /// </summary>
        private readonly object syncRoot = new object();
        public GlobalSettingsProvider()
        {
            try
            {
                // Once an assembly has been recorded, later instances return here, so their
                // applicationSectionName stays unset until Initialize fills it.
                if (callingAssembly != null)
                {
                    return;
                }
                this.applicationSectionName = EmbeddedResources.StringTable.GetString(885);
                // Assembly.GetCallingAssembly gives the assembly whose method invoked this
                // constructor, so the result depends on how the provider is created.
                callingAssembly = Assembly.GetCallingAssembly();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Read from the current user's registry on every access. A missing key or value throws
        /// inside the try and yields an empty string, which turns the settings path into a bare
        /// file name relative to the working directory. No separator is added when the path is
        /// joined with the file name.
        /// </summary>
        public static string ConfigDirectory
        {
            get
            {
                string config_dir;
                try
                {
                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(EmbeddedResources.StringTable.GetString(743), RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        config_dir = key.GetValue(EmbeddedResources.StringTable.GetString(850)).ToString();
                    }
                }
                catch
                {
                    config_dir = "";
                }
                return config_dir;
            }
        }
        /// <summary>
        /// The provider's name is the calling assembly's simple name, not the name passed to
        /// Initialize.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.ApplicationName;
            }
        }
        /// <summary>
        /// The name argument is ignored, and the base class is initialized with the assembly name
        /// instead.
        /// </summary>
        public override void Initialize(string name, NameValueCollection config)
        {
            currentApplicationName = this.ApplicationName;
            // Each use of ConfigDirectory reads the registry again; an empty result skips
            // directory creation.
            if (ConfigDirectory != "" && Directory.Exists(ConfigDirectory) == false)
            {
                Directory.CreateDirectory(ConfigDirectory);
            }
            // Set again here because the constructor skips this step for every instance after the
            // first.
            this.applicationSectionName = EmbeddedResources.StringTable.GetString(885);
            base.Initialize(this.ApplicationName, config);
        }
        /// <summary>
        /// Uses the same format entry as the load, save and delete paths, with the application name
        /// as its argument. Those paths build the path inline rather than calling this method or
        /// GetAppPath, so overriding either one does not move the file.
        /// </summary>
        public virtual string GetSettingsFilename()
        {
            return string.Format(EmbeddedResources.StringTable.GetString(982), this.ApplicationName);
        }
        public virtual string GetAppPath()
        {
            return ConfigDirectory;
        }
        public override string ApplicationName
        {
            get
            {
                // The setter discards assigned values, so the name always comes from the static
                // calling assembly.
                return callingAssembly.GetName().Name;
            }
            set
            {
            }
        }
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {   
            // Values are returned in serialized form and marked clean, leaving deserialization to
            // the settings base class.
            SettingsPropertyValueCollection propvals = new SettingsPropertyValueCollection();
            foreach (SettingsProperty sp in collection)
            {   
                SettingsPropertyValue spv = new SettingsPropertyValue(sp);
                spv.IsDirty = false;
                spv.SerializedValue = GetSettingValue(sp);
                propvals.Add(spv);
            }
            return propvals;
        }
        /// <summary>
        /// Every value in the collection is written, dirty or not, and the document is then saved
        /// once. Save errors are swallowed, so a failed save leaves the changes only in memory.
        /// </summary>
        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
        {
            foreach (SettingsPropertyValue spv in collection)
            {
                SetSettingValue(spv);
            }
            try
            {
                SettingsXml.Save(ConfigDirectory + string.Format(EmbeddedResources.StringTable.GetString(982), this.ApplicationName));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Built lazily, once per instance, until Reset clears it.
        /// </summary>
        private XmlDocument SettingsXml
        {
            get
            {
                if (this.settingsDocument == null)
                {
                    this.settingsDocument = new XmlDocument();
                    // A null XmlResolver stops external resources such as DTDs from being fetched
                    // while the file loads.
                    this.settingsDocument.XmlResolver = null;
                    try
                    {
                        this.settingsDocument.Load(ConfigDirectory + string.Format(EmbeddedResources.StringTable.GetString(982), this.ApplicationName));
                    }
                    catch (Exception)
                    {
                        // Any load failure, whether a missing or a malformed file, leads here to a
                        // new skeleton. It has a declaration, a root element, a declaration group
                        // registering applicationSectionName, and a user section holding an empty
                        // element named after applicationSectionName. The skeleton is written to
                        // disk only on the next save.
                        XmlDeclaration declaration = this.settingsDocument.CreateXmlDeclaration(EmbeddedResources.StringTable.GetString(1013), EmbeddedResources.StringTable.GetString(1020), null);
                        this.settingsDocument.AppendChild(declaration);
                        XmlElement configurationNode = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1031));
                        this.settingsDocument.AppendChild(configurationNode);
                        XmlElement configSectionsNode = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1058));
                        // Prepended so the section declarations come first under the root element,
                        // as the .NET configuration format requires.
                        this.settingsDocument.DocumentElement.PrependChild(configSectionsNode);
                        XmlElement sectionGroupNode = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1087));
                        sectionGroupNode.SetAttribute(EmbeddedResources.StringTable.GetString(1112), EmbeddedResources.StringTable.GetString(1121));
                        sectionGroupNode.SetAttribute(EmbeddedResources.StringTable.GetString(1146), EmbeddedResources.StringTable.GetString(1155));
                        configSectionsNode.AppendChild(sectionGroupNode);
                        XmlElement applicationSection = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1232));
                        applicationSection.SetAttribute(EmbeddedResources.StringTable.GetString(1112), this.applicationSectionName);
                        applicationSection.SetAttribute(EmbeddedResources.StringTable.GetString(1146), EmbeddedResources.StringTable.GetString(1247));
                        sectionGroupNode.AppendChild(applicationSection);
                        XmlElement userSection = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1121));
                        this.settingsDocument.DocumentElement.AppendChild(userSection);
                        XmlElement applicationElements = this.settingsDocument.CreateElement(this.applicationSectionName);
                        userSection.AppendChild(applicationElements);
                    }
                }
                return this.settingsDocument;
            }
        }
        /// <summary>
        /// Finds the stored node by property name, using one of two XPath templates chosen by
        /// comparing SerializeAs with a string-table entry. The matching branch returns the text,
        /// and the other wraps the inner XML in a second format string. A missing node makes
        /// SelectSingleNode return null, so FirstChild throws a NullReferenceException and control
        /// moves to the default path.
        /// </summary>
        private object GetSettingValue(SettingsProperty property)
        {
            object returnValue;
            try
            {
                if (property.SerializeAs.ToString() == EmbeddedResources.StringTable.GetString(1332))
                {
                    return this.SettingsXml.SelectSingleNode(EmbeddedResources.StringTable.GetString(1345) + property.Name + EmbeddedResources.StringTable.GetString(1380)).FirstChild.InnerText;
                }
                string sResult = this.SettingsXml.SelectSingleNode(string.Format(EmbeddedResources.StringTable.GetString(1385), property.Name)).FirstChild.InnerXml;
                return string.Format(EmbeddedResources.StringTable.GetString(1430), sResult);
            }
            catch (Exception)
            {
                // A property with no default reads as an empty string.
                if (property.DefaultValue != null)
                {
                    if (property.SerializeAs.ToString() == EmbeddedResources.StringTable.GetString(1332))
                    {
                        returnValue = property.DefaultValue.ToString();
                    }
                    else
                    {
                        // This runs inside the catch block, so an exception thrown while
                        // deserializing the default is not caught by this method.
                        string sType = property.PropertyType.ToString();
                        string sValue = property.DefaultValue.ToString();
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(string[]));
                        string[] valueArray = (string[])xmlSerializer.Deserialize(new XmlTextReader(sValue, XmlNodeType.Element, null));
                        // The default becomes a StringCollection only when the property type's
                        // full name equals this entry; any other type gets an empty string.
                        if (sType == EmbeddedResources.StringTable.GetString(1437))
                        {
                            var returnCollection = new System.Collections.Specialized.StringCollection();
                            returnCollection.AddRange(valueArray);
                            return returnCollection;
                        }
                        return "";
                    }
                }
                else
                {
                    returnValue = "";
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Updates the value node in place when the setting already exists. Otherwise it appends a
        /// new setting element, with name and serialization attributes and a value child, under the
        /// application section.
        /// </summary>
        private void SetSettingValue(SettingsPropertyValue propertyValue)
        {
            XmlNode node;
            try
            {
                // For a setting not yet stored, FirstChild throws; the catch maps that to null so
                // the append path runs.
                node = this.SettingsXml.SelectSingleNode(string.Format(EmbeddedResources.StringTable.GetString(1385), propertyValue.Name)).FirstChild;
            }
            catch (Exception)
            {
                node = null;
            }
            if (node != null)
            {
                if (propertyValue.Property.SerializeAs.ToString() == EmbeddedResources.StringTable.GetString(1332))
                {
                    node.InnerText = propertyValue.SerializedValue.ToString();
                }
                else
                {
                    // A string-table substring is removed from the serialized text before it is
                    // parsed as inner XML.
                    node.InnerXml = propertyValue.SerializedValue.ToString().Replace(EmbeddedResources.StringTable.GetString(1532), "");
                }
                return;
            }
            // Two templates are tried in turn to find the parent for new settings. If neither
            // matches, settingNode stays null and the later AppendChild throws.
            XmlNode settingNode = this.SettingsXml.SelectSingleNode(string.Format(EmbeddedResources.StringTable.GetString(1611), this.applicationSectionName));
            if (settingNode == null)
            {
                settingNode = this.SettingsXml.SelectSingleNode(string.Format(EmbeddedResources.StringTable.GetString(1622), this.applicationSectionName));
            }
            // The field can be used directly because the SettingsXml access above has already
            // filled it.
            XmlElement newElement = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1673));
            newElement.SetAttribute(EmbeddedResources.StringTable.GetString(1112), propertyValue.Name);
            newElement.SetAttribute(EmbeddedResources.StringTable.GetString(1688), (propertyValue.Property.SerializeAs.ToString() == EmbeddedResources.StringTable.GetString(1332)) ? EmbeddedResources.StringTable.GetString(1332) : EmbeddedResources.StringTable.GetString(1711));
            settingNode.AppendChild(newElement);
            XmlElement newElementValue = this.settingsDocument.CreateElement(EmbeddedResources.StringTable.GetString(1718));
            if (propertyValue.Property.SerializeAs.ToString() == EmbeddedResources.StringTable.GetString(1332))
            {
                newElementValue.InnerText = propertyValue.SerializedValue.ToString();
            }
            else
            {
                newElementValue.InnerXml = propertyValue.SerializedValue.ToString().Replace(EmbeddedResources.StringTable.GetString(1532), "");
            }
            newElement.AppendChild(newElementValue);
        }
        public SettingsPropertyValue GetPreviousVersion(SettingsContext context, SettingsProperty property)
        {
            lock (syncRoot)
            {
                // All settings live in one file, whatever the version, so there is no earlier value.
                return new SettingsPropertyValue(property);
            }
        }
        public void Reset(SettingsContext context)
        {
            lock (syncRoot)
            {
                // Dropping the file and the loaded document makes the next read return the defaults.
                this.settingsDocument = null;
                // File.Delete does nothing when the file is absent.
                File.Delete(ConfigDirectory + string.Format(EmbeddedResources.StringTable.GetString(982), this.ApplicationName));
            }
        }
        public void Upgrade(SettingsContext context, SettingsPropertyCollection properties)
        {
            lock (syncRoot)
            {
                // One file serves every version, so there is nothing to upgrade.
            }
        }
    }
}
