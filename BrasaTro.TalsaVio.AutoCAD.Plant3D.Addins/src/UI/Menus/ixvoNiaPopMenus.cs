/*
 * Holds the add-in's pop-up menu, its menu group and its menu items in static fields shared across
 * the process, and builds that menu through three BuildPopMenu overloads. One overload creates a
 * top-level menu in the given group with three items. The other two add the full seven-item set
 * with separators, either to a menu the caller supplies or to a new child menu. Each item is
 * created in its own try with an empty catch, so one failure leaves the other items built, and a
 * property whose constructor threw keeps its earlier value. Every overload ends by setting
 * ContentsChanged to true, which nothing here resets.
 */
using System.Collections.Specialized;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.Windows;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus
{
    /// <summary>
    /// Because the state is static, a second build overwrites the item properties. Items from an
    /// earlier build stay in their menus but can no longer be reached through these properties.
    /// </summary>
    internal static class ixvoNiaPopMenus
    {
        #region Properties

        private static PopMenu _popMenu;

        internal static PopMenu ixvoNiaPopMenu
        {
            get
            {
                return _popMenu;
            }
            set
            {
                _popMenu = value;
            }
        }
        private static MenuGroup _menuGroup;

        internal static MenuGroup taldarenMenuGroup
        {
            get
            {
                return _menuGroup;
            }
            set
            {
                _menuGroup = value;
            }
        }
        private static PopMenuItem _setupProjectMenuItem;

        internal static PopMenuItem SetupProjectMenuItem
        {
            get
            {
                return _setupProjectMenuItem;
            }
            set
            {
                _setupProjectMenuItem = value;
            }
        }
        private static PopMenuItem _syncDatabaseMenuItem;

        internal static PopMenuItem SyncDatabaseMenuItem
        {
            get
            {
                return _syncDatabaseMenuItem;
            }
            set
            {
                _syncDatabaseMenuItem = value;
            }
        }
        private static PopMenuItem _sqlEditorMenuItem;

        internal static PopMenuItem SQLEditorMenuItem
        {
            get
            {
                return _sqlEditorMenuItem;
            }
            set
            {
                _sqlEditorMenuItem = value;
            }
        }
        private static PopMenuItem _helpMenuItem;

        internal static PopMenuItem HelpMenuItem
        {
            get
            {
                return _helpMenuItem;
            }
            set
            {
                _helpMenuItem = value;
            }
        }
        private static PopMenuItem _aboutMenuItem;

        internal static PopMenuItem AboutMenuItem
        {
            get
            {
                return _aboutMenuItem;
            }
            set
            {
                _aboutMenuItem = value;
            }
        }
        private static PopMenuItem _manageMenuItem;

        internal static PopMenuItem ManageMenuItem
        {
            get
            {
                return _manageMenuItem;
            }
            set
            {
                _manageMenuItem = value;
            }
        }
        private static PopMenuItem _manageProjectsMenuItem;

        internal static PopMenuItem ManageProjectsMenuItem
        {
            get
            {
                return _manageProjectsMenuItem;
            }
            set
            {
                _manageProjectsMenuItem = value;
            }
        }
        /// <summary>
        /// Set to true at the end of every build, even when every item creation failed, so it only
        /// shows that a build ran.
        /// </summary>
        private static bool _contentsChanged;

        internal static bool ContentsChanged
        {
            get
            {
                return _contentsChanged;
            }
            set
            {
                _contentsChanged = value;
            }
        }
        #endregion

        #region Methods - Internal Static

        /// <summary>
        /// Stores the group first, then creates a top-level menu and adds only Setup Project, Sync
        /// Database and SQL Editor to it, with no separators.
        /// </summary>
        internal static void BuildPopMenu(MenuGroup mgPopMenu)
        {
            StringCollection scAliasList = null;
            taldarenMenuGroup = mgPopMenu;
            scAliasList = new StringCollection();
            scAliasList.Add("^P");
            //Create a new PopMenu and associate it with the menu group.
            try
            {
                // If this constructor throws, ixvoNiaPopMenu keeps its previous value and
                // the items below are built against that menu.
                ixvoNiaPopMenu = new PopMenu("$M=ixvoNia", scAliasList, "ixvoNia", mgPopMenu);
            }
            catch
            {
            }
            //Create Setup Project Menu Item 
            try
            {
                // Index -1 appends the item at the end of the parent, so the order of these blocks
                // is the order on the menu. ElementID is assigned after construction, so if only
                // that assignment throws, the property already holds the new item.
                SetupProjectMenuItem = new PopMenuItem(ixvoNiaMacros.SetupProjectMacro, "Setup Project", ixvoNiaPopMenu, -1);
                SetupProjectMenuItem.ElementID = "ixvoNiaDesignCenter";
            }
            catch
            {
            }
            //Create Sync Database Menu Item 
            try
            {
                // A failure here is swallowed and does not stop the SQL Editor item from being
                // attempted.
                SyncDatabaseMenuItem = new PopMenuItem(ixvoNiaMacros.SyncDatabaseMacro, "Sync Database", ixvoNiaPopMenu, -1);
                SyncDatabaseMenuItem.ElementID = "CATALOGDB_processCatalog";
            }
            catch
            {
            }
            //Create SQL Editor Menu Item 
            try
            {
                SQLEditorMenuItem = new PopMenuItem(ixvoNiaMacros.SQLEditorMacro, "SQL Editor", ixvoNiaPopMenu, -1);
                SQLEditorMenuItem.ElementID = "ixvoNiaSQLQueryEditor";
            }
            catch
            {
            }
            // Reached even if the menu constructor and all three items failed.
            ContentsChanged = true;
        }

        /// <summary>
        /// Adds the full item set to a menu the caller already owns and creates no menu of its own.
        /// The parent is stored as ixvoNiaPopMenu only after every item has been attempted.
        /// </summary>
        internal static void BuildPopMenu(PopMenu pmParent, MenuGroup mgPopMenu, StringCollection scAliasList)
        {
            //Create Setup Project Menu Item 
            try
            {
                // Items go straight onto pmParent after anything the caller already put there. A
                // full run yields: Setup Project, Sync Database, SQL Editor, separator, Manage
                // Projects Palette, Manage Project, separator, Help, About.
                SetupProjectMenuItem = new PopMenuItem(ixvoNiaMacros.SetupProjectMacro, "Setup Project", pmParent, -1);
                SetupProjectMenuItem.ElementID = "ixvoNiaDesignCenter";
            }
            catch
            {
            }
            try
            {
                SyncDatabaseMenuItem = new PopMenuItem(ixvoNiaMacros.SyncDatabaseMacro, "Sync Database", pmParent, -1);
                SyncDatabaseMenuItem.ElementID = "CATALOGDB_processCatalog";
            }
            catch
            {
            }
            try
            {
                SQLEditorMenuItem = new PopMenuItem(ixvoNiaMacros.SQLEditorMacro, "SQL Editor", pmParent, -1);
                SQLEditorMenuItem.ElementID = "ixvoNiaSQLQueryEditor";
                // The one-argument constructor appends a separator. It sits in the same try as SQL
                // Editor, so if that item throws, the separator is skipped as well.
                new PopMenuItem(pmParent);
            }
            catch
            {
            }
            try
            {
                // Starts the second group, which the separator after Manage Project closes.
                ManageMenuItem = new PopMenuItem(ixvoNiaMacros.ManageMacro, "Manage Projects Palette", pmParent, -1);
                ManageMenuItem.ElementID = "ixvoNiaManagePalette";
            }
            catch
            {
            }
            try
            {
                ManageProjectsMenuItem = new PopMenuItem(ixvoNiaMacros.ManageProjectsMacro, "Manage Project", pmParent, -1);
                ManageProjectsMenuItem.ElementID = "ixvoNiaManageProject";
                // Skipped along with the Manage Project item if that item throws. Help and About
                // are still attempted.
                new PopMenuItem(pmParent);
            }
            catch
            {
            }
            try
            {
                // Help and About end the menu with no separator after them.
                HelpMenuItem = new PopMenuItem(ixvoNiaMacros.HelpMacro, "Help", pmParent, -1);
                HelpMenuItem.ElementID = "ixvoNiaHelp";
            }
            catch
            {
            }
            try
            {
                AboutMenuItem = new PopMenuItem(ixvoNiaMacros.AboutMacro, "About SylaRix:Plant 3D .Net", pmParent, -1);
                AboutMenuItem.ElementID = "ixvoNiaAbout";
            }
            catch
            {
            }
            // Assigned last, so while the items above are built, ixvoNiaPopMenu still refers to
            // the previous menu. From here on it refers to the caller's menu, even if every item
            // failed.
            ixvoNiaPopMenu = pmParent;
            // Set regardless of how many items were added.
            ContentsChanged = true;
        }

        /// <summary>
        /// Builds the same item set as the overload above, but on a new child menu. That
        /// constructor is outside any try, so a failure there reaches the caller.
        /// ixvoNiaPopMenu and taldarenMenuGroup are left unchanged.
        /// </summary>
        internal static void BuildPopMenu(MenuGroup mgPopMenu, StringCollection scAliasList)
        {
            //Create a new PopMenu and associate it with the menu group.
            PopMenu pmParent;
            // The first argument is the same "$M=ixvoNia" as the top-level menu, but this
            // menu is named "ixvoNia_Child".
            pmParent = new PopMenu("$M=ixvoNia", scAliasList, "ixvoNia_Child", mgPopMenu);
            // From here the body matches the previous overload item for item. Changes to labels,
            // macros, ElementIDs or separators in one need the same change in the other to keep
            // both menus alike.
            try
            {
              //Create Setup Project Menu Item 
                SetupProjectMenuItem = new PopMenuItem(ixvoNiaMacros.SetupProjectMacro, "Setup Project", pmParent, -1);
                SetupProjectMenuItem.ElementID = "ixvoNiaDesignCenter";
            }
            catch
            {
            }
            try
            {
                SyncDatabaseMenuItem = new PopMenuItem(ixvoNiaMacros.SyncDatabaseMacro, "Sync Database", pmParent, -1);
                SyncDatabaseMenuItem.ElementID = "CATALOGDB_processCatalog";
            }
            catch
            {
            }
            try
            {
                SQLEditorMenuItem = new PopMenuItem(ixvoNiaMacros.SQLEditorMacro, "SQL Editor", pmParent, -1);
                SQLEditorMenuItem.ElementID = "ixvoNiaSQLQueryEditor";
                // Separator after the first group. It is skipped if the SQL Editor item throws.
                new PopMenuItem(pmParent);
            }
            catch
            {
            }
            try
            {
                ManageMenuItem = new PopMenuItem(ixvoNiaMacros.ManageMacro, "Manage Projects Palette", pmParent, -1);
                ManageMenuItem.ElementID = "ixvoNiaManagePalette";
            }
            catch
            {
            }
            try
            {
                ManageProjectsMenuItem = new PopMenuItem(ixvoNiaMacros.ManageProjectsMacro, "Manage Project", pmParent, -1);
                ManageProjectsMenuItem.ElementID = "ixvoNiaManageProject";
                // Separator after the second group. It is skipped if the Manage Project item
                // throws.
                new PopMenuItem(pmParent);
            }
            catch
            {
            }
            try
            {
                HelpMenuItem = new PopMenuItem(ixvoNiaMacros.HelpMacro, "Help", pmParent, -1);
                HelpMenuItem.ElementID = "ixvoNiaHelp";
            }
            catch
            {
            }
            try
            {
                AboutMenuItem = new PopMenuItem(ixvoNiaMacros.AboutMacro, "About SylaRix:Plant 3D .Net", pmParent, -1);
                AboutMenuItem.ElementID = "ixvoNiaAbout";
            }
            catch
            {
            }
            // Unlike the previous overload, pmParent is not stored. After return, no field of this
            // class refers to the child menu itself, only the item properties refer to items
            // inside it.
            ContentsChanged = true;
        }
        #endregion
    }
}
