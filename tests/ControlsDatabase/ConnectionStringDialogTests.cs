/*
 * Drives the connection-string form frmConnectionString as a user would, finding its controls by
 * type, name or text. Each test then checks the Provider and ConnectionString left on the
 * ConnectionStringDialog behind it. Provider registrations, Filters and FilterMode are static. The
 * filter test restores the filter settings in a finally block, while registered providers stay for
 * later tests. A last test calls DbProvider.TestConnection directly.
 */
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrasaTro.TalsaVio.Controls.Database.Core;
using BrasaTro.TalsaVio.Controls.Database.UI;
using Xunit;

namespace BrasaTro.Tests.ControlsDatabase
{
    public class ConnectionStringDialogTests
    {
        /// <summary>
        /// The search is depth-first in child order. The root itself is never tested, and null
        /// comes back when nothing matches.
        /// </summary>
        static Control Find(Control root, System.Func<Control, bool> match)
        {
            foreach (Control c in root.Controls)
            {
                if (match(c)) return c;
                Control found = Find(c, match);
                if (found != null) return found;
            }
            return null;
        }

        [Fact]
        public void PickingSQLiteAndOkGivesATestedConnectionString()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
            // The provider is registered with the display text the form shows as the link clicked
            // below.
            ConnectionStringDialog.RegisterProvider(typeof(SQLiteFactory), "System.Data.SQLite", "SQLite Data Provider");
            var dialog = new ConnectionStringDialog();
            using (var form = new frmConnectionString(dialog))
            {
                form.Show();
                // The provider link, clicked as the user does.
                var link = (LinkLabel)Find(form, c => c is LinkLabel && c.Text == "SQLite Data Provider");
                // LinkLabel has no public way to raise LinkClicked, so its protected OnLinkClicked
                // is invoked with the first link.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                // The text box named after the Data Source key carries the file path into the
                // connection string.
                Find(form, c => c is TextBox && c.Name == "Data Source").Text = file;
                ((Button)Find(form, c => c.Name == "cmdOK")).PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal("System.Data.SQLite", dialog.Provider);
            Assert.Equal("Data Source=" + file, dialog.ConnectionString);
            // The file exists because OK opened a test connection with validation left on, and
            // SQLite creates a missing database when it opens one.
            Assert.True(File.Exists(file));
            using (var cnn = dialog.GetConnection())
            {
                Assert.IsType<SQLiteConnection>(cnn);
                cnn.Open();
            }
            // The file is deleted only when every assertion passed, so a failed run leaves it in
            // the temp folder.
            File.Delete(file);
        }

        [Fact]
        public void FirebirdPortAtItsDefaultIsLeftOutAndResetGivesTheDefault()
        {
            // No factory type is given and ValidateConnections is off, so OK never tries to
            // connect.
            ConnectionStringDialog.RegisterProvider(null, "FirebirdSql.Data.FirebirdClient", "Firebird Data Provider");
            var dialog = new ConnectionStringDialog { Provider = "FirebirdSql.Data.FirebirdClient", ValidateConnections = false };
            using (var form = new frmConnectionString(dialog))
            {
                form.Show();
                Find(form, c => c is TextBox && c.Name == "Data Source").Text = "dbhost";
                ((Button)Find(form, c => c.Name == "cmdAdvanced")).PerformClick();
                // Advanced shows the connection-string builder in a PropertyGrid, and Port is
                // checked through its property descriptor as the grid would.
                object builder = ((PropertyGrid)Find(form, c => c is PropertyGrid)).SelectedObject;
                PropertyDescriptor port = TypeDescriptor.GetProperties(builder)["Port"];
                // At its default of 3050, Port is not serialized. Setting 3051 and resetting gives
                // 3050 again, so Port stays out of the string.
                Assert.False(port.ShouldSerializeValue(builder));
                port.SetValue(builder, 3051);
                port.ResetValue(builder);
                Assert.Equal(3050, port.GetValue(builder));
                ((Button)Find(form, c => c.Name == "cmdBack")).PerformClick();
                ((Button)Find(form, c => c.Name == "cmdOK")).PerformClick();
            }
            Assert.StartsWith("Data Source=dbhost", dialog.ConnectionString);
            Assert.DoesNotContain("Port=", dialog.ConnectionString);
        }

        [Fact]
        public void OleDbAsTheOnlyProviderOpensWithTheDefaultOleDbProvider()
        {
            // With include mode and OleDb as the only filter, OleDb is the only provider, and the
            // dialog uses it without Provider being set.
            ConnectionStringDialog.Filters.Add("System.Data.OleDb");
            ConnectionStringDialog.FilterMode = FilterMode.IncludeFilter;
            try
            {
                var dialog = new ConnectionStringDialog { ValidateConnections = false };
                using (var form = new frmConnectionString(dialog))
                {
                    form.Show();
                    Find(form, c => c is TextBox && c.Name == "Data Source").Text = "data.mdb";
                    ((Button)Find(form, c => c.Name == "cmdOK")).PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                Assert.Equal("System.Data.OleDb", dialog.Provider);
                // The default OLE DB provider, Jet 4.0, is put ahead of the typed Data Source.
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=data.mdb", dialog.ConnectionString);
            }
            finally
            {
                ConnectionStringDialog.Filters.Remove("System.Data.OleDb");
                // The settings are restored even on failure, because Filters and FilterMode are
                // static and shared with the other tests.
                ConnectionStringDialog.FilterMode = FilterMode.ExcludeFilter;
            }
        }

        [Fact]
        public void ProviderTestConnectionReportsABadConnectionString()
        {
            var provider = new DbProvider("System.Data.SQLite", "SQLite", typeof(SQLiteFactory));
            string error;
            // FailIfMissing with a missing folder cannot open, so TestConnection returns false and
            // fills error.
            Assert.False(provider.TestConnection("Data Source=/nonexistent-dir/none.db;FailIfMissing=True", out error));
            Assert.False(string.IsNullOrEmpty(error));
        }
    }
}
