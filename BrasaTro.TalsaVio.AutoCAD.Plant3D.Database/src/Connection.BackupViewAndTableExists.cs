/*
 * Both methods look up a schema entry by name through the shared connection, command and
 * dataAdapter fields, querying sqlite_master when IsSQLite is set and dbInfo otherwise. Each opens
 * the connection, sets the shared command's text, fills a new DataSet and closes the connection in
 * finally. BackupView copies a stored view definition into a file, and TableExists reports whether
 * any entry with the name is found.
 */
using System;
using System.Linq;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    /// <summary>
    /// Database connection.
    /// Qualificatore di accesso: Pubblico 
    /// </summary>
    public static partial class Connection
    {

        /// <summary>
        /// Write a file with the create table query of the given view
        /// Qualificatore di accesso: Pubblico 
        /// Parametri:
        /// sFileName: A string value
        /// sViewName: A string value
        /// </summary>
        public static bool BackupView(String sFileName, String sViewName)
        {
            System.Data.DataSet
                Ds;
            Char [] Caratteri;
            Boolean
                Ritorno = false;
            String Sql;
            try
            {
                connection.Open();
                // Single quotes in the name are doubled, so a'b becomes a''b, and a null name is
                // searched as an empty string.
                if (IsSQLite)
                    Sql = String.Concat("Select sql from sqlite_master where type = 'view' and name = '", (sViewName ?? String.Empty).Replace("'", "''"), "'");
                else
                    Sql = String.Concat("Select sql from dbInfo where type = 'view' and name = '", (sViewName ?? String.Empty).Replace("'", "''"), "'");
                command.CommandText = Sql;
                dataAdapter.SelectCommand = command;
                Console.WriteLine(command.CommandText);
                Ds = new System.Data.DataSet("Views");
                dataAdapter.Fill(Ds);
                // When no view matches, false is returned and no file is created; the finally
                // block still closes the connection.
                if (Ds.Tables[0].Rows.Count == 0)
                    return Ritorno;
                // Only the first column of the first row is written, with trailing spaces removed;
                // any further rows are ignored.
                Caratteri = new[] { ' ' };
                System.IO.StreamWriter SW = new System.IO.StreamWriter(sFileName);
                SW.WriteLine(Ds.Tables[0].Rows[0][0].ToString().TrimEnd(Caratteri));
                SW.Close();
                Ritorno = true;
            }
            catch (Exception Ex)
            {
                // Any failure while opening, querying or writing the file is logged here and the
                // method returns false.
                Console.WriteLine(Ex.Message);
            }
            finally
            {
                try
                {
                    connection.Close();
                }
                catch 
                {
                    // ignored
                }
            }
            return Ritorno;
        }

        /// <summary>
        /// Verify if the the specified table exists
        /// Qualificatore di accesso: Pubblico 
        /// Parametri:
        /// sTableName: A string value
        /// </summary>
        public static Boolean TableExists(System.String sTableName)
        {
            Boolean Ritorno = false;
            System.Data.DataSet Ds;
            String Sql;

            try
            {
                try
                {
                    connection.Open();
                    // No type is filtered, so any schema entry with this name counts, including a
                    // view or an index.
                    if (IsSQLite)
                        Sql = String.Concat("Select name from sqlite_master where Name = '", (sTableName ?? String.Empty).Replace("'", "''"), "'");
                    else
                        Sql = String.Concat("Select name from dbInfo where Name = '", (sTableName ?? String.Empty).Replace("'", "''"), "'");
                    command.CommandText = Sql;
                    dataAdapter.SelectCommand = command;
                    Ds = new System.Data.DataSet("Tables");
                    dataAdapter.Fill(Ds);
                    if (Ds.Tables[0].Rows.Count > 0)
                        Ritorno = true;
                }
                catch (System.Data.SQLite.SQLiteException ecc)
                {
                    // This rethrow is caught by the outer empty catch, so the caller still gets
                    // false.
                    if (UsePlant3d)
                        throw ecc;
                }
                catch (Exception ecc)
                {
                    Console.WriteLine(ecc.Message);
                }
                finally
                {
                    try
                    {
                        connection.Close();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            catch
            {
                // ignored
            }
            // False covers both a missing name and any error.
            return Ritorno;
        }
    }
}
