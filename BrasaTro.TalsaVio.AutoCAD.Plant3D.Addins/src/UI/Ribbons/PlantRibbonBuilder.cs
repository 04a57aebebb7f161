using System;
using System.Collections.Generic;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Commands;
using Autodesk.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties;
using System.Windows.Interop;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Ribbons
{
    /// <summary>
    /// Represents the CUI elements loaded by the BrasaTro.Plant3D AddIn
    /// </summary>
    internal static class PlantRibbonBuilder
    {
        internal static RibbonPanelSource _ixvoNiaPanelSource;
        private static RibbonToggleButton ixvoNiaSQLEditor = new RibbonToggleButton();
        private static RibbonButton ixvoNiaSetup = new RibbonButton();
        private static RibbonButton ixvoNiaSync = new RibbonButton();

        public static bool DeleteMenu { get; set; }
        public static Theme AutoCADTheme { get; set; }

        #region "Properties"

        /// <summary>
        /// Does the Panel have buttons?
        /// </summary>
        internal static bool PanelHasButtons
        {
            get
            {
                // Use a variable to make things clear on the return.
                bool hasButtons = false;
                // All three button ids must be present; a panel holding only some of them counts
                // as empty.
                if (ixvoNiaPanelSource.FindItem("ixvoNiaSetup") != null &&
                    ixvoNiaPanelSource.FindItem("ixvoNiaSQLEditor") != null &&
                    ixvoNiaPanelSource.FindItem("ixvoNiaUpdate") != null)
                {
                    hasButtons = true;
                }
                return hasButtons;
            }
        }

        /// <summary>
        /// The Source of the ixvoNiaRibbon. 
        /// </summary>
        internal static RibbonPanelSource ixvoNiaPanelSource
        {
            get
            {
                // If the Source isn't set yet, then create it.
                if (ixvoNiaPanel.Source == null)
                {
                    ixvoNiaPanel.Source = new RibbonPanelSource();
                    ixvoNiaPanel.SourceId = "ixvoNiaPanelSource";
                    ixvoNiaPanel.UID = "ixvoNiaPanelSource";
                }

                // And return the panelsource.
                return ixvoNiaPanel.Source;
            }
        }

        /// <summary>
        /// The cmsP3DNName ribbon panel, which is present on the Plant ribbon tab.
        /// Create it if it doesn't yet exist.
        /// </summary>
        internal static RibbonPanel ixvoNiaPanel
        {
            get
            {
                RibbonPanel newPanel = null;
                // Check if the cmsP3DNName panel is present in the ribbon
                newPanel = ComponentManager.Ribbon.FindPanel("ixvoNiaPanel", false);
                if (newPanel == null)
                {
                    newPanel = new RibbonPanel();
                    newPanel.UID = "ixvoNiaPanel";
                    // The new panel has no source yet; BuildRibbon or ixvoNiaPanelSource supplies
                    // one.
                    cmsPlantRibbonTab.Panels.Add(newPanel);
                }

                return newPanel;
            }
        }

        /// <summary>
        /// Get the right Ribbon Tab. This is the Plant Tab.
        /// </summary>
        internal static RibbonTab cmsPlantRibbonTab
        {
            get
            {
                // Get the Plant ribbon tab, or create it
                RibbonTab PlantTab = ComponentManager.Ribbon.FindTab("3DPlant");
                if (PlantTab == null)
                {
                    PlantTab = new RibbonTab();
                    PlantTab.Id = "3DPlant";
                    PlantTab.Name = "3DPlant";
                    PlantTab.Title = "Plant 3D";
                    ComponentManager.Ribbon.Tabs.Add(PlantTab);
                }

                return PlantTab;
            }
        }

        /// <summary>
        /// The cmsSQLEditorPalette command's checked status 
        /// </summary>
        /// <value>On or Off</value>
        internal static bool IsSQLEditorPaletteVisible
        {
            get
            {
                return ixvoNiaSQLEditor.IsChecked;
            }
            set
            {
                ixvoNiaSQLEditor.IsChecked = value;
            }
        }


        /// <summary>
        /// The public Panel is only available if it was loaded into the ribbon.
        /// </summary>
        internal static bool IsPanelLoaded
        {
            get
            {
                // Calling cmsPlantRibbonTab here would create the tab, so FindTab is checked first
                // to keep this property from changing the ribbon.
                if (ComponentManager.Ribbon.FindTab("3DPlant") == null || cmsPlantRibbonTab == null)
                    return false;

                bool foundCUI = false;
                // Panels are matched by UID only; the panel must carry the same UID that
                // ixvoNiaPanel assigns.
                foreach (RibbonPanel Panel in cmsPlantRibbonTab.Panels)
                {
                    if (Panel.UID == "ixvoNiaPanel")
                    {
                        foundCUI = true;
                        break;
                    }
                }

                return foundCUI;
            }
        }

        #endregion
        ///////////////////////////////////////////////////////////////////////////////////////////////
        #region "Support routines"

        internal static bool BuildRibbon()
        {
            bool result = false;

            // Any failure is swallowed and reported only as false, so callers must check the
            // result to know whether the panel was built.
            try
            {
                result = false;

                // Try to format the Ribbon
                try
                {
                    // Buttons are only built once per session; later calls reuse the cached source
                    // and just reattach it to the panel, which may have been recreated if the
                    // ribbon was reset.
                    if (_ixvoNiaPanelSource == null)
                        CreateButtons();
                    // Assigning the cached source replaces any empty source created by the
                    // ixvoNiaPanelSource getter.
                    ixvoNiaPanel.Source = _ixvoNiaPanelSource;
                    result = true;
                }
                catch
                { }
            }
            // Error catching to ensure proper functioning
            catch
            {
                result = false;
            }

            // Return the result
            return result;
        }

        /// <summary>
        /// Creates all of the buttons needed for the BrasaTro.Plant3D ribbon tab/panel.
        /// </summary>
        internal static void CreateButtons()
        {
            try
            {
                // Create the handler
                ixvoNiaCommandHandler ixvoNiaHandler = null;

                // One handler instance is shared by all three buttons; it is told apart by the
                // button id set on each.
                ixvoNiaHandler = new ixvoNiaCommandHandler();

                if (_ixvoNiaPanelSource == null)
                {
                    //Create the ribbon panel itself
                    _ixvoNiaPanelSource = new RibbonPanelSource();
                    _ixvoNiaPanelSource.Title = "BrasaTro";
                    _ixvoNiaPanelSource.UID = "ixvoNiaPanelSource";
                }

                // Check if there's a rowpanel item defined
                RibbonRowPanel ixvoNiaRow;
                // The row is matched by Id, the same string that is assigned when the row is
                // created just below.
                if (_ixvoNiaPanelSource.FindItem("cmsP3DRow") == null)
                {
                    //Create the row on the panel
                    ixvoNiaRow = new RibbonRowPanel();
                    ixvoNiaRow.Id = "cmsP3DRow";
                    ixvoNiaRow.IsTopJustified = true;
                }
                else
                {
                    ixvoNiaRow = (RibbonRowPanel)_ixvoNiaPanelSource.FindItem("cmsP3DRow");
                    // The row is detached here and re-added at the end of the method, so calling
                    // CreateButtons again leaves one copy of the row in the panel rather than two.
                    _ixvoNiaPanelSource.Items.Remove(ixvoNiaRow);
                }

                //ixvoNiaUpdate

                if (_ixvoNiaPanelSource.FindItem("ixvoNiaUpdate") == null)
                {
                    RibbonToolTip nwtoolTip = new RibbonToolTip();
                    nwtoolTip.Title = "ixvoNiaUpdate";
                    nwtoolTip.Content = "ixvoNiaUpdate";
                    nwtoolTip.HelpSource = new Uri(MyPlugin._fiAssembly.DirectoryName + "\\redist\\Help\\BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.chm");
                    nwtoolTip.HelpTopic = "ixvoNiaSync";

                    // The button objects are static, so a repeated call re-configures the same
                    // instances instead of making new ones.
                    ixvoNiaSync.CommandHandler = ixvoNiaHandler;
                    ixvoNiaSync.Id = "ixvoNiaUpdate";
                    ixvoNiaSync.Text = "ixvoNiaUpdate";
                    ixvoNiaSync.ToolTip = nwtoolTip;
                    ixvoNiaSync.Size = RibbonItemSize.Standard;
                    ixvoNiaSync.ShowImage = true;
                    ixvoNiaSync.ShowText = true;
                    ixvoNiaSync.Orientation = Orientation.Horizontal;
                    ixvoNiaSync.Image = ImageHandler.LoadImage(Resources.CMSA_P3DNW_16_SYNCDB);
                    ixvoNiaSync.LargeImage = ImageHandler.LoadImage(Resources.CMSA_P3DNW_32_SYNCDB);
                    ixvoNiaSync.HelpSource = new Uri(MyPlugin._fiAssembly.DirectoryName + "\\redist\\Help\\BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.chm");
                    ixvoNiaSync.HelpTopic = "ixvoNiaSync";
                    ixvoNiaSync.IsEnabled = true;

                    ixvoNiaRow.Items.Add(ixvoNiaSync);
                    // The row break stacks the setup button under the sync button within the row.
                    ixvoNiaRow.Items.Add(new RibbonRowBreak());
                }

                //ixvoNiaSetup
                if (_ixvoNiaPanelSource.FindItem("ixvoNiaSetup") == null)
                {
                    // Create Setup button
                    RibbonToolTip RibbontoolTip = new RibbonToolTip();
                    RibbontoolTip.Title = "ixvoNiaSetup";
                    RibbontoolTip.Content = "ixvoNiaSetup";
                    RibbontoolTip.HelpSource = new Uri(MyPlugin._fiAssembly.DirectoryName + "\\redist\\Help\\BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.chm");
                    RibbontoolTip.HelpTopic = "ixvoNiaSetup";
                    ixvoNiaSetup.CommandHandler = ixvoNiaHandler;
                    ixvoNiaSetup.Id = "ixvoNiaSetup";
                    ixvoNiaSetup.Text = "ixvoNiaSetup";
                    ixvoNiaSetup.ToolTip = RibbontoolTip;
                    ixvoNiaSetup.Size = RibbonItemSize.Standard;
                    ixvoNiaSetup.ShowImage = true;
                    ixvoNiaSetup.ShowText = true;
                    ixvoNiaSetup.Orientation = Orientation.Horizontal;
                    ixvoNiaSetup.Image = ImageHandler.LoadImage(Resources.CMSA_P3DNW_16_SETUP);
                    ixvoNiaSetup.LargeImage = ImageHandler.LoadImage(Resources.CMSA_P3DNW_32_SETUP);
                    ixvoNiaSetup.HelpSource = new Uri(MyPlugin._fiAssembly.DirectoryName + "\\redist\\Help\\BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.chm");
                    ixvoNiaSetup.HelpTopic = "ixvoNiaSetup";
                    ixvoNiaSetup.IsEnabled = true;

                    ixvoNiaRow.Items.Add(ixvoNiaSetup);
                }

                //ixvoNiaSQLEditor

                if (_ixvoNiaPanelSource.FindItem("ixvoNiaSQLEditor") == null)
                {
                    // Create SQL command button
                    RibbonToolTip RibbontoolTip = new RibbonToolTip();
                    RibbontoolTip.Title = "SQL Editor";
                    RibbontoolTip.Content = "Toggle SQL Editor";
                    RibbontoolTip.HelpSource = new Uri(MyPlugin._fiAssembly.DirectoryName + "\\redist\\Help\\BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.chm");
                    RibbontoolTip.HelpTopic = "ixvoNiaSQLEditor";
                    ixvoNiaSQLEditor.CommandHandler = ixvoNiaHandler;
                    ixvoNiaSQLEditor.Id = "ixvoNiaSQLEditor";
                    ixvoNiaSQLEditor.Text = "SQL Editor";
                    ixvoNiaSQLEditor.ToolTip = RibbontoolTip;
                    // The large vertical toggle uses one image for both sizes.
                    ixvoNiaSQLEditor.Size = RibbonItemSize.Large;
                    ixvoNiaSQLEditor.ShowImage = true;
                    ixvoNiaSQLEditor.ShowText = true;
                    ixvoNiaSQLEditor.Orientation = Orientation.Vertical;
                    ixvoNiaSQLEditor.Image = ImageHandler.LoadImage(Resources.SQLEditor);
                    ixvoNiaSQLEditor.LargeImage = ImageHandler.LoadImage(Resources.SQLEditor);
                    ixvoNiaSQLEditor.HelpSource = new Uri(MyPlugin._fiAssembly.DirectoryName + "\\redist\\Help\\BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.chm");
                    ixvoNiaSQLEditor.HelpTopic = "ixvoNiaSQLEditor";

                    // The SQL editor button is added directly to the panel source rather than to
                    // the row, so it stands beside the row.
                    _ixvoNiaPanelSource.Items.Add(ixvoNiaSQLEditor);
                    _ixvoNiaPanelSource.Items.Add(new RibbonSeparator());
                }

                // See if the paletteset is actually set (and active)
                // We need this before we create the visual representation!
                if (MyPlugin._paletteSet != null)
                {
                    ixvoNiaSQLEditor.IsChecked = MyPlugin._paletteSet.Visible;
                }
                else
                {
                    ixvoNiaSQLEditor.IsChecked = false;
                }

                // Put the row in the panel
                _ixvoNiaPanelSource.Items.Add(ixvoNiaRow);
            }
            // Error handling
            catch
            {
            }

        }

        #endregion
    }
}
