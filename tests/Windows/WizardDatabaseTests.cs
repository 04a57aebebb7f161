/*
 * Runs the resource scripts for the CMSRegistry table and the CMS_INTERMEDIATE view through
 * Connection against a new SQLite file.
 */
using System;
using System.Data.SQLite;
using System.IO;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using Resources = BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Properties.Resources;
using Xunit;

namespace BrasaTro.Tests.Windows
{
    /// <summary>
    /// Shares the collection with ConnectionTests because both set the static connection string.
    /// </summary>
    [Collection("Plant3D.Database.Connection")]
    public class WizardDatabaseTests : IDisposable
    {
        readonly string db = Path.Combine(Path.GetTempPath(), "wiz003-" + Guid.NewGuid().ToString("N") + ".sdb");

        public void Dispose()
        {
            // Pooled connections are released first so the file can be deleted.
            SQLiteConnection.ClearAllPools();
            File.Delete(db);
        }

        [Fact]
        public void RegistryTableAndIntermediateViewFromTheResourceScripts()
        {
            Connection.ConnectionString = "Data Source=" + db + ";Version=3";

            // Each script must run completely before the object it creates is looked up by name.
            Assert.True(Connection.RunCreateStatement(Resources.CreateCMSRegistryTable_sqlite));
            Assert.True(Connection.TableExists("CMSRegistry"));
            Assert.True(Connection.RunCreateStatement(Resources.CreateCustomView));
            Assert.True(Connection.ViewExists("CMS_INTERMEDIATE"));
        }
    }
}
