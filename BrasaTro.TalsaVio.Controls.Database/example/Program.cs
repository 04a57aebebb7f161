/*
 * Registers the SQLite factory with ConnectionStringDialog, shows the dialog modally, and writes
 * the chosen provider and connection string to the console.
 */
using System;
using System.Data.SQLite;
using System.Windows.Forms;
using BrasaTro.TalsaVio.Controls.Database.Core;

namespace BrasaTro.TalsaVio.Controls.Database.Example
{
    /// <summary>
    /// Shows the ConnectionStringDialog and prints the chosen provider and connection string.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// WinForms dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ConnectionStringDialog.RegisterProvider(typeof(SQLiteFactory), "System.Data.SQLite", "SQLite Data Provider");
            using (ConnectionStringDialog dialog = new ConnectionStringDialog())
            {
                // Cancelling or closing the dialog prints nothing.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Console.WriteLine("Provider: " + dialog.Provider);
                    Console.WriteLine("ConnectionString: " + dialog.ConnectionString);
                }
            }
        }
    }
}
