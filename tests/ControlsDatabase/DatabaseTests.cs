/*
 * Checks that Database.TestConnection reports its outcome as text rather than throwing. A new
 * SQLite file gives the success message, and a path inside a folder that does not exist gives a
 * failure line followed by the error details. Each test sets the static DriverName and
 * ConnectionBuilder before calling it.
 */
using System;
using System.Data.SQLite;
using System.IO;
using BrasaTro.TalsaVio.Controls.Database.Functions;
using Xunit;

namespace BrasaTro.Tests.ControlsDatabase
{
    public class DatabaseTests
    {
        [Fact]
        public void TestConnectionOpensAnSQLiteFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            Database.DriverName = "SQLite3 ODBC Driver";
            // With pooling off, no pooled connection keeps the file open after the check, so
            // File.Delete below can remove it.
            Database.ConnectionBuilder = new SQLiteConnectionStringBuilder { DataSource = file, Pooling = false };

            Assert.Equal("Connection Successful.", Database.TestConnection());
            File.Delete(file);
        }

        [Fact]
        public void TestConnectionReportsTheErrorOfABadConnectionString()
        {
            Database.DriverName = "SQLite3 ODBC Driver";
            Database.ConnectionBuilder = new SQLiteConnectionStringBuilder { DataSource = "/nonexistent-dir/none.db" };

            string result = Database.TestConnection();
            Assert.StartsWith("Connection Failed" + Environment.NewLine, result);
            // The result must be longer than the prefix, so some error text has to follow the line
            // break.
            Assert.True(result.Length > ("Connection Failed" + Environment.NewLine).Length);
        }
    }
}
