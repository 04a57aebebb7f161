/*
 * Static helpers that work through one shared connection builder, held as dynamic so any builder
 * exposing UserID and ConnectionString can be plugged in. Its ConnectionString drives validation,
 * database listing and connection testing, and each of these opens its own short-lived connection.
 * DriverName selects the ServerList and TestConnection paths; ServerList stores 'SQL Server' in it
 * when empty, and that value persists for later calls. The SQL paths use SqlClient whatever the
 * builder's type, and only TestConnection has a SQLite branch. Most failures are swallowed and
 * become false, an empty list or a failure message.
 */
namespace BrasaTro.TalsaVio.Controls.Database.Functions
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Sql;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Security;
    using System.Windows.Forms;
    using System.Net.NetworkInformation;

    public static class Database
    {
        private static string _DriverName;

        /// <summary>
        /// Must be set before UserID is used: reading or writing a member of a null dynamic throws
        /// a runtime binder exception, while ConnectionString checks for null.
        /// </summary>
        public static dynamic ConnectionBuilder { get; set; }

        public static string UserID
        {
            get
            {
                return ConnectionBuilder.UserID;
            }
            set
            {
                ConnectionBuilder.UserID = value;
            }
        }

        public static bool IsConnectionStringValid
        {
            get
            {
                // True only when Open succeeds; the connection closes again at once, so every read
                // costs a full connect.
                SqlConnection conn = null;
                bool opened = false;
                // Built outside the try, so an exception from the constructor, such as one for a
                // malformed string, reaches the caller instead of producing false.
                conn = new SqlConnection(ConnectionString);
                try
                {
                    conn.Open();
                    opened = true;
                }
                catch (SqlException)
                {
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    try
                    {
                        conn.Close();
                    }
                    catch
                    {
                    }
                }
                return opened;
            }
        }

        public static string ConnectionString
        {
            get
            {
                if (ConnectionBuilder != null)
                    return ConnectionBuilder.ConnectionString;
                return String.Empty;
            }
            set
            {
                // With no builder set, the assignment is dropped without notice.
                if (ConnectionBuilder != null)
                    ConnectionBuilder.ConnectionString = value;
            }
        }

        public static string DriverName
        {
            get
            {
                return _DriverName;
            }
            set
            {
                _DriverName = value;
            }
        }

        public static List<string> DriverList
        {
            get
            {
                string[] arrayString = null;
                List<string> l = new List<string>();


                using (RegistryKey localRegistry = Registry.LocalMachine)
                {
                    using (var subKey = localRegistry.OpenSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers"))
                    {
                        if (subKey != null)
                        {
                            arrayString = subKey.GetValueNames();
                        }
                    }
                }

                foreach (var sItem in arrayString)
                {
                    // Ordinal, case-sensitive match: 'SQL Server' and 'ODBC Driver 17 for SQL
                    // Server' pass, but a name containing only lower-case 'sql' does not.
                    if (sItem.Contains("SQL"))
                    {
                        l.Add(sItem);
                    }
                }

                return l;
            }
        }

        public static List<string> ServerList
        {
            get
            {
                // Writes the default into the backing field, so DriverName also reads 'SQL Server'
                // afterwards.
                if (String.IsNullOrEmpty(DriverName))
                {
                    _DriverName = "SQL Server";
                }

                List<string> l = new List<string>();
                // Case-insensitive, so 'ODBC Driver 17 for SQL Server' also enumerates; any other
                // driver gives an empty list.
                if (_DriverName.ToLower().Contains("sql server"))
                {
                    System.Data.DataTable tblServer = SqlDataSourceEnumerator.Instance.GetDataSources();
                    foreach (System.Data.DataRow rowItem in tblServer.Rows)
                    {
                        // Every column is tried, not just ServerName, so instance names, versions
                        // and flags also become ping targets; a value is added once, and only if
                        // its ping succeeds.
                        foreach (System.Data.DataColumn columnItem in tblServer.Columns)
                        {
                            if (rowItem[columnItem].ToString() != "")
                            {
                                if ((l.IndexOf(rowItem[columnItem].ToString()) == -1) && ServerExists(rowItem[columnItem].ToString()))
                                {
                                    l.Add(rowItem[columnItem].ToString());
                                }
                            }
                        }
                    }
                }

                return l;
            }
        }

        public static List<string> DatabaseList(string sFilter)
        {
            List<string> lDatabase = new List<string>();
            try
            {
                // Opens and closes a separate connection first; an unreachable server gives an
                // empty list and no message box.
                if (!Database.IsConnectionStringValid)
                {
                    return lDatabase;
                }

                using (SqlConnection cnn = new SqlConnection(Database.ConnectionString))
                {
                    try
                    {
                        // With an empty or null filter the suffix adds nothing, since
                        // concatenating null yields no text, and every database is returned.
                        string sSQLFilter = sFilter;
                        if (!String.IsNullOrEmpty(sFilter))
                        {
                            sSQLFilter = " where name like @filter";
                        }

                        cnn.Open();

                        // CommandTimeout is in seconds, so 6000 allows up to 100 minutes.
                        var commandDatabase = new SqlCommand("SELECT name FROM master..sysdatabases" + sSQLFilter, cnn)
                        {
                            CommandTimeout = 6000,
                            Connection = cnn
                        };
                        if (!String.IsNullOrEmpty(sFilter))
                        {
                            // The % wildcards match anywhere in the name: 'sales' becomes
                            // '%sales%' and matches 'OldSalesArchive' when the server collation is
                            // case-insensitive.
                            commandDatabase.Parameters.AddWithValue("@filter", "%" + sFilter + "%");
                        }
                        var adapterDatabase = new SqlDataAdapter(commandDatabase);
                        var dsDatabase = new DataSet("GetDatabaseNames");
                        adapterDatabase.Fill(dsDatabase);

                        char[] trimChars = { ' ' };
                        foreach (System.Data.DataRow rowItem in dsDatabase.Tables[0].Rows)
                        {
                            // Only spaces are trimmed; tabs and other whitespace remain.
                            lDatabase.Add(rowItem[0].ToString().Trim(trimChars));
                        }

                        cnn.Close();
                    }
                    catch (SqlException ex)
                    {
                        // SQL errors are shown in a message box on the default desktop, and the
                        // method still returns the list.
                        MessageBox.Show(ex.Message, "Connect to Database", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            catch
            {
            }

            return lDatabase;
        }

        public static string TestConnection()
        {
            string sText = "Connection Failed";
            try
            {
                // A null DriverName throws here and ends in the outer catch, so the plain failure
                // text is returned.
                if (DriverName.ToLower().Contains("sqlite"))
                {
                    // The SQLite branch only opens the connection and runs no query.
                    using (System.Data.IDbConnection cnn = new System.Data.SQLite.SQLiteConnection(Database.ConnectionString))
                    {
                        try
                        {
                            cnn.Open();
                            sText = "Connection Successful.";
                        }
                        catch (System.Data.SQLite.SQLiteException ex)
                        {
                            sText += Environment.NewLine + ex.Message;
                        }
                        catch (Exception ex)
                        {
                            sText += Environment.NewLine + ex.Message;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            cnn.Close();
                        }
                    }
                }
                else
                {
                    using (SqlConnection cnn = new SqlConnection(Database.ConnectionString))
                    {
                        try
                        {
                            cnn.Open();

                            // Success here also requires reading master..sysdatabases, not just
                            // opening the connection.
                            var adapterDatabase = new SqlDataAdapter(new SqlCommand("SELECT name FROM master..sysdatabases", cnn)
                            {
                                CommandTimeout = 6000,
                                Connection = cnn
                            });
                            var dsDatabase = new DataSet("TestConnection");
                            adapterDatabase.Fill(dsDatabase);
                            sText = "Connection Successful.";
                        }
                        catch (SqlException ex)
                        {
                            sText += Environment.NewLine + ex.Message;
                        }
                        catch (Exception ex)
                        {
                            // Non-SQL errors go only to the console, so the result stays
                            // 'Connection Failed' with no detail.
                            Console.WriteLine(ex.Message);
                        }
                        finally
                        {
                            try
                            {
                                cnn.Close();
                            }
                            catch
                            { }
                        }
                    }
                }
            }
            catch (SqlException ex)
            {
                sText += Environment.NewLine + ex.Message;
            }
            catch
            {
            }

            // The result is 'Connection Successful.' or 'Connection Failed', in some cases
            // followed by a line break and the exception message.
            return sText;
        }

        private static bool ServerExists(string sServerName)
        {
            try
            {
                using (Ping pingSender = new Ping())
                {
                    // Any exception, such as one for a name that cannot be resolved, counts as an
                    // unreachable server.
                    PingReply reply = pingSender.Send(sServerName);
                    return (reply.Status == IPStatus.Success);
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
