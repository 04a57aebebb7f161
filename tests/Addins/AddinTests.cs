/*
 * Runs the add-in in the host test environment. A lazily run setup opens a first drawing and
 * initializes one MyPlugin for the whole process. Each test's constructor then gives that test its
 * own folder, Plant project file, SQLite database and enabled entry in Projects.config, and routes
 * the editor's command line into a StringWriter. Tests mostly open the model drawing to set off
 * the add-in's activation, then check the captured text, rows read through Sql and Rows, the
 * loaded partial menu or registry keys. Static state such as MyPlugin.Projects, loaded menus and
 * host events carries between tests, so the constructor resets the parts it relies on.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Win32;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Customization;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.ProcessPower.PlantInstance;
using Autodesk.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Components;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Commands;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration;
using Xunit;

namespace BrasaTro.Tests.Addins
{
    /// <summary>
    /// The add-in in the host stand-in: each test opens a Plant project with one piping drawing
    /// (objects 1A3 and 1A4 carry data rows, 1A5 none) whose database is a fresh SQLite file.
    /// </summary>
    [Collection("Plant3D.Database.Connection")]
    public class AddinTests : IDisposable
    {
        /// <summary>
        /// Every test in the run shares this folder. The GUID keeps runs apart, and each test adds
        /// its own subfolder below it.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "addin001-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Lazy runs the one-time setup on the first constructor call and hands later tests the
        /// cached result. If the factory throws, Lazy keeps that exception and every later test
        /// fails with it.
        /// </summary>
        static readonly Lazy<bool> Loaded = new Lazy<bool>(() =>
        {
            // This runs only when TEMP is unset: TEMP is filled from the temp path with a trailing
            // '/' removed, so /tmp/ becomes /tmp.
            if (Environment.GetEnvironmentVariable("TEMP") == null) Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath().TrimEnd('/'));
            Directory.CreateDirectory(Root);
            // MENUNAME is set before Initialize, so the add-in sees a menu name under Root while
            // it loads.
            Application.SetSystemVariable("MENUNAME", Path.Combine(Root, "Support", "acad"));
            // The setup never creates a file at this path.
            BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Global.Default.ProjectConfigFile = Path.Combine(Root, "none.config");
            // A document is active when Initialize runs. LoadWithoutDrawingAttachesIdleHandler
            // covers the case with none.
            Application.DocumentManager.Open("Drawing1.dwg");
            ((IExtensionApplication)new MyPlugin()).Initialize();
            return true;
        });

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder, project
        /// and database.
        /// </summary>
        readonly string dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        readonly StringWriter commandLine = new StringWriter();
        /// <summary>
        /// The name matches the 'Part Piping Piping.dcf' line of Project.txt. SQLite creates the
        /// file on the first Sql call.
        /// </summary>
        string Database { get { return Path.Combine(dir, "Piping.dcf"); } }

        public AddinTests()
        {
            Assert.True(Loaded.Value);
            Directory.CreateDirectory(dir);
            // Project.txt names the part database and ties Model01.dwg to the Piping part;
            // OpenModel opens that drawing from the same folder.
            File.WriteAllLines(Path.Combine(dir, "Project.txt"), new[] { "Project Demo", "Part Piping Piping.dcf", "Drawing Piping Model01.dwg",
                "Object 1A3 PnPClassName=Pipe;PnPGuid=G-1;PnPID=101", "Object 1A4 PnPClassName=Elbow;PnPGuid=G-2;PnPID=102", "Object 1A5" });
            PlantApplication.OpenProject(Path.Combine(dir, "Project.txt"));
            // ManageEndsAtSetupNoticeForUnlistedProject drops this table to get the 'has not been
            // setup' notice.
            Sql("CREATE TABLE AddinConfiguration (Name TEXT)");
            // This replaces the static project list left by an earlier test. Its connection string
            // is what activation is expected to put in Connection.ConnectionString.
            MyPlugin.Projects = new Projects { WriteableFileName = Path.Combine(dir, "Projects.config") };
            MyPlugin.Projects.ProjectList.Add(new ProjectListObject("Demo", "Model01.dwg", "Data Source=" + Database, true));
            // The list is saved to Projects.config, so tests can reload it with a new Projects and
            // see what the add-in persisted rather than the in-memory list.
            MyPlugin.Projects.Save();
            // Captured output starts empty for each test, and Dispose points the command line back
            // at the console.
            Editor.CommandLine = commandLine;
            // The menu is unloaded so the menu assertions only pass if this test's activation
            // loads it again.
            Application.UnloadPartialMenu("ixvoNia_CMSMenu.cuix");
            // A drawing outside the project first, so the piping drawing is activated afresh.
            Application.DocumentManager.Open("Drawing1.dwg");
        }

        public void Dispose()
        {
            Editor.CommandLine = Console.Out;
            // Pooled SQLite connections are dropped, so none to this test's database stays open
            // into the next test.
            SQLiteConnection.ClearAllPools();
        }

        /// <summary>
        /// Each statement gets its own connection, opened and closed here, with no transaction
        /// around it.
        /// </summary>
        void Sql(string statement)
        {
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + Database))
            {
                c.Open();
                using (SQLiteCommand command = new SQLiteCommand(statement, c)) command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each row becomes its fields joined by '|', with NULL turning into an empty string. For
        /// example, Elbow, G-2, 1A4, 102, 1 gives 'Elbow|G-2|1A4|102|1'.
        /// </summary>
        List<string> Rows(string query)
        {
            List<string> rows = new List<string>();
            using (SQLiteConnection c = new SQLiteConnection("Data Source=" + Database))
            {
                c.Open();
                using (SQLiteDataReader r = new SQLiteCommand(query, c).ExecuteReader())
                    while (r.Read()) rows.Add(string.Join("|", Enumerable.Range(0, r.FieldCount).Select(i => r[i].ToString())));
            }
            return rows;
        }

        Document OpenModel() { return Application.DocumentManager.Open(Path.Combine(dir, "Model01.dwg")); }

        [Fact]
        public void ActivatingPipingDrawingConnectsProjectAndLoadsMenu()
        {
            OpenModel();

            Assert.Equal("Data Source=" + Database, Connection.ConnectionString);
            string text = commandLine.ToString();
            // With no licence, activation reports that it is unlicensed. Since Demo is enabled, it
            // does not go read-only.
            Assert.Contains("running without a valid license", text);
            Assert.DoesNotContain("ReadOnly mode", text);
            Assert.Contains(Application.LoadedPartialMenus, f => f.EndsWith("ixvoNia_CMSMenu.cuix"));
        }

        [Fact]
        public void SavingDrawingRunsComponentSaveUpToLicence()
        {
            Document model = OpenModel();

            // The save runs inside a QSAVE command so the add-in's save handler fires. The licence
            // check stops it, and that message is what the test expects.
            model.RunCommand("QSAVE", () => model.Database.SaveAs(model.Name));

            Assert.Contains("License information is not valid for this system.", commandLine.ToString());
        }

        [Fact]
        public void DisabledProjectActivatesReadOnly()
        {
            // Demo is disabled and saved before activation, so the add-in reads the disabled state
            // from Projects.config.
            MyPlugin.Projects.ProjectList["Demo"].IsEnabled = false;
            MyPlugin.Projects.Save();

            OpenModel();

            Assert.Contains("Demo is currently in ReadOnly mode", commandLine.ToString());
        }

        [Fact]
        public void PartialMenuHoldsMacroButtonAndItemForEachCommand()
        {
            OpenModel();

            // These are the GlobalNames of every MyCommands method marked with CommandMethod.
            string[] commands = typeof(MyCommands).GetMethods().Select(m => m.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                .Where(a => a.Length > 0).Select(a => ((CommandMethodAttribute)a[0]).GlobalName).ToArray();
            CustomizationSection menu = new CustomizationSection(Application.LoadedPartialMenus.Single(f => f.EndsWith("ixvoNia_CMSMenu.cuix")));
            MenuMacro[] macros = menu.MenuGroup.FindMacroGroup("ixvoNia_mm_AddinMacros").MenuMacros.ToArray();
            // There are nine macros. Each macro's command, with trailing ';' removed, must be both
            // a registered command and the macro's name.
            Assert.Equal(9, macros.Length);
            foreach (MenuMacro macro in macros)
            {
                Assert.Contains(macro.Command.TrimEnd(';'), commands);
                Assert.Equal(macro.Name, macro.Command.TrimEnd(';'));
            }
            string[] buttons = menu.MenuGroup.Toolbars.SelectMany(t => t.ToolbarItems).Select(b => b.MacroID).ToArray();
            string[] items = menu.MenuGroup.PopMenus.SelectMany(p => p.PopMenuItems).OfType<PopMenuItem>().Where(i => !i.IsSeparator).Select(i => i.MacroID).ToArray();
            // The lists are compared after sorting, so order does not matter, but a missing or
            // doubled button or menu item fails. Separators carry no macro and are skipped.
            Assert.Equal(macros.Select(m => m.ElementID).OrderBy(s => s), buttons.OrderBy(s => s));
            Assert.Equal(macros.Select(m => m.ElementID).OrderBy(s => s), items.OrderBy(s => s));
        }

        [Fact]
        public void RibbonHandlersEnableAndSendTheirCommand()
        {
            Document model = OpenModel();
            Sql("CREATE TABLE PIPINGREQUIREMENTSPECS (Spec TEXT)");
            RibbonToggleButton editor = new RibbonToggleButton { Id = "ixvoNiaSQLEditor" };
            RibbonToggleButton addin = new RibbonToggleButton { Id = "ixvoNia_ADDIN_OPENCLOSE" };

            Assert.True(new ixvoNiaCommandHandler().CanExecute(editor));
            new ixvoNiaCommandHandler().Execute(editor);
            // Execute queues the command text in the document's SentStrings. The trailing space
            // ends it at the command prompt as Enter would.
            Assert.Equal("CMSA_P3DNW_SQLEDIT ", model.SentStrings.Dequeue());
            Assert.True(new ixvoNiaAddinCommandHandler().CanExecute(addin));
            // CanExecute on the add-in toggle also sets its checked state and caption from the
            // enabled Demo project.
            Assert.True(addin.IsChecked);
            Assert.Equal("Add-in: On", addin.Text);
        }

        [Fact]
        public void AddinToggleSavesConfiguration()
        {
            OpenModel();
            Sql("CREATE TABLE PIPINGREQUIREMENTSPECS (Spec TEXT)");
            RibbonToggleButton addin = new RibbonToggleButton { Id = "ixvoNia_ADDIN_OPENCLOSE", IsChecked = true };

            // Starting from checked, Execute turns the add-in off: Demo is saved disabled, the
            // caption flips and the read-only notice is written.
            new ixvoNiaAddinCommandHandler().Execute(addin);

            Assert.False(new Projects { WriteableFileName = Path.Combine(dir, "Projects.config") }.ProjectList["Demo"].IsEnabled);
            Assert.Equal("Add-in: Off", addin.Text);
            Assert.Contains("Demo is currently in ReadOnly mode", commandLine.ToString());
        }

        [Fact]
        public void ManageTogglesListedProjectWithoutSetupNotice()
        {
            OpenModel();

            ((MyCommands)FormatterServices.GetUninitializedObject(typeof(MyCommands))).Manage();

            Assert.DoesNotContain("has not been setup", commandLine.ToString());
            Assert.False(new Projects { WriteableFileName = Path.Combine(dir, "Projects.config") }.ProjectList["Demo"].IsEnabled);
        }

        [Fact]
        public void ManageEndsAtSetupNoticeForUnlistedProject()
        {
            // The table is dropped before activation, so Manage then stops at the setup notice
            // instead of toggling Demo.
            Sql("DROP TABLE AddinConfiguration");
            OpenModel();

            ((MyCommands)FormatterServices.GetUninitializedObject(typeof(MyCommands))).Manage();

            Assert.Contains("Project 'Demo' has not been setup", commandLine.ToString());
        }

        [Fact]
        public void LicensedCommandStopsAtRefusal()
        {
            OpenModel();
            // Model M2 still exists and has a row in SylaRixData, so a sync that ran would have
            // work to do. The refusal must leave that one row in place.
            Sql("CREATE TABLE ofpaModels (PnPGUID TEXT, PnPID TEXT)");
            Sql("INSERT INTO ofpaModels VALUES ('M2', NULL)");
            Sql("CREATE TABLE SylaRixData (Handle TEXT, DrawingID TEXT, ModelID_40D97C3E6675 TEXT)");
            Sql("INSERT INTO SylaRixData VALUES ('1A4', '1', 'M2')");
            // The activation output is cleared, so the assertions see only what SyncDatabase
            // writes.
            commandLine.GetStringBuilder().Clear();
            // The constructor only points the WPF help providers at their files, which cannot load here.
            MyCommands commands = (MyCommands)FormatterServices.GetUninitializedObject(typeof(MyCommands));

            commands.SyncDatabase();

            Assert.Contains("This command needs a valid license", commandLine.ToString());
            Assert.Contains("Exiting Synchronize Database.", commandLine.ToString());
            Assert.Single(Rows("SELECT Handle FROM SylaRixData"));
        }

        [Fact]
        public void RegistryWritesDrawingObjectsOnce()
        {
            OpenModel();
            Sql("CREATE TABLE SylaRixData (RowGUID TEXT, PnPClassName TEXT, PnPGuid TEXT, Handle TEXT, PnPID TEXT, DrawingID TEXT, UserName TEXT)");

            // The registry is saved twice. The second call must add no rows, and 1A5, which has no
            // data, is never written.
            Assert.True(new ComponentRegistry(true).SaveToProject("Saving Model"));
            Assert.True(new ComponentRegistry(true).SaveToProject("Saving Model"));

            // Rows are ordered by class name, so Elbow comes before Pipe. DrawingID comes out as 1
            // for both objects of Model01.dwg.
            Assert.Equal(new[] { "Elbow|G-2|1A4|102|1", "Pipe|G-1|1A3|101|1" },
                Rows("SELECT PnPClassName, PnPGuid, Handle, PnPID, DrawingID FROM SylaRixData ORDER BY PnPClassName"));
            Assert.Contains("2 components registered.", commandLine.ToString());
        }

        [Fact]
        public void SyncModelsDeletesRowsOfModelsThatAreGone()
        {
            OpenModel();
            Sql("CREATE TABLE ofpaModels (PnPGUID TEXT, PnPID TEXT)");
            // M1 has a PnPID and stays. M2 has a NULL PnPID, so its rows 1A4 in drawing 1 and 1B0
            // in drawing 2 are both removed.
            Sql("INSERT INTO ofpaModels VALUES ('M1', '5'), ('M2', NULL)");
            Sql("CREATE TABLE SylaRixData (Handle TEXT, DrawingID TEXT, ModelID_40D97C3E6675 TEXT)");
            Sql("INSERT INTO SylaRixData VALUES ('1A3', '1', 'M1'), ('1A4', '1', 'M2'), ('1B0', '2', 'M2')");

            // The result is 1 here, although two rows are deleted.
            Assert.Equal(1, new ComponentRegistry(true).SyncModels());

            Assert.Equal(new[] { "1A3" }, Rows("SELECT Handle FROM SylaRixData"));
        }

        [Fact]
        public void BuiltMenuHoldsEachPopMenuOnceAndUninstalls()
        {
            OpenModel();

            CustomizationSection saved = new CustomizationSection(Application.LoadedPartialMenus.Single(f => f.EndsWith("ixvoNia_CMSMenu.cuix")));
            // Exactly these two pop menus appear in this order, so each is in the menu once, and
            // the logo menu holds a single item.
            Assert.Equal(new[] { "ixvoNia_LogoMenu", "ixvoNia_CMSMenu" }, saved.MenuGroup.PopMenus.Select(p => p.Name).ToArray());
            Assert.Single(saved.MenuGroup.PopMenus.FindPopWithName("ixvoNia_LogoMenu").PopMenuItems);
            string macroId = saved.MenuGroup.FindMacroGroup("ixvoNia_mm_AddinMacros").MenuMacros.First().ElementID;
            // FindAddinMacro looks a macro up by ElementID and gives null for an unknown id.
            Assert.Equal(macroId, ixvoNiaMenu.FindAddinMacro(macroId).ElementID);
            Assert.Null(ixvoNiaMenu.FindAddinMacro("none"));

            // The private static section is read by reflection. A workspace holding the add-in
            // toolbar is added, so UninstallToolbar must clear the toolbar from the menu group and
            // from that workspace.
            CustomizationSection section = (CustomizationSection)typeof(ixvoNiaMenu).GetField("cusCMSPlant", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Workspace workspace = new Workspace { Name = "Piping" };
            workspace.WorkspaceToolbars.Add(new WorkspaceToolbar(workspace, section.MenuGroup.Toolbars.FindToolbarWithName("ixvoNia_Toolbar")));
            section.Workspaces.Add(workspace);
            ixvoNiaMenu.UninstallToolbar();
            Assert.Null(section.MenuGroup.Toolbars.FindToolbarWithName("ixvoNia_Toolbar"));
            Assert.Empty(workspace.WorkspaceToolbars);
            // UninstallPopMenu reports success and leaves the section with no pop menus, the logo
            // menu included.
            Assert.True(ixvoNiaMenu.UninstallPopMenu());
            Assert.Empty(section.MenuGroup.PopMenus);
        }

        [Fact]
        public void FirstRunReadsTheProductKeyOfTheRunningVersion()
        {
            Version version = Autodesk.AutoCAD.ApplicationServices.Core.Application.Version;
            // The key is built from the running version, so version 24.1 gives
            // SOFTWARE\Autodesk\AutoCAD\R24.1. It is deleted first so FirstRun starts true.
            string key = @"SOFTWARE\Autodesk\AutoCAD\R" + version.Major + "." + version.Minor;
            Registry.CurrentUser.DeleteSubKeyTree(key, false);
            try
            {
                Assert.True(MyPlugin.FirstRun);
                // CurVer names the product subkey. Setting FirstRun false writes a FirstRun value
                // under that subkey, and the finally block removes the whole tree again.
                using (RegistryKey product = Registry.CurrentUser.CreateSubKey(key)) product.SetValue("CurVer", "ACAD-T001");
                MyPlugin.FirstRun = false;

                Assert.False(MyPlugin.FirstRun);
                Assert.NotNull(Registry.CurrentUser.OpenSubKey(key + @"\ACAD-T001").GetValue("FirstRun"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void CopyToTempFolderReplacesAnEarlierCopy()
        {
            string source = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(source, "first");
            // The second copy, of the changed source, must land on the same path and replace the
            // first copy's content.
            string copy = FileFunctions.CopyToTempFolder(source);
            File.WriteAllText(source, "second");
            try
            {
                Assert.Equal(copy, FileFunctions.CopyToTempFolder(source));
                Assert.Equal("second", File.ReadAllText(copy));
            }
            finally
            {
                // The copy is removed even when an assertion fails.
                File.Delete(copy);
            }
        }

        [Fact]
        public void ModelActivatedAgainHasOneSaveHandler()
        {
            Document model = OpenModel();
            // Another drawing is opened and the model is made active again, which repeats the
            // add-in's activation for the model.
            Application.DocumentManager.Open("Drawing2.dwg");

            Application.DocumentManager.MdiActiveDocument = model;

            // The private BeginSave delegate of the model's database is read by reflection. A
            // single entry means reactivation did not add a second save handler.
            Delegate beginSave = (Delegate)typeof(Autodesk.AutoCAD.DatabaseServices.Database).GetField("BeginSave", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(model.Database);
            Assert.Single(beginSave.GetInvocationList());
        }

        [Fact]
        public void LoadWithoutDrawingAttachesIdleHandler()
        {
            // With no active document, Initialize of a second add-in instance attaches an Idle
            // handler. Matching Target to this instance tells its handler apart from the shared
            // plugin's.
            Application.DocumentManager.MdiActiveDocument = null;
            MyPlugin plugin = new MyPlugin();
            try
            {
                ((IExtensionApplication)plugin).Initialize();

                Delegate idle = (Delegate)typeof(Application).GetField("Idle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Contains(idle.GetInvocationList(), h => h.Target == plugin);
            }
            finally
            {
                // The second add-in instance leaves the host's events, so later tests see one.
                foreach (object owner in new object[] { null, Application.DocumentManager })
                    foreach (FieldInfo field in (owner == null ? typeof(Application) : owner.GetType()).GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance))
                    {
                        // Static fields are read with a null owner, and instance fields are read
                        // from the document manager.
                        Delegate handlers = field.GetValue(field.IsStatic ? null : owner) as Delegate;
                        if (handlers == null) continue;
                        // Delegate.Remove gives null once the last handler goes, and the field is
                        // then set to null.
                        foreach (Delegate h in handlers.GetInvocationList().Where(h => h.Target == plugin)) handlers = Delegate.Remove(handlers, h);
                        field.SetValue(field.IsStatic ? null : owner, handlers);
                    }
            }
        }
    }
}
