/*
 * Manages a partial AutoCAD customization file that holds the add-in's macros, toolbars and
 * pull-down menu, kept in the same folder as the main menu file named by the MENUNAME system
 * variable. LoadMenu, or the lazy MenuFileExists and IsMenuLoaded getters, fills the shared static
 * state: the main CustomizationSection, its partial file list, and the partial section, which is
 * read from disk or created empty. BuildMenu then adds whatever pieces the partial group lacks,
 * hands macros to ixvoNiaMacros and buttons to ixvoNiaToolbars, and saves the file. The Uninstall
 * methods and WorkspaceUpdate edit the same sections in memory. Many members wrap their work in
 * try/catch and report failure as false or null instead of throwing.
 */
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Specialized;
using Autodesk.AutoCAD.Runtime;
using System.IO;
using Autodesk.AutoCAD.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Toolbars;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus
{
    /// <summary>
    /// Keeps one partial menu file, ixvoNia_CMSMenu.cuix, in the same folder as the main menu file
    /// named by MENUNAME. LoadMenu or MenuFileExists must run before the other members, because
    /// they set mainCS, cusCMSPlant and the paths.
    /// </summary>
    internal static class ixvoNiaMenu
    {
        /// <summary>
        /// Partial section for ixvoNia_CMSMenu.cuix. LoadMenu replaces it on each call, and
        /// BuildMenu may swap in the instance the main section has already loaded.
        /// </summary>
        private static CustomizationSection cusCMSPlant;
        private static CustomizationSection cusAddinCMSPlant;
        private static CustomizationElement ceAddinEnabled;
        private static Document activeDocument;
        private static string mainCUI;
        /// <summary>
        /// Main customization section, opened from MENUNAME plus ".cuix". It is set by LoadMenu, or
        /// lazily by MenuFileExists.
        /// </summary>
        private static CustomizationSection mainCS;
        /// <summary>
        /// Partial file list of mainCS, taken when mainCS is created. IsMenuLoaded searches it for
        /// the partial file path.
        /// </summary>
        private static PartialCuiFileCollection newPCFC;
        private static Autodesk.AutoCAD.Customization.Workspace _wsCurrent;
        private static MenuGroup mgCMSPlant;
        /// <summary>
        /// Toolbars passed to ixvoNiaToolbars.BuildToolbars. BuildMenu assigns each of them only
        /// when it creates that toolbar; when the toolbar is already in the group, the field keeps
        /// its earlier value.
        /// </summary>
        private static Toolbar tbP3dNw;
        private static Toolbar tbAddinP3dNwCMSPlant;
        private static PopMenu cmsMenuPlant;
        private static string sWorkspaceName;
        private static string sPanelName = "";
        private static string MenuFolder;
        private static string menuFileDirectory;
        private static string menuFile;
        private static Theme autoCADTheme;
        private static bool menuIsEmpty;
        internal static Document ActiveDocument { get { return activeDocument; } set { activeDocument = value; } }
        internal static string MenuFileDirectory { get { return menuFileDirectory; } set { menuFileDirectory = value; } }
        internal static string MenuFile { get { return menuFile; } set { menuFile = value; } }
        /// <summary>
        /// Scans AddinMacros in order and returns the first macro whose ElementID equals sMacroID,
        /// or null when none does. It expects AddinMacros to be non-null, which needs a loaded
        /// partial group that holds ixvoNia_mm_AddinMacros.
        /// </summary>
        internal static MenuMacro FindAddinMacro(string sMacroID)
        {
            int i = default;
            MenuMacro mm = default;
            for (i = 0; i < AddinMacros.Count; i++)
            {
                mm = AddinMacros[i];
                if (mm.ElementID == sMacroID)
                {
                    return mm;
                }
            }
            return null;
        }
        internal static Theme AutoCADTheme { get { return autoCADTheme; } set { autoCADTheme = value; } }
        internal static bool MenuIsEmpty { get { return menuIsEmpty; } set { menuIsEmpty = value; } }
        /// <summary>
        /// Asks ixvoNiaMacros whether the partial group already holds the macros. Before LoadMenu,
        /// cusCMSPlant is null, and the resulting exception is reported as false.
        /// </summary>
        internal static bool HasP3dNwMenuMacros
        {
            get
            {
                bool re = default;
                try
                {
                    re = ixvoNiaMacros.MenuHasMacros(cusCMSPlant.MenuGroup);
                }
                catch
                {
                    re = false;
                }
                return re;
            }
        }
        /// <summary>
        /// Looks up the main toolbar by alias. A missing partial section throws, and the getter
        /// reports that as false.
        /// </summary>
        internal static bool HasP3dNwToolbars
        {
            get
            {
                bool re = default;
                try
                {
                    re = cusCMSPlant.MenuGroup.Toolbars.FindToolbarWithAlias("ixvoNia_Toolbar") != null;
                }
                catch
                {
                    re = false;
                }
                return re;
            }
        }
        /// <summary>
        /// True only when the top menu ixvoNia_PopMenus exists and one of its items refers to POP5.
        /// Each item is cast to PopMenuRef, so a plain item in the top menu throws and the getter
        /// reports false.
        /// </summary>
        internal static bool HasP3dNwPopMenu
        {
            get
            {
                PopMenu pm = default;
                int i = default;
                bool re = default;
                try
                {
                    if (HasP3dPopMenus)
                    {
                        pm = cusCMSPlant.MenuGroup.PopMenus.FindPopWithAlias("ixvoNia_PopMenus");
                        for (i = 0; i < pm.PopMenuItems.Count; i++)
                        {
                            if (((PopMenuRef)pm.PopMenuItems[i]).MenuReference == "POP5")
                            {
                                re = true;
                                return re;
                            }
                        }
                    }
                    re = false;
                }
                catch
                {
                    re = false;
                }
                return re;
            }
        }
        /// <summary>
        /// Looks for the top menu by alias ixvoNia_PopMenus. Any exception, including a partial
        /// section that is not loaded yet, reports false.
        /// </summary>
        internal static bool HasP3dPopMenus
        {
            get
            {
                bool re = default;
                try
                {
                    re = cusCMSPlant.MenuGroup.PopMenus.FindPopWithAlias("ixvoNia_PopMenus") != null;
                }
                catch
                {
                    re = false;
                }
                return re;
            }
        }
        /// <summary>
        /// On first use, sets up the same main-section state as LoadMenu, except the partial
        /// section, then checks for the partial file on disk. MENUNAME holds the main path without
        /// an extension. For MENUNAME C:\Support\main, the main file is C:\Support\main.cuix and
        /// the checked file is C:\Support\ixvoNia_CMSMenu.cuix.
        /// </summary>
        internal static bool MenuFileExists
        {
            get
            {
                if (mainCS is null)
                {
                    mainCUI = Application.GetSystemVariable("MENUNAME").ToString() + ".cuix";
                    mainCS = new CustomizationSection(mainCUI, false);
                    newPCFC = mainCS.PartialCuiFiles;
                    MenuFileDirectory = Path.GetDirectoryName(Application.GetSystemVariable("MENUNAME").ToString());
                    MenuFile = "ixvoNia_CMSMenu.cuix";
                }
                return File.Exists(MenuFileDirectory + @"\" + MenuFile);
            }
        }
        /// <summary>
        /// Null when the partial section is missing or has no macro group ixvoNia_mm_AddinMacros,
        /// because reading MenuMacros from a null group throws and the exception is caught.
        /// </summary>
        internal static MenuMacroCollection AddinMacros
        {
            get
            {
                MenuMacroCollection mmc = default;
                try
                {
                    // The add-in macros are built into the partial menu's group by BuildMenu.
                    mmc = cusCMSPlant.MenuGroup.FindMacroGroup("ixvoNia_mm_AddinMacros").MenuMacros;
                }
                catch
                {
                    mmc = null;
                }
                return mmc;
            }
        }
        /// <summary>
        /// Rebuilds all shared state from scratch on each call, so any unsaved change in the
        /// previous section objects is dropped. It needs an active document, whose editor the Build
        /// and Uninstall methods write to.
        /// </summary>
        internal static void LoadMenu()
        {
            ActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = ActiveDocument.Database;
            mainCUI = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("MENUNAME").ToString() + ".cuix";
            mainCS = new CustomizationSection(mainCUI, false);
            newPCFC = mainCS.PartialCuiFiles;
            MenuFileDirectory = Path.GetDirectoryName(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("MENUNAME").ToString());
            MenuFile = "ixvoNia_CMSMenu.cuix";
            // An existing partial file is opened as it is. Otherwise an empty section is created
            // in memory with the target file name and group name, and nothing is written until a
            // later Save.
            if (File.Exists(MenuFileDirectory + @"\" + MenuFile))
            {
                cusCMSPlant = new CustomizationSection(MenuFileDirectory + @"\" + MenuFile);
            }
            else
            {
                cusCMSPlant = new CustomizationSection();
                cusCMSPlant.CUIFileName = MenuFileDirectory + @"\" + MenuFile;
                cusCMSPlant.MenuGroup.Name = "ixvoNia_CMSMenu";
            }
        }
        /// <summary>
        /// Detaches the partial file from the main section by its path and group name. It needs
        /// LoadMenu first, since both sections must be set.
        /// </summary>
        internal static void UnloadMenu()
        {
            mainCS.RemovePartialMenu(MenuFileDirectory + @"\" + MenuFile, cusCMSPlant.MenuGroup.Name);
        }
        /// <summary>
        /// Adds only the parts the partial group lacks, so running it on a complete file mostly
        /// re-registers macro events and saves again. Returns true once the file is saved and
        /// unloaded. An exception before Save leaves the in-memory changes unsaved and gives false.
        /// </summary>
        internal static bool BuildMenu()
        {
            bool re = default;
            try
            {
                // LoadMenu runs first, so mainCS, the paths and the partial section are fresh for
                // every build.
                LoadMenu();
                ActiveDocument.Editor.WriteMessage("Start Build Menu..." + System.Environment.NewLine);
                ActiveDocument.Editor.WriteMessage("Checking if menu is loaded already..." + System.Environment.NewLine);
                // When the main section already lists the partial, its own copy is used. If
                // getPartialCUI fails, the copy from disk, or the new empty one, is kept.
                if (IsMenuLoaded)
                {
                    try
                    {
                        cusCMSPlant = mainCS.getPartialCUI("ixvoNia_CMSMenu");
                    }
                    catch
                    {
                    }
                }
                // Macros are handled before the pop menu because BuildPopMenu's items take
                // ixvoNiaMacros' macro objects.
                if (ixvoNiaMacros.MenuHasMacros(cusCMSPlant.MenuGroup) == false)
                {
                    // BUILD THE MACROS
                    ActiveDocument.Editor.WriteMessage("Start Build Macros..." + System.Environment.NewLine);
                    // Icons are looked up in the Images subfolder beside the partial file.
                    ixvoNiaMacros.MenuIconFolder = MenuFileDirectory + @"\Images"; ;
                    ixvoNiaMacros.BuildMacros(cusCMSPlant.MenuGroup);
                }
                // These two lines run on every build, whether or not macros were just created. The
                // bitmap handler saves the partial file when icons change.
                ixvoNiaMacros.BuildMacroEvents();
                ixvoNiaMacros.OnMacroBitmapsChanged += Plant3DMacros_OnMacroBitmapsChanged;
                // The pop menu is built when the group has no menu with alias POP5. BuildPopMenu
                // checks each level again itself.
                if (cusCMSPlant.MenuGroup.PopMenus.FindPopWithAlias("POP5") is null)
                {
                    BuildPopMenu();
                }
                // BUILD THE TOOLBARS
                if (cusCMSPlant.MenuGroup.Toolbars.FindToolbarWithAlias("ixvoNia_Toolbar") == null)
                {
                    ActiveDocument.Editor.WriteMessage("Start Build Toolbar..." + System.Environment.NewLine);
                    // The Toolbar is created with the menu group, so a later build finds it by
                    // alias and skips this step.
                    tbP3dNw = new Toolbar("ixvoNia_Toolbar", cusCMSPlant.MenuGroup);
                }
                if (cusCMSPlant.MenuGroup.Toolbars.FindToolbarWithAlias("ixvoNia_AddinToolbars") is null)
                {
                    ActiveDocument.Editor.WriteMessage("Start Add-In Toolbar..." + System.Environment.NewLine);
                    tbAddinP3dNwCMSPlant = new Toolbar("ixvoNia_AddinToolbars", cusCMSPlant.MenuGroup);
                }
                // BUILD THE TOOLBAR BUTTONS
                ixvoNiaToolbars.BuildToolbars(tbP3dNw, tbAddinP3dNwCMSPlant);
                // SAVE THE NEW CUI FILE
                cusCMSPlant.Save();
                // After saving, the partial file is unloaded from the running session by its file
                // name.
                Application.UnloadPartialMenu(cusCMSPlant.CUIFileName);
                ActiveDocument.Editor.WriteMessage("Finish..." + System.Environment.NewLine);
                re = true;
            }
            catch
            {
                re = false;
            }
            return re;
        }
        /// <summary>
        /// Builds a two-level menu. The top menu ixvoNia_LogoMenu, alias ixvoNia_PopMenus, holds
        /// a reference to the submenu ixvoNia_CMSMenu, alias and ElementID "POP5". Each item is
        /// created with index -1, so it is appended. The order of these lines is the order of the
        /// menu entries, and PopMenuItem(pm2) with no macro adds a separator.
        /// </summary>
        internal static bool BuildPopMenu()
        {
            PopMenu pm = default;
            StringCollection sc = default, sc2 = default;
            PopMenu pm2 = default;
            PopMenuRef pref2 = default;
            bool re = default;
            try
            {
                ActiveDocument.Editor.WriteMessage("Start Build PopMenu..." + System.Environment.NewLine);
                // BUILD THE POPMENU
                if (HasP3dPopMenus == false)
                {
                    sc = new StringCollection();
                    sc.Add("ixvoNia_PopMenus");
                    pm = new PopMenu("ixvoNia_LogoMenu", sc, "ixvoNia_PopMenus", cusCMSPlant.MenuGroup);
                }
                else
                {
                    pm = cusCMSPlant.getPopMenu("ixvoNia_PopMenus");
                }
                // The constructor already adds a new menu to the group, and a fetched one is in it.
                if (cusCMSPlant.MenuGroup.PopMenus.FindPopWithAlias("ixvoNia_PopMenus") is null)
                {
                    cusCMSPlant.MenuGroup.PopMenus.Add(pm);
                }
                // The whole submenu block is skipped once the top menu already refers to POP5, so
                // repeated builds add no duplicate entries.
                if (HasP3dNwPopMenu == false)
                {
                    sc2 = new StringCollection();
                    sc2.Add("POP5");
                    pm2 = new PopMenu("ixvoNia_CMSMenu", sc2, "POP5", cusCMSPlant.MenuGroup);
                    pm2.ElementID = "POP5";
                    new PopMenuItem(ixvoNiaMacros.SQLEditorMacro, "_SQLEditor", pm2, -1);
                    new PopMenuItem(pm2);
                    new PopMenuItem(ixvoNiaMacros.SyncDatabaseMacro, "_CMSSyncDB", pm2, -1);
                    new PopMenuItem(ixvoNiaMacros.SetupProjectMacro, "_CMSSetupProject", pm2, -1);
                    new PopMenuItem(pm2);
                    new PopMenuItem(ixvoNiaMacros.ManageMacro, "_CMSManage", pm2, -1);
                    new PopMenuItem(ixvoNiaMacros.ManageProjectsMacro, "_CMSProjMgmt", pm2, -1);
                    new PopMenuItem(pm2);
                    new PopMenuItem(ixvoNiaMacros.CheckForUpdatesMacro, "_CheckUpdates", pm2, -1);
                    new PopMenuItem(ixvoNiaMacros.RegistrationMacro, "_CMSReg", pm2, -1);
                    new PopMenuItem(pm2);
                    new PopMenuItem(ixvoNiaMacros.HelpMacro, "_Help", pm2, -1);
                    new PopMenuItem(ixvoNiaMacros.AboutMacro, "_CMSAbout", pm2, -1);
                    // HasP3dNwPopMenu finds this reference by MenuReference "POP5". If the submenu
                    // alias changes, that check stops finding it and a rebuild adds the submenu
                    // again.
                    // The constructor already appends the reference to pm.
                    pref2 = new PopMenuRef(pm2, pm, -1);
                    pref2.ElementID = "POP5";
                    // This is checked again after the constructor has appended pref2. The Add runs
                    // only if that reference is not found, so the reference is never added twice.
                    if (HasP3dNwPopMenu == false)
                    {
                        pm.PopMenuItems.Add(pref2);
                    }
                }
                // Any exception gives false. Items created before it stay in the group, since
                // nothing here removes them.
                re = true;
            }
            catch
            {
                re = false;
            }
            return re;
        }
        /// <summary>
        /// Calls ixvoNiaMacros.BuildMacros on the partial group without the MenuHasMacros check
        /// that BuildMenu applies, and does not save. Returns true unless that call throws.
        /// </summary>
        internal static bool BuildMacros()
        {
            bool re = default;
            try
            {
                ActiveDocument.Editor.WriteMessage("Rebuild all Macros..." + System.Environment.NewLine);
                ixvoNiaMacros.BuildMacros(cusCMSPlant.MenuGroup);
                re = true;
                return re;
            }
            catch
            {
                re = false;
                return re;
            }
        }
        /// <summary>
        /// Works out the partial file's full path by replacing the main file's name with the
        /// partial's name in the main path. For example, C:\Support\main.cuix with base name "main"
        /// gives C:\Support\ixvoNia_CMSMenu.cuix. Any exception reports false.
        /// </summary>
        internal static bool IsMenuLoaded
        {
            get
            {
                bool re = default;
                try
                {
                    // Loads the sections first when nothing has loaded them yet, so the check also
                    // works in a fresh session.
                    if (cusCMSPlant is null)
                    {
                        LoadMenu();
                    }
                    re = newPCFC.Contains(mainCUI.Replace(mainCS.CUIFileBaseName + ".cuix", "ixvoNia_CMSMenu.cuix"));
                }
                catch
                {
                    re = false;
                }
                return re;
            }
        }
        /// <summary>
        /// Maps an environment name, ignoring case, to a workspace. A saved setting wins, otherwise
        /// a built-in default is used, and any other name keeps Plant 3D Initial Setup. For
        /// example, "Piping" with an empty WorkspacePiping setting selects ixvoNia_PipingWorkspace.
        /// </summary>
        internal static void WorkspaceSelect(string sEnvironment)
        {
            string sSelectedWorkspace = default, sEnv = default;
            sSelectedWorkspace = "Plant 3D Initial Setup";
            sEnv = sEnvironment.ToLower();
            switch (sEnv ?? "")
            {
                case "piping":
                    {
                        if (string.IsNullOrEmpty(Properties.Settings.Default.WorkspacePiping))
                        {
                            sSelectedWorkspace = "ixvoNia_PipingWorkspace";
                        }
                        else
                        {
                            sSelectedWorkspace = Properties.Settings.Default.WorkspacePiping;
                        }
                        break;
                    }

                case "pnid":
                    {
                        if (string.IsNullOrEmpty(Properties.Settings.Default.WorkspacePID))
                        {
                            sSelectedWorkspace = "ixvoNia_PIDWorkspace";
                        }
                        else
                        {
                            sSelectedWorkspace = Properties.Settings.Default.WorkspacePID;
                        }
                        break;
                    }

                case "ortho":
                    {
                        if (string.IsNullOrEmpty(Properties.Settings.Default.WorkspaceOrtho))
                        {
                            sSelectedWorkspace = "Plant 3D Initial Setup";
                        }
                        else
                        {
                            sSelectedWorkspace = Properties.Settings.Default.WorkspaceOrtho;
                        }

                        break;
                    }
            }
            // The workspace is set only when WSCURRENT names a different one.
            if (sSelectedWorkspace != Application.GetSystemVariable("WSCURRENT").ToString())
            {
                Application.SetCurrentWorkspace(sSelectedWorkspace);
            }
        }
        /// <summary>
        /// Edits the named workspace in mainCS in memory and does not save it. Setup workspaces
        /// lose this group's toolbar and pop menu entries; other workspaces get them only when
        /// CMDDIA is 1. Returns true when the lookup and removals do not throw; failures while
        /// adding are ignored and still give true.
        /// </summary>
        internal static bool WorkspaceUpdate(string sWorkspaceName)
        {
            bool re = default;
            Autodesk.AutoCAD.Customization.Workspace ws = default;
            WorkspaceToolbar wsToolbar = default;
            Autodesk.AutoCAD.Customization.WorkspacePopMenu wsPopMenu = default;
            Autodesk.AutoCAD.Customization.WorkspaceToolbar newWsToolbar = default;
            Autodesk.AutoCAD.Customization.WorkspacePopMenu newWsPopMenu = default;
            re = false;
            try
            {
                ws = mainCS.getWorkspace(sWorkspaceName);
                // Any name containing Initial Setup takes the removal path. The workspace entries
                // are matched by element name and by this partial group's name.
                if (sWorkspaceName.Contains("Initial Setup") || sWorkspaceName.Contains("Plant 3D Initial Setup"))
                {
                    wsToolbar = ws.WorkspaceToolbars.FindWorkspaceToolbar("ixvoNia_Toolbar", cusCMSPlant.MenuGroup.Name);
                    if (wsToolbar != null)
                        ws.WorkspaceToolbars.Remove(wsToolbar);
                    wsPopMenu = ws.WorkspacePopMenus.FindWorkspacePopMenu("ixvoNia_cmsPopMenus", cusCMSPlant.MenuGroup.Name);
                    if (wsPopMenu != null)
                        ws.WorkspacePopMenus.Remove(wsPopMenu);
                }
                else
                {
                    // CMDDIA is read as a short and must equal 1 for the add path.
                    if ((short)Application.GetSystemVariable("CMDDIA") == 1)
                    {
                        // ADD TOOLBAR AND MENU IN WORKSPACE
                        try
                        {

                            newWsToolbar = new WorkspaceToolbar(ws, ixvoNiaToolbars.cmsP3DToolbar);
                            ws.WorkspaceToolbars.Add(newWsToolbar);
                            newWsPopMenu = new WorkspacePopMenu(ws, ixvoNiaPopMenus.ixvoNiaPopMenu);
                            ws.WorkspacePopMenus.Add(newWsPopMenu);
                        }
                        catch
                        {
                        }
                    }
                }
                re = true;
            }
            catch
            {
            }
            return re;
        }
        /// <summary>
        /// Removes the macros from the partial group in memory through ixvoNiaMacros. Nothing is
        /// saved here, and the result is false only when an exception occurs.
        /// </summary>
        internal static bool UninstallMacros()
        {
            bool re = default;
            try
            {
                ActiveDocument.Editor.WriteMessage("Unistall Macros..." + System.Environment.NewLine);
                ixvoNiaMacros.RemoveMacros(cusCMSPlant.MenuGroup);
                re = true;
                return re;
            }
            catch
            {
                re = false;
                return re;
            }
        }
        /// <summary>
        /// True only when the group has no toolbars left, so a remaining toolbar such as
        /// ixvoNia_AddinToolbars makes it false. Removal from all workspaces is tried first, and
        /// its errors are ignored.
        /// </summary>
        internal static bool UninstallToolbar()
        {
            bool re = default;
            try
            {
                ActiveDocument.Editor.WriteMessage("Uninstall Toolbar..." + System.Environment.NewLine);
                // BuildMenu creates the toolbar under this name.
                tbP3dNw = cusCMSPlant.MenuGroup.Toolbars.FindToolbarWithName("ixvoNia_Toolbar");
                try
                {
                    WSRibbonRoot ribbonRoot = new WSRibbonRoot();
                    // No member sets _wsCurrent, so its ribbon root may be absent.
                    WSRibbonRoot rootOrig = _wsCurrent?.WorkspaceRibbonRoot;
                    cusCMSPlant.RemoveWSToolbarFromAllWorkspaces(tbP3dNw, cusCMSPlant);
                }
                catch
                {
                }
                // The group removal is skipped when no toolbar of that name exists.
                if (tbP3dNw != null)
                {
                    cusCMSPlant.MenuGroup.Toolbars.Remove(tbP3dNw);
                }
                re = cusCMSPlant.MenuGroup.Toolbars.Count == 0;
            }
            catch
            {
                re = false;
            }
            return re;
        }
        /// <summary>
        /// Removes the POP5 reference from the top menu, then the submenu, then the top menu itself
        /// once it has no items. Returns true only when the top menu was emptied and removed. It
        /// returns false when the top menu is missing, still has other items, or an exception
        /// occurs.
        /// </summary>
        internal static bool UninstallPopMenu()
        {
            bool re = default;
            PopMenu cusWSPMref = default;
            PopMenuItemBase pmib = default;
            int i = default;
            bool total = default;
            try
            {
                re = false;
                ActiveDocument.Editor.WriteMessage("Uninstall pop menu..." + System.Environment.NewLine);
                // The top menu (alias ixvoNia_PopMenus) holds the reference "POP5" to the submenu.
                cmsMenuPlant = cusCMSPlant.MenuGroup.PopMenus.FindPopWithAlias("ixvoNia_PopMenus");
                cusWSPMref = cusCMSPlant.MenuGroup.PopMenus.FindPopWithName("ixvoNia_CMSMenu");
                if (cmsMenuPlant != null)
                {
                    pmib = null;
                    // Stops at the first item whose ElementID is POP5, the id BuildPopMenu gives
                    // the reference.
                    for (i = 0; i <= cmsMenuPlant.PopMenuItems.Count - 1; i++)
                    {
                        pmib = cmsMenuPlant.PopMenuItems[i];
                        if (pmib.ElementID == "POP5")
                            break;
                    }
                    if (!(pmib is null))
                        cmsMenuPlant.PopMenuItems.Remove(pmib);
                    cusCMSPlant.MenuGroup.PopMenus.Remove(cusWSPMref);
                    // The assignment stores, as the result, whether the top menu is now empty,
                    // before the top menu is removed.
                    if (re = cmsMenuPlant.PopMenuItems.Count == 0)
                    {
                        cusCMSPlant.MenuGroup.PopMenus.Remove(cmsMenuPlant);
                    }
                }
                total = re;
            }
            catch
            {
                total = false;
            }
            return total;
        }
        /// <summary>
        /// Looks up the toolbar by name rather than alias and has no try block, so it throws when
        /// no partial section has been loaded.
        /// </summary>
        internal static bool IsToolbarLoaded
        {
            get
            {
                return cusCMSPlant.MenuGroup.Toolbars.FindToolbarWithName("ixvoNia_Toolbar") != null;
            }
        }
        /// <summary>
        /// Checks for the top menu by its name, ixvoNia_LogoMenu. Like IsToolbarLoaded, it needs a
        /// loaded partial section.
        /// </summary>
        internal static bool IsPopMenuLoaded
        {
            get
            {
                return cusCMSPlant.MenuGroup.PopMenus.FindPopWithName("ixvoNia_LogoMenu") != null;
            }
        }
        internal static void SetManageLabel()
        {
        }
        /// <summary>
        /// Flips MyPlugin.AddinEnabled, calls SetManageLabel, and returns the new state, so true
        /// means the add-in is now enabled.
        /// </summary>
        internal static bool ManageAddin()
        {
            MyPlugin.AddinEnabled = !MyPlugin.AddinEnabled;
            SetManageLabel();
            return MyPlugin.AddinEnabled;
        }
        /// <summary>
        /// Subscribed in BuildMenu. Saves the partial file each time ixvoNiaMacros reports changed
        /// macro bitmaps.
        /// </summary>
        private static void Plant3DMacros_OnMacroBitmapsChanged(object sender, UIEventArgs e)
        {
            cusCMSPlant.Save();
        }
    }
}
