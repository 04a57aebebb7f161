using System;
using System.IO;
using System.Linq;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration.Serialization;
using Microsoft.Win32;
using Xunit;

namespace BrasaTro.Tests.Windows
{
    /// <summary>
    /// Tests the Projects list: saving and loading by name, merging from another file, read-only
    /// and missing files, and change notification. The tests also cover where the configuration
    /// file path is stored and how XMLSerializer reports failures. Each test works in its own
    /// temporary folder. The registry value and the ProjectConfigFile setting saved at construction
    /// are put back in Dispose.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        const string Key = @"Software\BrasaTro\TalsaVio\";
        readonly string dir = Path.Combine(Path.GetTempPath(), "cfg003-" + Guid.NewGuid().ToString("N"));
        // Projects keeps its paths in the registry and the user settings; both are put back after each test.
        readonly object registryValue = Registry.CurrentUser.OpenSubKey(Key)?.GetValue("ConfigurationFile");
        readonly string projectConfigFile = Global.Default.ProjectConfigFile;

        public ConfigurationTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            // The value is restored if one existed and otherwise removed, so the test leaves the
            // registry as it found it.
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Key))
                if (registryValue != null) k.SetValue("ConfigurationFile", registryValue); else k.DeleteValue("ConfigurationFile", false);
            Global.Default.ProjectConfigFile = projectConfigFile;
            Global.Default.Save();
            // The read-only test marks a file read-only, and the attributes are cleared so the
            // folder can be deleted.
            foreach (string f in Directory.GetFiles(dir)) File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Assigning WriteableFileName reads that file into the list, as the reopen checks below
        /// rely on.
        /// </summary>
        Projects Open(string name) { return new Projects { WriteableFileName = Path.Combine(dir, name) }; }

        Projects Saved(string name, params ProjectListObject[] projects)
        {
            Projects p = Open(name);
            foreach (ProjectListObject o in projects) p.ProjectList.Add(o);
            p.Save();
            return p;
        }

        [Fact]
        public void AddEnableSaveAndLoadByName()
        {
            // The false argument creates a disabled entry; the three-argument form gives an
            // enabled one, as the read-only test shows.
            Projects p = Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db", false),
                new ProjectListObject("Beta", "b.xml", "Data Source=b.db", false));
            p.ProjectList["Beta"].IsEnabled = true;
            p.Save();

            Projects q = Open("p.config");
            Assert.Equal(2, q.ProjectList.Count);
            Assert.True(q.ProjectList.ProjectIsEnabled("Beta"));
            Assert.False(q.ProjectList.ProjectIsEnabled("Alpha"));
            Assert.Equal("Data Source=a.db", q.ProjectList["Alpha"].ConnectionString);
            // A writable file gives the user access.
            Assert.True(q.UserHasAccess);
        }

        [Fact]
        public void ImportMergesByNameKeepingExistingEntries()
        {
            Saved("other.config", new ProjectListObject("Alpha", "x.xml", "Data Source=x.db", true),
                new ProjectListObject("Gamma", "g.xml", "Data Source=g.db"));
            Projects p = Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db", false));

            // Passing true merges: Alpha keeps its own connection string and disabled state, and
            // only Gamma is added from the other file.
            p.Load(Path.Combine(dir, "other.config"), true);

            Assert.Equal(new[] { "Alpha", "Gamma" }, System.Linq.Enumerable.Select(p.SortedProjectList, o => o.Name));
            Assert.Equal("Data Source=a.db", p.ProjectList["Alpha"].ConnectionString);
            Assert.False(p.ProjectList["Alpha"].IsEnabled);
        }

        [Fact]
        public void ReadOnlyFileHasNoAccessButStillLoads()
        {
            Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db"));
            // With the file read-only, UserHasAccess turns false while the entries are still read.
            File.SetAttributes(Path.Combine(dir, "p.config"), FileAttributes.ReadOnly);

            Projects q = Open("p.config");

            Assert.False(q.UserHasAccess);
            Assert.True(q.ProjectList.ProjectIsEnabled("Alpha"));
        }

        [Fact]
        public void MissingFileKeepsTheListOnLoadAndAddsNothingOnImport()
        {
            Projects p = Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db"));

            // A missing file adds nothing on import and leaves the list unchanged on a plain load.
            p.Load(Path.Combine(dir, "missing.config"), true);
            p.Load(Path.Combine(dir, "new.config"), false);

            Assert.Equal(new[] { "Alpha" }, p.SortedProjectList.Select(o => o.Name));
        }

        [Fact]
        public void ListsLoadedIntoProjectsWithTheirOwnFileStillSaveAndNotify()
        {
            string file = Path.Combine(dir, "p.config");
            Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db"));
            Projects p = new Projects(file, Path.Combine(dir, "app.config"));
            int changes = 0;
            p.CollectionChanged += (s, e) => changes++;

            // Load with no arguments reads the file given to the constructor.
            p.Load();
            p.ProjectList.Add(new ProjectListObject("Beta", "b.xml", "Data Source=b.db"));

            // One add raises exactly one change and is written to the file, so a fresh Open sees
            // both entries.
            Assert.Equal(1, changes);
            Assert.Equal(2, Open("p.config").ProjectList.Count);
        }

        [Fact]
        public void ConfigurationFileIsStoredWhenNoneWasStoredBefore()
        {
            // With the value removed, the path passed to the constructor becomes the stored
            // configuration file.
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Key, true))
                k?.DeleteValue("ConfigurationFile", false);
            string config = Path.Combine(dir, "app.config");

            Assert.Equal(config, new Projects(config).ConfigurationFile);
        }

        /// <summary>
        /// Its only constructor takes an argument, which gives XMLSerializer.Save an object it
        /// fails on.
        /// </summary>
        class NotSerializable { public NotSerializable(int i) { } }

        [Fact]
        public void FailedSaveIsReported()
        {
            string file = Path.Combine(dir, "s.config");

            Assert.ThrowsAny<Exception>(() => XMLSerializer.Save(new NotSerializable(1), file, false));
            // Save must throw for both values of its last argument.
            Assert.ThrowsAny<Exception>(() => XMLSerializer.Save(new NotSerializable(1), file, true));
        }

        [Fact]
        public void UnreadableFileOpensAsNull()
        {
            string file = Path.Combine(dir, "bad.config");
            File.WriteAllText(file, "not a configuration");

            // Content that is not XML opens as null instead of throwing.
            Assert.Null(XMLSerializer.Open(file, XMLFormat.Document, new DefaultSqlFileObject(), FileAccess.Read));
        }
    }
}
