/*
 * Reads entity handles for one model and runs the dialogs that edit, pick and sign in to the
 * database connection, all through static state shared across the partial class. GetEntityHandles
 * queries the ModelItemData table through the shared connection, command and adapter members and
 * returns the trimmed first column of each row. The BuildConnection overloads choose
 * DatabaseDriver from the current ConnectionString, show the connection dialog and, on acceptance,
 * store the new string and set ConnectionChanged. LoginToDatabase seeds a sign-in dialog from
 * ConnectionString and ConnectionStringBuilder and writes the accepted result back.
 */
using BrasaTro.TalsaVio.Controls.Database.UI;
using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        public static System.Collections.Specialized.StringCollection GetEntityHandles(string sModelID)
        {
            System.Collections.Specialized.StringCollection collectionHandles = null;
            System.Data.DataSet dataSet = null;
            // The collection is created before any database work, so callers get an empty
            // collection rather than null when the query or connection fails.
            collectionHandles = new System.Collections.Specialized.StringCollection();
            try
            {
                try
                {
                    connection.Open();
                    command.CommandText = @"SELECT * FROm [ModelItemData] WHERE ModelNumber=@ModelNumber ORDER BY 1 DESC;";
                    command.Parameters.Clear();
                    // A null model ID is sent as DBNull; since "= NULL" never matches in SQL, that
                    // yields no rows and an empty result.
                    command.Parameters.AddWithValue(@"@ModelNumber", (object)sModelID ?? System.DBNull.Value);
                    dataAdapter.SelectCommand = command;
                    try
                    {
                        dataSet = new System.Data.DataSet("Handles");
                        dataAdapter.Fill(dataSet);
                        char[] charsToTrim = { ' ' };
                        var tableEntities = dataSet.Tables[0];
                        foreach (System.Data.DataRow row in tableEntities.Rows)
                        {
                            // Only the first column is kept, with spaces stripped from both ends:
                            // a value of "A1F  " becomes "A1F". Tabs and other whitespace stay.
                            collectionHandles.Add(row[0].ToString().Trim(charsToTrim));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Fill or row errors are only written to the console, so rows added before
                        // the failure are still returned.
                        Console.WriteLine(ex.Message);
                    }
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        // Closing runs whether or not the query succeeded; a failure to close is
                        // ignored.
                        connection.Close();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return collectionHandles;
        }

        public static void BuildConnection(System.Windows.Window _Owner)
        {
            BrasaTro.TalsaVio.Controls.Database.UI.frmDBConString frmDBConString = null;
            bool? dialogResult = default;
            try
            {
                // Only a string holding the setting "Trusted_Connection=True" counts as MSSQL,
                // wherever it stands. Anything else is treated as SQLite.
                if ((";" + ConnectionString + ";").Contains(@";Trusted_Connection=True;"))
                {
                    DatabaseDriver = @"MSSQL";
                }
                else
                {
                    DatabaseDriver = @"SQLite";
                }

                // The file filter is fixed to .sdf files here; the other overload takes it from
                // the caller.
                frmDBConString = new frmDBConString(DatabaseDriver, ConnectionString, @"SDF|*.sdf");
                frmDBConString.Owner = _Owner;
                dialogResult = frmDBConString.ShowDialog();
                // ConnectionChanged is true only when the dialog is accepted, and then
                // ConnectionString holds the dialog's new value.
                if (dialogResult.Value)
                {
                    ConnectionString = frmDBConString.ConnectionString;
                    ConnectionChanged = true;
                }
                else
                {
                    ConnectionChanged = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one raised while showing the dialog, is reported in a
                // message box instead of being thrown.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        public static void BuildConnection(System.Windows.Window _Owner, string sdbFilter)
        {
            BrasaTro.TalsaVio.Controls.Database.UI.frmDBConString frmDBConString = null;
            bool? dialogResult = default;
            try
            {
                // Unlike the first overload, a trusted connection leaves DatabaseDriver at its
                // current value rather than setting it to MSSQL.
                if (!(";" + ConnectionString + ";").Contains(@";Trusted_Connection=True;"))
                    DatabaseDriver = @"SQLite";
                frmDBConString = new frmDBConString(DatabaseDriver, ConnectionString, sdbFilter);
                // No owner is set on this dialog.
                dialogResult = frmDBConString.ShowDialog();
                if (dialogResult.Value)
                {
                    // Acceptance copies the dialog's builder as well as its string, so both stay
                    // in step.
                    ConnectionStringBuilder = frmDBConString.ConnectionStringBuilder;
                    ConnectionString = frmDBConString.ConnectionString;
                    ConnectionChanged = true;
                }
                else
                {
                    ConnectionChanged = false;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns the chosen path, or sFileName unchanged when the dialog is cancelled.
        /// </summary>
        private static string openFileDialogUI(string sFileName, string sTitle, string sExtension, string sFilter, int iFilterIndex)
        {
            string fileName = sFileName;
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            {
                openFileDialog.AddExtension = true;
                openFileDialog.DefaultExt = sExtension;
                openFileDialog.FileName = fileName;
                openFileDialog.Filter = sFilter;
                openFileDialog.FilterIndex = iFilterIndex;
                try
                {
                    if (!string.IsNullOrEmpty(sFileName))
                    {
                        // The dialog opens in the folder of the given file; an invalid path leaves
                        // the default folder.
                        openFileDialog.InitialDirectory = new System.IO.FileInfo(sFileName).DirectoryName;
                    }
                }
                catch
                {
                }
                openFileDialog.SupportMultiDottedExtensions = false;
                openFileDialog.Title = sTitle;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return openFileDialog.FileName;
                }
                else
                {
                    return sFileName;
                }
            }
        }

        public static string LoginToDatabase()
        {
            BrasaTro.TalsaVio.Controls.Database.UI.SignIn signIn = null;
            bool? dialogResult = default;
            signIn = new BrasaTro.TalsaVio.Controls.Database.UI.SignIn();
            if (signIn.SqlConnectionBuilder is null)
                signIn.SqlConnectionBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder();
            // The dialog starts from the current connection string, with the user ID taken from
            // ConnectionStringBuilder.
            signIn.SqlConnectionBuilder.ConnectionString = ConnectionString;
            signIn.UserID = (string)ConnectionStringBuilder.UserID;
            dialogResult = signIn.ShowDialog();
            if (dialogResult.Value)
            {
                // Only an accepted sign-in updates ConnectionStringBuilder; ConnectionString
                // itself is not changed here.
                ConnectionStringBuilder.ConnectionString = signIn.SqlConnectionBuilder.ConnectionString;
            }
            // The dialog's connection string is returned even when sign-in is cancelled.
            return signIn.SqlConnectionBuilder.ConnectionString;
        }
    }
}
