using System;
using System.IO;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration;
using Xunit;

namespace BrasaTro.Tests.Windows003
{
    public class ConfigurationTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "cfg003-" + Guid.NewGuid().ToString("N"));

        public ConfigurationTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            foreach (string f in Directory.GetFiles(dir)) File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(dir, true);
        }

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
            Projects p = Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db", false),
                new ProjectListObject("Beta", "b.xml", "Data Source=b.db", false));
            p.ProjectList["Beta"].IsEnabled = true;
            p.Save();

            Projects q = Open("p.config");
            Assert.Equal(2, q.ProjectList.Count);
            Assert.True(q.ProjectList.ProjectIsEnabled("Beta"));
            Assert.False(q.ProjectList.ProjectIsEnabled("Alpha"));
            Assert.Equal("Data Source=a.db", q.ProjectList["Alpha"].ConnectionString);
            Assert.True(q.UserHasAccess);
        }

        [Fact]
        public void ImportMergesByNameKeepingExistingEntries()
        {
            Saved("other.config", new ProjectListObject("Alpha", "x.xml", "Data Source=x.db", true),
                new ProjectListObject("Gamma", "g.xml", "Data Source=g.db"));
            Projects p = Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db", false));

            p.Load(Path.Combine(dir, "other.config"), true);

            Assert.Equal(new[] { "Alpha", "Gamma" }, System.Linq.Enumerable.Select(p.SortedProjectList, o => o.Name));
            Assert.Equal("Data Source=a.db", p.ProjectList["Alpha"].ConnectionString);
            Assert.False(p.ProjectList["Alpha"].IsEnabled);
        }

        [Fact]
        public void ReadOnlyFileHasNoAccessButStillLoads()
        {
            Saved("p.config", new ProjectListObject("Alpha", "a.xml", "Data Source=a.db"));
            File.SetAttributes(Path.Combine(dir, "p.config"), FileAttributes.ReadOnly);

            Projects q = Open("p.config");

            Assert.False(q.UserHasAccess);
            Assert.True(q.ProjectList.ProjectIsEnabled("Alpha"));
        }
    }
}
