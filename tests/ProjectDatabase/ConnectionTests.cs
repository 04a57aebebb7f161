/*
 * Exercises the static Connection class against a new SQLite file in each test. Every test points
 * ConnectionString at its own temporary folder and runs scripts, writes, queries, view backups and
 * drops through it. The tests also check how failures surface: bad SQL throws, while a bad or
 * unreachable connection string gives an empty or error result. The last test checks that a SQL
 * Server style string is not treated as SQLite.
 */
using System;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.IO;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using Xunit;

namespace BrasaTro.Tests.ProjectDatabase
{
    /// <summary>
    /// WizardDatabaseTests also sets the static Connection.ConnectionString, so both classes share
    /// this collection.
    /// </summary>
    [Collection("Plant3D.Database.Connection")]
    public class ConnectionTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "db006-" + Guid.NewGuid().ToString("N"));

        public ConnectionTests()
        {
            Directory.CreateDirectory(dir);
            Connection.ConnectionString = "Data Source=" + Path.Combine(dir, "CmsDB.sdb") + ";Version=3";
        }

        public void Dispose()
        {
            // Pooled connections can hold the database file open, so they are released before the
            // folder is deleted; any delete failure is ignored.
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch { }
        }

        [Fact]
        public void SQLiteProject_CreateListWriteReadDeleteBackupDrop()
        {
            Assert.True(Connection.IsSQLite);
            Assert.IsType<SQLiteConnectionStringBuilder>((object)Connection.ConnectionStringBuilder);
            // The script is split on its GO lines into two tables and a view, and the call returns
            // true only when all of them run.
            Assert.True(Connection.RunCreateStatement(
                "CREATE TABLE SylaRixData (Handle TEXT, DrawingID TEXT, ModelID_40D97C3E6675 TEXT)\nGO\n" +
                "CREATE TABLE ModelItemData (Handle TEXT, ModelNumber TEXT)\nGO\n" +
                "CREATE VIEW vwRix AS SELECT Handle, DrawingID FROM SylaRixData"));
            // Only tables are listed, in name order; the view appears in ShowAddinViews and
            // ShowAllViews below, and ShowAllViews also includes the tables.
            Assert.Equal(new[] { "ModelItemData", "SylaRixData" }, Connection.ShowAllTables());
            Assert.Equal(new[] { "vwRix" }, Connection.ShowAddinViews(null));
            Assert.Contains("vwRix", Connection.ShowAddinViews());
            Assert.Equal(new[] { "ModelItemData", "SylaRixData", "vwRix" }, Connection.ShowAllViews());

            const string rix = "Handle, DrawingID, ModelID_40D97C3E6675";
            // The values argument carries its own closing parenthesis, so each row string ends
            // with ")".
            Assert.True(Connection.WriteToDatabase("SylaRixData", rix, "'H1', '7', 'M1')"));
            Assert.True(Connection.WriteToDatabase("SylaRixData", rix, "'H2', '8', 'M2')"));
            foreach (var row in new[] { "'H1', 'M1')", "'H3', 'M1')", "'H2', 'M2')" })
                Assert.True(Connection.WriteToDatabase("ModelItemData", "Handle, ModelNumber", row));
            // The filter is passed with its leading space and WHERE keyword.
            Assert.Equal("7", Connection.GetValue("SylaRixData", "DrawingID", " WHERE Handle = 'H1'"));
            Assert.Equal(2, Connection.ExecuteQuery("SELECT * FROM vwRix").Count);
            // ModelItemData rows H1 and H3 carry M1, and so does SylaRixData row H1; the expected
            // list is H3 then H1, with H1 only once.
            Assert.Equal(new[] { "H3", "H1" }, System.Linq.Enumerable.Cast<string>(Connection.GetEntityHandles("M1")));

            Assert.True(Connection.DeleteComponentFromProject("H1", "7"));
            Assert.Null(Connection.GetValue("SylaRixData", "DrawingID", " WHERE Handle = 'H1'"));
            Assert.True(Connection.DeleteModelFromProject("M2"));
            // H1 was removed with drawing 7 and H2 went with model M2, so SylaRixData is now
            // empty.
            Assert.Empty(Connection.GetColumnValues("SylaRixData", "Handle", "", false));

            string backup = Path.Combine(dir, "vwRix.sql");
            Assert.True(Connection.BackupView(backup, "vwRix"));
            // The backup file holds the view's CREATE statement.
            Assert.StartsWith("CREATE VIEW vwRix", File.ReadAllText(backup));
            Assert.True(Connection.DropView("vwRix"));
            Assert.False(Connection.ViewExists("vwRix"));
        }

        [Fact]
        public void BadSql_ThrowsFromExecuteQuery()
        {
            // A SQL error propagates out of ExecuteQuery instead of yielding a null or empty
            // result.
            Assert.Throws<SQLiteException>(() => Connection.ExecuteQuery("SELECT * FROM NoSuchTable"));
        }

        [Fact]
        public void CreateScript_SplitsOnGoLinesOnly_ViewNamesKeepInnerKeyword()
        {
            // CATEGORY and Goods both contain "GO" and the default value contains "|", yet only
            // the standalone CRLF GO line splits the script.
            Assert.True(Connection.RunCreateStatement(
                "CREATE TABLE Parts (CATEGORY TEXT, Note TEXT DEFAULT 'a|b')\r\nGO\r\nCREATE TABLE Goods (Id TEXT)"));
            Assert.Equal(new[] { "Goods", "Parts" }, Connection.ShowAllTables());
            // The query parts are split on "|"; "from" is matched in either case, and V_FROMX
            // stays whole even though its name contains FROM.
            Assert.Equal(new[] { "V1", "V_FROMX" },
                System.Linq.Enumerable.Cast<string>(Connection.GetViewNames("SELECT * |from V1|FROM V_FROMX")));
        }

        [Fact]
        public void ExecuteQuery_NullBlobReads_ReadErrorThrows()
        {
            Assert.True(Connection.RunCreateStatement("CREATE TABLE Files (Name TEXT, DataBlob BLOB)"));
            Assert.True(Connection.WriteToDatabase("Files", "Name, DataBlob", "'a', NULL)"));
            Assert.True(Connection.WriteToDatabase("Files", "Name, DataBlob", "'b', X'4142')"));
            var view = Connection.ExecuteQuery("SELECT * FROM Files ORDER BY Name");
            Assert.NotNull(view);
            Assert.Equal(2, view.Count);
            Assert.Equal(System.DBNull.Value, view[0]["DataBlob"]);
            // The blob bytes 0x41 0x42 come back as the text "AB", while NULL comes back as
            // DBNull.
            Assert.Equal("AB", view[1]["DataBlob"]);
            // abs of the smallest 64-bit integer overflows in SQLite while rows are being read,
            // and that error must reach the caller.
            Assert.Throws<SQLiteException>(() => Connection.ExecuteQuery(
                "SELECT abs(x) FROM (SELECT 1 AS x UNION ALL SELECT -9223372036854775807 - 1)"));
        }

        [Fact]
        public void FailedOpenOrBadString_IsReportedNotTakenForSuccess()
        {
            Assert.True(Connection.RunCreateStatement("CREATE TABLE Parts (Id TEXT)"));
            Connection.ConnectionString = "no connection string";
            // A string that cannot be parsed gives an empty table list rather than an exception.
            Assert.Empty(Connection.ShowAllTables());

            Connection.ConnectionString = "Data Source=" + Path.Combine(dir, "missing", "CmsDB.sdb") + ";Version=3;FailIfMissing=True";
            // FailIfMissing on a folder that does not exist makes the open fail, and a non-empty
            // result is how the failure is reported.
            Assert.NotEmpty(Connection.VerifyCreateStatement("CREATE VIEW v AS SELECT 1"));
        }

        [Fact]
        public void SqlServerString_WithDataSource_IsNotSQLite()
        {
            // Data Source with Initial Catalog and Integrated Security is recognised as SQL
            // Server, and the builder exposes the catalog.
            Connection.ConnectionString = "Data Source=dbhost;Initial Catalog=Plant1;Integrated Security=True";
            Assert.False(Connection.IsSQLite);
            var builder = Assert.IsType<SqlConnectionStringBuilder>((object)Connection.ConnectionStringBuilder);
            Assert.Equal("Plant1", builder.InitialCatalog);
        }
    }
}
