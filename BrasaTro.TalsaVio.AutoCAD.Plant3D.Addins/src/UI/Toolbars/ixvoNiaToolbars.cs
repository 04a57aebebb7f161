/*
 * Holds, in static fields, two toolbars, a menu group, nine toolbar buttons and a change flag, and
 * fills the two toolbars with buttons. BuildToolbars first stores the toolbars it is given in the
 * properties, then creates three buttons on the first toolbar and six on the add-in toolbar. Each
 * button is built in its own guarded block, so one failed button does not stop the rest. At the
 * end it raises ContentsChanged. Other code reaches the toolbars and buttons through the internal
 * properties.
 */
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;



using cmsA = BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins;


namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Toolbars
{
    /// <summary>
    /// All members are static, so every caller in the loaded assembly shares one set of toolbars,
    /// buttons and the ContentsChanged flag.
    /// </summary>
    internal static class ixvoNiaToolbars
    {
           
        #region  Buttons_Toolbar


        /// <summary>
        /// Toolbar CadamsPlant3D
        /// </summary>
        private static Toolbar _toolbar;

        /// <summary>
        /// Toolbar Addins
        /// </summary>
        private static Toolbar _AddInToolBar;

        /// <summary>
        /// Global MenuGroup
        /// </summary>
        private static MenuGroup _group;
      
        /// <summary>
        /// Button  SetupProjectButton
        /// </summary>
        private static ToolbarButton _SetupProjectButton = null;

        /// <summary>
        /// Button  _SyncDatabaseButton
        /// </summary>
        private static ToolbarButton _SyncDatabaseButton = null;

        /// <summary>
        /// Button  _SQLEditorButton 
        /// </summary>
        private static ToolbarButton _SQLEditorButton = null;

        /// <summary>
        /// Button Help
        /// </summary>
        private static ToolbarButton _HelpButton = null;

        /// <summary>
        /// Button BtnAbout
        /// </summary>
        private static ToolbarButton _AboutButton = null;


        /// <summary>
        /// Button Manage
        /// </summary>
        private static ToolbarButton _ManageButton = null;

        /// <summary>
        /// Button  _ManageProjectsButton 
        /// </summary>
        private static ToolbarButton _ManageProjectsButton = null;

        /// <summary>
        /// Button _RegisterButton
        /// </summary>
        private static ToolbarButton _RegisterButton = null;

        /// <summary>
        /// Button _CheckForUpdatesButton
        /// </summary>
        private static ToolbarButton _CheckForUpdatesButton = null;



        #endregion





        #region Daten

        /// <summary>
        /// Toolbar CmsPlant3D Toolbar
        /// </summary>
        internal static Toolbar cmsP3DToolbar
        {
            // Returns whatever BuildToolbars or a caller last assigned; null until then.
            // BuildToolbars adds SQL editor, sync and setup buttons to this toolbar.
            get { return _toolbar; }
            set { _toolbar = value; }
        }

        /// <summary>
        /// Toolbar Addins Toolbar
        /// </summary>
        internal static Toolbar cmsP3DAddinToolbar
        {
            // Receives six buttons in BuildToolbars, from Manage through About; null until
            // assigned.
            get { return _AddInToolBar; }
            set { _AddInToolBar = value; }
        }



        /// <summary>
        /// AutoCAD MenuGrou
        /// </summary>
        internal static MenuGroup cmsMenuGroup
        {
            // Nothing in this class writes the group, so it holds only what a caller sets, and is
            // null by default.
            get
            {
                return _group;
            }

            set
            {
                _group = value;
            }
        }


        ///<summary>
        ///Toolbar Button _SetupProjectButton
        ///</summary> 
        internal static ToolbarButton SetupProjectButton
        {
            // Holds the button made by the last successful construction; if creation threw, it
            // keeps its earlier value, which is null before the first build.
            get
            {
                return _SetupProjectButton;
            }

            set
            {
                _SetupProjectButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button  _SyncDatabaseButton
        ///</summary> 
        internal static ToolbarButton SyncDatabaseButton
        {
            get
            {
                return _SyncDatabaseButton;
            }

            set
            {
                _SyncDatabaseButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button  _SQLEditorButton
        ///</summary> 
        internal static ToolbarButton SQLEditorButton
        {
            get
            {
                return _SQLEditorButton;
            }

            set
            {
                _SQLEditorButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button Help 
        ///</summary> 
        internal static ToolbarButton HelpButton
        {
            get
            {
                return _HelpButton;
            }

            set
            {
                _HelpButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button About 
        ///</summary> 
        internal static ToolbarButton AboutButton
        {
            get
            {
                return _AboutButton;
            }

            set
            {
                _AboutButton = value;
            }
        }


        ///<summary>
        ///Toolbar Button Manage
        ///</summary> 
        internal static ToolbarButton ManageButton
        {
            get
            {
                return _ManageButton;
            }

            set
            {
                _ManageButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button  _ManageProjectsButton
        ///</summary> 
        internal static ToolbarButton ManageProjectsButton
        {
            get
            {
                return _ManageProjectsButton;
            }

            set
            {
                _ManageProjectsButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button  _RegisterButton
        ///</summary> 
        internal static ToolbarButton RegisterButton
        {
            get
            {
                return _RegisterButton;
            }

            set
            {
                _RegisterButton = value;
            }
        }

        ///<summary>
        ///Toolbar Button  _CheckForUpdatesButton
        ///</summary> 
        internal static ToolbarButton CheckForUpdatesButton
        {
            get
            {
                return _CheckForUpdatesButton;
            }

            set
            {
                _CheckForUpdatesButton = value;
            }
        }






        /// <summary>
        /// Toolbar Contents Changed
        /// </summary>
        private static bool _ContentsChanged = false;

        /// <summary>
        /// Toolbar Contents Changed
        /// </summary>
        internal static bool ContentsChanged
        {
            // Starts false and is set to true at the end of BuildToolbars; nothing in this class
            // sets it back to false, so clearing it is left to callers.
            get
            {
                return _ContentsChanged;
            }

            set
            {
                _ContentsChanged = value;
            }
        }


        #endregion



        #region Externe_Funktionen
        // ------------------------------------------------------------------------------------------------
        /// <summary>
        /// Creates the menu's buttons and its contents.
        /// </summary>
        /// <param name="_toolbar">Toolbar CadamsControl</param>
        /// <param name="_AddinToolBar">Menu cms Addins</param>
        internal static void BuildToolbars(Toolbar _toolbar, Toolbar _AddinToolBar)
        {
            #region Variablendefinition Datenstellung


            // The parameter _toolbar hides the static field of the same name, so the value must go
            // through the properties; the button constructors below read these properties, not the
            // parameters.
            cmsP3DToolbar = _toolbar;
            cmsP3DAddinToolbar = _AddinToolBar;

            #endregion

           

            #region  ToolbartButtons

           
            // Every button has its own try with an empty catch: if a constructor throws, the
            // exception is dropped, that property keeps its previous value and the next block
            // still runs.
            try
            {
               // An index of -1 appends the button at the end, so the order of these blocks is the
               // order of the buttons on each toolbar. Each button names the macro it runs.
               SQLEditorButton = new ToolbarButton(
               gartaLiaSW.PlantSwitchNames.SQLEditor
                , ixvoNiaStrings.cmsSQLEditor_nam
               , cmsP3DToolbar
               , -1
                );
                // DrawSeparator is set inside the same try, so it runs only when construction
                // succeeded and the property holds the new button.
                SQLEditorButton.DrawSeparator = true;
            }
            catch { }

            try
            {
                // Second button on the main toolbar, placed after the SQL editor button because
                // each index of -1 appends.
                SyncDatabaseButton = new ToolbarButton(
                gartaLiaSW.PlantSwitchNames.SyncDatabase
                , ixvoNiaStrings.cmsSyncDatabase_nam
                , cmsP3DToolbar
                , -1
                 );
            }
            catch { }



            try
            {
                // Third and last button on the main toolbar. The main toolbar has two buttons with
                // a separator: this one and the SQL editor button.
                SetupProjectButton = new ToolbarButton(
                 gartaLiaSW.PlantSwitchNames.SetupProject
                , ixvoNiaStrings.cmsSetupProject_nam
                , cmsP3DToolbar
                , -1
                 );
                SetupProjectButton.DrawSeparator = true;
            }
            catch { }

            try
            {
                // From here on, every button goes to cmsP3DAddinToolbar; Manage is the first of
                // its six.
                ManageButton = new ToolbarButton(
               gartaLiaSW.PlantSwitchNames.Manage
                     , ixvoNiaStrings.cmsManageCmsDef_nam
                     , cmsP3DAddinToolbar
                     , -1
                      );
            }
            catch { }


            try
            {
                // Second on the add-in toolbar. The add-in toolbar has two buttons with a
                // separator: this one and the Register button.
                ManageProjectsButton = new ToolbarButton(
               gartaLiaSW.PlantSwitchNames.ManageProjects
                     , ixvoNiaStrings.cmsManageProjectsCmsDef_nam
                     , cmsP3DAddinToolbar
                     , -1
                      );
                ManageProjectsButton.DrawSeparator = true;
            }
            catch { }

            try
            {
                // Third on the add-in toolbar, after Manage and ManageProjects.
                CheckForUpdatesButton = new ToolbarButton(
                gartaLiaSW.PlantSwitchNames.CheckForUpdates
                      , ixvoNiaStrings.cmsCheckForUpdatesCmsDef_nam
                      , cmsP3DAddinToolbar
                      , -1
                       );
            }
            catch { }




            try
            {
                // Fourth on the add-in toolbar; its DrawSeparator is set only if this constructor
                // succeeds.
                RegisterButton = new ToolbarButton(
                  gartaLiaSW.PlantSwitchNames.Registration
                      , ixvoNiaStrings.cmsRegisterCmsDef_nam
                      , cmsP3DAddinToolbar
                      , -1
                       );
                RegisterButton.DrawSeparator = true;
            }
            catch { }

            try
            {
                // Fifth on the add-in toolbar, before About.
                HelpButton = new ToolbarButton(
               gartaLiaSW.PlantSwitchNames.Help
                     , ixvoNiaStrings.cmsHelpCmsDef_nam
                     , cmsP3DAddinToolbar
                     , -1
                      );
            }
            catch { }

            try
            {
                // Last button on the add-in toolbar. Because -1 appends, calling BuildToolbars
                // again on the same toolbars adds a second set, and the properties then point at
                // the newest buttons.
                AboutButton = new ToolbarButton(
                  gartaLiaSW.PlantSwitchNames.About
                      , ixvoNiaStrings.cmsAbout_nam
                      , cmsP3DAddinToolbar
                      , -1
                       );
            }
            catch { }



            #endregion
            // Set whether or not each button was created, so it shows that a build ran, not that
            // all nine buttons exist. For example, if two constructors threw, the flag is still
            // true and those two properties keep their earlier values.
            ContentsChanged = true;
        }




        #endregion








    }
}
