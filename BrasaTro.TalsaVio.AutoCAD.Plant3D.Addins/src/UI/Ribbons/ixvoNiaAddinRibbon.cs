/*
 * Adds the add-in's ribbon buttons to an existing AutoCAD ribbon panel and exposes static
 * accessors for their state. AddAddinButtons finds the target tab, first by its id and then by a
 * tab titled "addins" in any letter case. It inserts the buttons only when the toggle's id is not
 * already on that tab, then raises OnRibbonCreated. The button objects are static fields created
 * once, so every build configures and inserts the same instances. Initialize and Terminate are
 * empty, so nothing in this class starts the ribbon work on load.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System.Windows.Controls;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Commands;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Ribbons
{
    public class ixvoNiaAddinRibbon : IExtensionApplication
    {
        #region ---------------------------------------------------------------- EVENTS
        /// <summary>
        /// Raised with a null sender and fresh args at the end of AddAddinButtons once a tab was
        /// found, whether or not buttons were just inserted.
        /// </summary>
        public static event Plant3DRibbonEventHandler OnRibbonCreated;
        #endregion -------------------------------------------------------------

        #region ------------------------------------------------------------ PROPERTIES
        /// <summary>
        /// Current AutoCAD theme
        /// </summary>
        public static Theme AutoCADTheme { get; set; }
        private static RibbonPanel rbpP3dNwAddinGroups = new RibbonPanel();
        private static RibbonControl _rcP3dNwAddinTab = new RibbonControl();
        /// <summary>
        /// Overwritten by every lookup in IsAddinPanelLoaded and AddAddinButtons, so even reading
        /// IsAddinPanelLoaded changes it.
        /// </summary>
        internal static RibbonTab rtbP3dNwAddin;
        /// <summary>
        /// Set from the panel with id "ixvoNia_ADDIN_PANEL", searched across the whole ribbon
        /// rather than only the tab passed to the builder methods.
        /// </summary>
        internal static RibbonPanel ixvoNiaAddinPanel { get; set; }
        internal static RibbonPanelSource ixvoNiaAddinPanelSource { get; set; }
        /// <summary>
        /// Shared by AddManageAddin and AddManageProjects; its Text and IsChecked copy
        /// MyPlugin.AddinEnabled at build time.
        /// </summary>
        private static RibbonToggleButton vellaLin_Button = new RibbonToggleButton();
        private static RibbonToggleButton cmsSQLEditor_Button = new RibbonToggleButton();
        private static RibbonButton vellaLinRegister_Button = new RibbonButton();
        private static RibbonButton vellaLinManageProjects_Button = new RibbonButton();
        private static RibbonButton vellaLinAbout_Button = new RibbonButton();
        /// <summary>
        /// Reads and writes the checked flag of cmsSQLEditor_Button directly, with no other state
        /// behind it.
        /// </summary>
        internal static bool IsSQLEditorPaletteVisible { get { return cmsSQLEditor_Button.IsChecked; } set { cmsSQLEditor_Button.IsChecked = value; } }
        internal static bool IsAddinPanelLoaded
        {
            get
            {
                // The same two-step lookup as AddAddinButtons: the id first, then the first tab
                // whose lower-cased title equals "addins", so "AddIns" or "ADDINS" also match.
                rtbP3dNwAddin = Autodesk.Windows.ComponentManager.Ribbon.FindTab("ixvoNia_ADDIN_TAB");
                if (rtbP3dNwAddin == null)
                {
                    foreach (RibbonTab _tabItem in Autodesk.Windows.ComponentManager.Ribbon.Tabs)
                    {
                        if (_tabItem.Title.ToLower() == "addins")
                        {
                            rtbP3dNwAddin = _tabItem;
                            break;
                        }
                    }
                    if (rtbP3dNwAddin == null)
                    {
                        return false;
                    }
                }
                // Both button ids must be on the tab; a tab holding only the toggle reports false.
                if (rtbP3dNwAddin.FindItem("ixvoNia_ADDIN_OPENCLOSE") != null)
                    return rtbP3dNwAddin.FindItem("ixvoNia_ADDIN_MANAGE_PROJECTS") != null;
                return false;
            }

        }
        internal static string AddinToolTip
        { 
            get
            {
                // Needs ToolTip to be set first, because ToString on a null ToolTip throws; the
                // setter replaces the RibbonToolTip built by the Add methods with a plain string.
                return vellaLin_Button.ToolTip.ToString();
            }
            set
            {
                vellaLin_Button.ToolTip = value;
            }
        }
        #endregion -------------------------------------------------------------

        #region -------------------------------------------------------------- METHODS
        internal static bool AddAddinButtons()
        {
            // Stays false only when a ribbon exists but no tab matches, or an exception is thrown
            // before the end; a null ribbon still yields true.
            bool _bRetVal = false;
            try
            {
                try
                {
                    if (Autodesk.Windows.ComponentManager.Ribbon != null)
                    {
                        RibbonControl _ribControl = Autodesk.Windows.ComponentManager.Ribbon;
                        string _RTabs = "";
                        // The tab id is tried first, and the title scan is only the fallback.
                        rtbP3dNwAddin = _ribControl.FindTab("ixvoNia_ADDIN_TAB");
                        if (rtbP3dNwAddin == null)
                        {
                            foreach (RibbonTab _tabItem in _ribControl.Tabs)
                            {
                                if (_tabItem.Title.ToLower() == "addins")
                                {
                                    rtbP3dNwAddin = _tabItem;
                                    break;
                                }
                                else
                                    _RTabs = _RTabs + _tabItem.Title + Environment.NewLine;
                            }
                            if (rtbP3dNwAddin == null)
                            {
                                // Returns false, so no buttons are added and OnRibbonCreated is
                                // not raised.
                                return _bRetVal;
                            }
                        }
                        // Guards against inserting a second copy of the shared buttons; only the
                        // toggle's id is checked.
                        if (rtbP3dNwAddin.FindItem("ixvoNia_ADDIN_OPENCLOSE") == null)
                        {
                            ixvoNiaAddinRibbon.AddManageProjects(rtbP3dNwAddin);
                        }

                        if (OnRibbonCreated != null) //--------------initialize the ribbon events code.
                        {
                            Plant3DRibbonEventArgs _ctlArgs = new Plant3DRibbonEventArgs();
                            OnRibbonCreated(null, _ctlArgs);
                        }
                    }
                    // Every exception above is swallowed by the catches, leaving false as the only
                    // sign of failure.
                    _bRetVal = true;
                }
                catch (System.Exception) { }
            }
            catch (System.Exception) { }
            return _bRetVal;
        }
        /// <summary>
        /// Builds just the toggle button into a one-item row and puts it, with a separator, at the
        /// top of the panel. If the panel lookup yields null, reading Source throws, the catch
        /// swallows it, and nothing is inserted.
        /// </summary>
        private static void AddManageAddin(RibbonTab _ribTab)
        {
            try
            {
                ixvoNiaAddinCommandHandler _p3dNwAddinCH = new ixvoNiaAddinCommandHandler();
                ixvoNiaAddinPanel = Autodesk.Windows.ComponentManager.Ribbon.FindPanel("ixvoNia_ADDIN_PANEL", false);
                ixvoNiaAddinPanelSource = ixvoNiaAddinPanel.Source;
                RibbonToolTip tt = new RibbonToolTip();
                tt.Title = "Addin";
                // Picks _AddinOff while the add-in is enabled and _AddinOn otherwise.
                tt.Content = (MyPlugin.AddinEnabled? ixvoNiaAddinCommands._AddinOff: ixvoNiaAddinCommands._AddinOn);
                tt.HelpSource = new System.Uri(MyPlugin._fiAssembly.DirectoryName + "\\PLP3D.ICO"); ;
                tt.HelpTopic = "cmsAddinSys";
                vellaLin_Button.CommandHandler = _p3dNwAddinCH;
                vellaLin_Button.Id = "ixvoNia_ADDIN_OPENCLOSE";
                vellaLin_Button.Text = (MyPlugin.AddinEnabled ? ixvoNiaAddinCommands._InUse : ixvoNiaAddinCommands._NotInUse);
                vellaLin_Button.ToolTip = tt;
                vellaLin_Button.Size = Autodesk.Windows.RibbonItemSize.Large;
                vellaLin_Button.ShowImage = true;
                vellaLin_Button.ShowText = true;
                vellaLin_Button.Orientation = System.Windows.Controls.Orientation.Vertical;
                vellaLin_Button.Image = ImageHandler.LoadImage(Resources.Application16);
                vellaLin_Button.LargeImage = ImageHandler.LoadImage(Resources.Application32);
                vellaLin_Button.HelpSource = new System.Uri(MyPlugin._fiAssembly.DirectoryName + "\\PLP3D.ICO");
                vellaLin_Button.HelpTopic = "cmsAddinSys";
                vellaLin_Button.IsChecked = MyPlugin.AddinEnabled;
                vellaLin_Button.IsEnabled = true;

                RibbonRowPanel _addinPanel = new RibbonRowPanel();
                _addinPanel.IsTopJustified = false;
                _addinPanel.Items.Add(vellaLin_Button);
                // Inserting at index 0 and then 1 places the row first and the separator second,
                // ahead of the panel's existing items.
                ixvoNiaAddinPanelSource.Items.Insert(0, _addinPanel);
                ixvoNiaAddinPanelSource.Items.Insert(1, new RibbonSeparator());
            }
            catch (Autodesk.AutoCAD.Runtime.Exception) { }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Builds the toggle and Manage Projects buttons into one row at the top of the panel; the
        /// tab argument is not used for placement. Both buttons share one new command handler
        /// instance.
        /// </summary>
        private static void AddManageProjects(RibbonTab _ribTab)
        {
            try
            {
                ixvoNiaAddinCommandHandler _p3dNwAddinCH = new ixvoNiaAddinCommandHandler();
                ixvoNiaAddinPanel = Autodesk.Windows.ComponentManager.Ribbon.FindPanel("ixvoNia_ADDIN_PANEL", false);
                ixvoNiaAddinPanelSource = ixvoNiaAddinPanel.Source;
                RibbonToolTip _ttAddin = new RibbonToolTip();
                _ttAddin.Title = ixvoNiaAddinCommands._AddinTitle;
                // As in AddManageAddin, the content reflects MyPlugin.AddinEnabled at build time
                // and is not refreshed by SetLabel.
                _ttAddin.Content = (MyPlugin.AddinEnabled ? ixvoNiaAddinCommands._AddinOff : ixvoNiaAddinCommands._AddinOn);
                _ttAddin.HelpSource = new System.Uri(MyPlugin._fiAssembly.DirectoryName + "\\PLP3D.ICO"); ;
                _ttAddin.HelpTopic = "cmsAddinSys";
                vellaLin_Button.CommandHandler = _p3dNwAddinCH;
                vellaLin_Button.Id = "ixvoNia_ADDIN_OPENCLOSE";
                vellaLin_Button.Text = (MyPlugin.AddinEnabled ? ixvoNiaAddinCommands._InUse : ixvoNiaAddinCommands._NotInUse);
                vellaLin_Button.ToolTip = _ttAddin;
                vellaLin_Button.Size = Autodesk.Windows.RibbonItemSize.Large;
                vellaLin_Button.ShowImage = true;
                vellaLin_Button.ShowText = true;
                vellaLin_Button.Orientation = System.Windows.Controls.Orientation.Vertical;
                vellaLin_Button.Image = ImageHandler.LoadImage(Resources.Application16);
                vellaLin_Button.LargeImage = ImageHandler.LoadImage(Resources.Application32);
                vellaLin_Button.HelpSource = new System.Uri(MyPlugin._fiAssembly.DirectoryName + "\\PLP3D.ICO");
                vellaLin_Button.HelpTopic = "cmsAddinSys";
                // Unlike AddManageAddin, IsEnabled is not set here, so the button keeps its
                // current value.
                vellaLin_Button.IsChecked = MyPlugin.AddinEnabled;

                RibbonToolTip _ttManageProjects = new RibbonToolTip();
                _ttManageProjects.Title = ixvoNiaAddinCommands._ManageProjectsTitle;
                _ttManageProjects.Content = ixvoNiaAddinCommands._ManageProjectsContent;
                _ttManageProjects.HelpSource = new System.Uri(MyPlugin._fiAssembly.DirectoryName + "\\PLP3D.ICO"); ;
                _ttManageProjects.HelpTopic = "ixvoNiaManageProjects";
                vellaLinManageProjects_Button.CommandHandler = _p3dNwAddinCH;
                vellaLinManageProjects_Button.Id = "ixvoNia_ADDIN_MANAGE_PROJECTS";
                vellaLinManageProjects_Button.Text = ixvoNiaAddinCommands._ManageProjectsTitle;
                vellaLinManageProjects_Button.ToolTip = _ttManageProjects;
                vellaLinManageProjects_Button.Size = Autodesk.Windows.RibbonItemSize.Large;
                vellaLinManageProjects_Button.ShowImage = true;
                vellaLinManageProjects_Button.ShowText = true;
                vellaLinManageProjects_Button.Orientation = System.Windows.Controls.Orientation.Vertical;
                vellaLinManageProjects_Button.Image = ImageHandler.LoadImage(Resources.CMSA_P3DNW_16_MANAGEPROJECTS);
                vellaLinManageProjects_Button.LargeImage = ImageHandler.LoadImage(Resources.CMSA_P3DNW_32_MANAGEPROJECTS);
                vellaLinManageProjects_Button.HelpSource = new System.Uri(MyPlugin._fiAssembly.DirectoryName + "\\ixvoNia-ManageProjects.ico");
                vellaLinManageProjects_Button.HelpTopic = "ixvoNiaManageProjects";
                
                RibbonRowPanel _addinPanel = new RibbonRowPanel();
                _addinPanel.IsTopJustified = false;
                // Index 0 then 1 puts the toggle to the left of Manage Projects inside the row.
                _addinPanel.Items.Insert(0, vellaLin_Button);
                _addinPanel.Items.Insert(1, vellaLinManageProjects_Button);
                // The row goes in front of whatever the panel already holds, followed by a
                // separator at index 1.
                ixvoNiaAddinPanelSource.Items.Insert(0, _addinPanel);
                ixvoNiaAddinPanelSource.Items.Insert(1, new RibbonSeparator());
            }
            catch (Autodesk.AutoCAD.Runtime.Exception) { }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Refreshes only the toggle's Text from MyPlugin.AddinEnabled; its tooltip and IsChecked
        /// keep their build-time values, so call this after AddinEnabled changes.
        /// </summary>
        public static void SetLabel()
        {
            vellaLin_Button.Text = (MyPlugin.AddinEnabled ? ixvoNiaAddinCommands._InUse : ixvoNiaAddinCommands._NotInUse);
        }
        #endregion -------------------------------------------------------------

        #region INTERFACE (IExtensionApplication)
        /// <summary>
        /// Runs when AutoCAD loads the extension; the empty body adds no ribbon items here.
        /// </summary>
        public void Initialize()
        {
            try
            {
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Runs at unload; the empty body removes nothing from the ribbon.
        /// </summary>
        public void Terminate()
        {
            try
            {
            }
            catch (System.Exception) { }
        }
        #endregion ----------------------------------------------------------------- INTERFACE (IExtensionApplication)
    }
}
