/*
 * Keeps, as process-wide static state, the macro group, the nine menu macros this add-in registers
 * in an AutoCAD customization MenuGroup, the icon folder and a list of icon file paths.
 * BuildMacros looks for the group named gartaLiaSW.PlantSwitchNames.MacroRootName under the given
 * MenuGroup. Only when that group is absent does it create the group, write the icons to
 * MenuIconFolder through SaveBitmaps, and create each macro with icon paths built from that
 * folder. MenuHasMacros reports whether the group already holds a macro with any of the nine known
 * element IDs. RemoveMacros takes seven of the stored MenuMacro objects back out of the group and
 * sets ContentsChanged, so it acts only on macros this class created or was handed through its
 * setters. MenuIconFolder has to be set before BuildMacros, because every icon path starts with
 * it.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI
{
    #region Using Directives
        using System;
        using System.Collections.Specialized;
        using Autodesk.AutoCAD.Customization;
        using Autodesk.AutoCAD.DatabaseServices;
        using Autodesk.AutoCAD.EditorInput;
        using Autodesk.AutoCAD.Runtime;
        using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events;
        using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties;
    #endregion

    /// <summary>
    /// All members are static, so every caller in the process shares one macro group, one set of
    /// macro references and one bitmap list.
    /// </summary>
    internal static class ixvoNiaMacros
    {
        /// <summary>
        /// Backing delegate for OnMacroBitmapsChanged; the event's add and remove accessors forward
        /// to this field.
        /// </summary>
        private static event UIEventHandler onMacroBitmapsChanged;
        /// <summary>
        /// Starts null and is created by the first SaveBitmaps call; each later call appends
        /// another 18 paths, and StringCollection keeps duplicates, so entries can repeat.
        /// </summary>
        private static StringCollection mdlBitmapFiles = null;
        /// <summary>
        /// Written by both BuildMacros and RemoveMacros from FindMacroGroup, so it holds the result
        /// of the most recent lookup or creation, which may be null.
        /// </summary>
        private static MacroGroup mdlMacroList = null;
        private static MenuGroup mdlPlantMenuGroup = null;
        /// <summary>
        /// Each MenuMacro field holds what CreateMenuMacro returned in BuildMacros, or keeps its
        /// earlier value (null at start) if that call threw a DuplicateContainerException or was
        /// never reached.
        /// </summary>
        private static MenuMacro mdlSetupMacro = null;
        private static MenuMacro mdlSyncDbMacro = null;
        private static MenuMacro mdlSQLEditorMacro = null;
        private static MenuMacro mdlHelpMacro = null;
        private static MenuMacro mdlAboutMacro = null;
        private static MenuMacro mdlManageMacro = null;
        private static MenuMacro mdlManageProjectsMacro = null;
        private static MenuMacro mdlRegistrationMacro = null;
        private static MenuMacro mdlCheckForUpdatesMacro = null;
        /// <summary>
        /// Set to true by RemoveMacros only after all seven removals return; nothing in this class
        /// sets it back to false, so that is left to callers through the setter.
        /// </summary>
        private static bool mdlContentsChanged = false;
        /// <summary>
        /// Prefix for every icon path; it is joined by plain string concatenation with no separator
        /// added, so it must already end with whatever separator the MacroStrings icon names need,
        /// and a null value concatenates as an empty string.
        /// </summary>
        private static string mdlMenuIconFolder;

        /// <summary>
        /// The same list SaveBitmaps fills; assigning null here makes the next SaveBitmaps call
        /// start a new collection.
        /// </summary>
        internal static StringCollection BitmapFiles
        {
            get { return mdlBitmapFiles; }
            set { mdlBitmapFiles = value; }
        }
        internal static MacroGroup MacroList
        {
            get { return mdlMacroList; }
            set { mdlMacroList = value; }
        }
        internal static MenuGroup PlantMenuGroup
        {
            get { return mdlPlantMenuGroup; }
            set { mdlPlantMenuGroup = value; }
        }
        internal static MenuMacro SetupProjectMacro
        {
            get { return mdlSetupMacro; }
            set { mdlSetupMacro = value; }
        }
        internal static MenuMacro SyncDatabaseMacro
        {
            get { return mdlSyncDbMacro; }
            set { mdlSyncDbMacro = value; }
        }
        internal static MenuMacro SQLEditorMacro
        {
            get { return mdlSQLEditorMacro; }
            set { mdlSQLEditorMacro = value; }
        }
        internal static MenuMacro HelpMacro
        {
            get { return mdlHelpMacro; }
            set { mdlHelpMacro = value; }
        }
        internal static MenuMacro AboutMacro
        {
            get { return mdlAboutMacro; }
            set { mdlAboutMacro = value; }
        }
        internal static MenuMacro ManageMacro
        {
            get { return mdlManageMacro; }
            set { mdlManageMacro = value; }
        }
        internal static MenuMacro ManageProjectsMacro
        {
            get { return mdlManageProjectsMacro; }
            set { mdlManageProjectsMacro = value; }
        }
        internal static MenuMacro RegistrationMacro
        {
            get { return mdlRegistrationMacro; }
            set { mdlRegistrationMacro = value; }
        }
        internal static MenuMacro CheckForUpdatesMacro
        {
            get { return mdlCheckForUpdatesMacro; }
            set { mdlCheckForUpdatesMacro = value; }
        }
        internal static bool ContentsChanged
        {
            get { return mdlContentsChanged; }
            set { mdlContentsChanged = value; }
        }
        internal static string MenuIconFolder
        {
            get { return mdlMenuIconFolder; }
            set { mdlMenuIconFolder = value; }
        }
        /// <summary>
        /// Handlers are combined into onMacroBitmapsChanged with += and -=, so removing a handler
        /// that was never added leaves the delegate unchanged.
        /// </summary>
        internal static event UIEventHandler OnMacroBitmapsChanged
        {
            add { onMacroBitmapsChanged += value; }
            remove { onMacroBitmapsChanged -= value; }
        }

        /// <summary>
        /// Returns true when the group named MacroRootName under mgParent contains at least one
        /// macro whose ElementID equals any of the nine switch names. For example, a group holding
        /// only a Help macro gives true, while a missing group or one holding only other macros
        /// gives false. A null mgParent throws on the FindMacroGroup call, and the outer catch
        /// passes that exception to the caller unchanged.
        /// </summary>
        internal static bool MenuHasMacros(MenuGroup mgParent)
        {
            bool blnHasMacros=false;
            MacroGroup oTestMacros = null;
            
            try
            {
                blnHasMacros = false;

                // The lookup is by name only, and the group found here is not stored, unlike in
                // BuildMacros and RemoveMacros.
                oTestMacros = mgParent.FindMacroGroup(gartaLiaSW.PlantSwitchNames.MacroRootName);

                // A missing group is answered before the loop, so the loop never reads MenuMacros
                // from a null group.
                if (oTestMacros == null) { return false; }

                // The loop does not stop at the first match; every macro is compared, and one
                // match is enough to make the result true.
                foreach (MenuMacro mmTest in oTestMacros.MenuMacros)
                {
                    // ElementID is compared with string equality, which is ordinal and
                    // case-sensitive, so an ID that differs only in letter case does not count.
                    if (mmTest.ElementID == gartaLiaSW.PlantSwitchNames.SetupProject
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.SyncDatabase
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.SQLEditor
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.Help
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.About
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.Manage
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.ManageProjects
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.Registration
                        || mmTest.ElementID == gartaLiaSW.PlantSwitchNames.CheckForUpdates)
                    {
                        blnHasMacros = true;
                    }
                }

                return blnHasMacros;
                
            }
            catch (System.Exception) { throw; }
        }

        internal static void BuildMacroEvents()
        {
        }

        /// <summary>
        /// Looks up the macro group again, stores it in MacroList, and removes the objects held in
        /// SetupProjectMacro, SyncDatabaseMacro, SQLEditorMacro, AboutMacro, HelpMacro, ManageMacro
        /// and ManageProjectsMacro.
        /// </summary>
        internal static void RemoveMacros(MenuGroup mgParent)
        {
            
            try
            {
                // Unlike BuildMacros, this creates no group when none is found and simply stores
                // the null result.
                MacroList = mgParent.FindMacroGroup(gartaLiaSW.PlantSwitchNames.MacroRootName);
                // Any exception in this block is dropped. If the group is missing, MacroList is
                // null and the first Remove call throws a NullReferenceException, which is caught
                // here, so nothing is removed and ContentsChanged keeps its old value.
                try
                {
                    MacroList.MenuMacros.Remove(SetupProjectMacro);
                    MacroList.MenuMacros.Remove(SyncDatabaseMacro);
                    MacroList.MenuMacros.Remove(SQLEditorMacro);
                    MacroList.MenuMacros.Remove(AboutMacro);
                    MacroList.MenuMacros.Remove(HelpMacro);
                    MacroList.MenuMacros.Remove(ManageMacro);
                    MacroList.MenuMacros.Remove(ManageProjectsMacro);

                    // Reached only when all seven Remove calls return without throwing; a throw
                    // partway leaves the earlier macros removed, the later ones still in the
                    // group, and the flag unchanged.
                    ContentsChanged = true;
                }
                catch { }

            }
            catch (System.Exception) { throw; }
        }

        /// <summary>
        /// Creates the macro group and its macros only when FindMacroGroup finds no group under
        /// mgParent. If the group already exists, the method stores it in MacroList and returns
        /// without writing bitmaps or creating macros, so the macros already in it are never
        /// updated and the MenuMacro fields keep whatever they held before.
        /// </summary>
        internal static void BuildMacros(MenuGroup mgParent)
        {
            try
            {
                    // The result overwrites MacroList even when it is null, replacing any group an
                    // earlier call had stored.
                    MacroList = mgParent.FindMacroGroup(gartaLiaSW.PlantSwitchNames.MacroRootName);

                    if (MacroList == null)
                    {
                        // A failure while constructing the group is dropped and leaves MacroList
                        // null. If MenuHasMacros then reports false, the first CreateMenuMacro
                        // call throws a NullReferenceException. That is not a
                        // DuplicateContainerException, so it escapes through the outer rethrow
                        // after the bitmaps have already been written.
                        try
                        {
                            MacroList =
                            new MacroGroup(gartaLiaSW.PlantSwitchNames.MacroRootName, mgParent);
                        }
                        catch { }

                        // This check runs after the new group is constructed and looks the group
                        // up by name again under mgParent; bitmaps and macros are produced only
                        // when none of the nine known IDs is found there.
                        if (!MenuHasMacros(mgParent))
                        {
                            // Icons are written before any macro is created, so every macro's icon
                            // paths name files that SaveBitmaps has tried to write. A failed write
                            // is silent, so a file can still be absent when the macro refers to
                            // it.
                            SaveBitmaps(MenuIconFolder);

                            // Each macro has its own try block, so a DuplicateContainerException
                            // for one ID skips only that macro, leaves its field unchanged and
                            // lets the rest be created. Any other exception ends the method at
                            // that macro, and the later macros are not created.
                            try
                            {
                                // The argument order is the same for every macro: ID, ID plus
                                // CommandEnd, ID again, ID plus HelpSuffix, prompt type, the 16
                                // icon path, the 32 icon path, then a label id. ManageProjects and
                                // Registration pass the bare ID in the fourth position.
                                SetupProjectMacro =
                                MacroList.CreateMenuMacro(
                                gartaLiaSW.PlantSwitchNames.SetupProject,
                                gartaLiaSW.PlantSwitchNames.SetupProject + MacroStrings.CommandEnd,
                                gartaLiaSW.PlantSwitchNames.SetupProject,
                                gartaLiaSW.PlantSwitchNames.SetupProject + MacroStrings.HelpSuffix,
                                MacroType.CommandPrompt,
                                MenuIconFolder + MacroStrings.SetupIcon16,
                                MenuIconFolder + MacroStrings.SetupIcon32,
                                MacroStrings.SetupLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            try
                            {
                                SyncDatabaseMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.SyncDatabase,
                                        gartaLiaSW.PlantSwitchNames.SyncDatabase + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.SyncDatabase,
                                        gartaLiaSW.PlantSwitchNames.SyncDatabase + MacroStrings.HelpSuffix,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.SyncDatabaseIcon16,
                                        MenuIconFolder + MacroStrings.SyncDatabaseIcon32,
                                        MacroStrings.SyncDatabaseLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            try
                            {
                                // Both the 16 and the 32 path used here are written from the
                                // single SQLEditor resource in SaveBitmaps.
                                SQLEditorMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.SQLEditor,
                                        gartaLiaSW.PlantSwitchNames.SQLEditor + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.SQLEditor,
                                        gartaLiaSW.PlantSwitchNames.SQLEditor + MacroStrings.HelpSuffix,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.SQLEditorIcon16,
                                        MenuIconFolder + MacroStrings.SQLEditorIcon32,
                                        MacroStrings.SQLEditorLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            // Manage has no icons of its own and uses ApplicationIcon16 and
                            // ApplicationIcon32, the files SaveBitmaps writes from Application16
                            // and Application32.
                            try
                            {
                                ManageMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.Manage,
                                        gartaLiaSW.PlantSwitchNames.Manage + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.Manage,
                                        gartaLiaSW.PlantSwitchNames.Manage + MacroStrings.HelpSuffix,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.ApplicationIcon16,
                                        MenuIconFolder + MacroStrings.ApplicationIcon32,
                                        MacroStrings.ManageLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            try
                            {
                                // The fourth argument here is the ID without the HelpSuffix.
                                ManageProjectsMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.ManageProjects,
                                        gartaLiaSW.PlantSwitchNames.ManageProjects + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.ManageProjects,
                                        gartaLiaSW.PlantSwitchNames.ManageProjects,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.ManageProjectsIcon16,
                                        MenuIconFolder + MacroStrings.ManageProjectsIcon32,
                                        MacroStrings.ManageProjectsLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            try
                            {
                                HelpMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.Help,
                                        gartaLiaSW.PlantSwitchNames.Help + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.Help,
                                        gartaLiaSW.PlantSwitchNames.Help + MacroStrings.HelpSuffix,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.HelpIcon16,
                                        MenuIconFolder + MacroStrings.HelpIcon32,
                                        MacroStrings.HelpLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            try
                            {
                                AboutMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.About,
                                        gartaLiaSW.PlantSwitchNames.About + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.About,
                                        gartaLiaSW.PlantSwitchNames.About + MacroStrings.HelpSuffix,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.AboutIcon16,
                                        MenuIconFolder + MacroStrings.AboutIcon32,
                                        MacroStrings.AboutLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            try
                            {
                                // Registration passes ManageProjectsLabelId as its last argument,
                                // as do ManageProjects and CheckForUpdates.
                                RegistrationMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.Registration,
                                        gartaLiaSW.PlantSwitchNames.Registration + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.Registration,
                                        gartaLiaSW.PlantSwitchNames.Registration,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.RegisterIcon16,
                                        MenuIconFolder + MacroStrings.RegisterIcon32,
                                        MacroStrings.ManageProjectsLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }

                            // CheckForUpdates keeps HelpSuffix on its fourth argument, unlike
                            // ManageProjects and Registration.
                            try
                            {
                                CheckForUpdatesMacro =
                                    MacroList.CreateMenuMacro(
                                        gartaLiaSW.PlantSwitchNames.CheckForUpdates,
                                        gartaLiaSW.PlantSwitchNames.CheckForUpdates + MacroStrings.CommandEnd,
                                        gartaLiaSW.PlantSwitchNames.CheckForUpdates,
                                        gartaLiaSW.PlantSwitchNames.CheckForUpdates + MacroStrings.HelpSuffix,
                                        MacroType.CommandPrompt,
                                        MenuIconFolder + MacroStrings.CheckUpdatesIcon16,
                                        MenuIconFolder + MacroStrings.CheckUpdatesIcon32,
                                        MacroStrings.ManageProjectsLabelId);
                            }
                            catch (Autodesk.AutoCAD.Customization.DuplicateContainerException) { }
                         }
                    }                   
            }
            catch (System.Exception) { throw; }
        }
       
        /// <summary>
        /// Fills BitmapFiles with 18 icon paths under sFolder and then writes the matching embedded
        /// resources to those paths through ImageHandler.SaveImage. The two steps sit in separate
        /// catch-all blocks, so a failure while listing does not stop the writing. A failure in
        /// either step silently skips the rest of that step: if the fifth SaveImage call throws,
        /// the last thirteen files are not written and no error is reported.
        /// </summary>
        private static void SaveBitmaps(string sFolder)
        {

            try
            {
                try
                {
                    // Created only if missing; after that the collection is only appended to, so
                    // paths from earlier calls stay in it.
                    if (BitmapFiles == null) { BitmapFiles = new StringCollection(); }

                    // Paths are added whether or not the later writes succeed, so BitmapFiles can
                    // name files that were never written.
                    BitmapFiles.Add(sFolder + MacroStrings.SetupIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.SetupIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.SyncDatabaseIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.SyncDatabaseIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.SQLEditorIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.SQLEditorIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.HelpIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.HelpIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.ManageProjectsIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.ManageProjectsIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.CheckUpdatesIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.CheckUpdatesIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.RegisterIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.RegisterIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.AboutIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.AboutIcon32);
                    BitmapFiles.Add(sFolder + MacroStrings.ApplicationIcon16);
                    BitmapFiles.Add(sFolder + MacroStrings.ApplicationIcon32);

                }
                catch { }

                // Each resource is written to exactly the string that was added to BitmapFiles
                // above, built from the same sFolder and MacroStrings name.
                try
                {
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_32_SETUP, sFolder + MacroStrings.SetupIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_16_SETUP, sFolder + MacroStrings.SetupIcon16);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_32_SYNCDB, sFolder + MacroStrings.SyncDatabaseIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_16_SYNCDB, sFolder + MacroStrings.SyncDatabaseIcon16);
                    // The one SQLEditor resource is saved under both the 16 and the 32 name, while
                    // every other icon has a separate resource for each size.
                    ImageHandler.SaveImage(Properties.Resources.SQLEditor, sFolder + MacroStrings.SQLEditorIcon16);
                    ImageHandler.SaveImage(Properties.Resources.SQLEditor, sFolder + MacroStrings.SQLEditorIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_16_HELP, sFolder + MacroStrings.HelpIcon16);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_32_HELP, sFolder + MacroStrings.HelpIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_16_MANAGEPROJECTS, sFolder + MacroStrings.ManageProjectsIcon16);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_32_MANAGEPROJECTS, sFolder + MacroStrings.ManageProjectsIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_16_ABOUT, sFolder + MacroStrings.AboutIcon16);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_32_ABOUT, sFolder + MacroStrings.AboutIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_16_CKUPD, sFolder + MacroStrings.CheckUpdatesIcon16);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3DNW_32_CKUPD, sFolder + MacroStrings.CheckUpdatesIcon32);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3D_16_REG, sFolder + MacroStrings.RegisterIcon16);
                    ImageHandler.SaveImage(Properties.Resources.CMSA_P3D_32_REG, sFolder + MacroStrings.RegisterIcon32);
                    // The Application images are the files the Manage macro points to, since it
                    // has no dedicated icon resource.
                    ImageHandler.SaveImage(Properties.Resources.Application16, sFolder + MacroStrings.ApplicationIcon16);
                    ImageHandler.SaveImage(Properties.Resources.Application32, sFolder + MacroStrings.ApplicationIcon32);
                }
                catch { }

            }
            catch (System.Exception) { throw; }
        }
    }
}
