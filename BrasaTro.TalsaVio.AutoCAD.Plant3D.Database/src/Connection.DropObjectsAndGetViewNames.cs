/*
 * Drops a named table, view or trigger through the class's shared connection and command fields,
 * and pulls view names out of a '|'-separated SQL text. Each drop method opens the shared
 * connection, runs a single DROP statement, and closes the connection in a finally block, so calls
 * leave it closed whatever happens. Failures never reach the caller and show only as a false
 * result.
 */
using System;
using System.Windows;
using System.Collections.Specialized;
using System.Data.SqlClient;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {

        #region Delete objekty
        /// <summary>
        /// Returns true only when ExecuteNonQuery finishes without throwing; an error while
        /// opening, or from the statement itself, gives false.
        /// </summary>
        public static bool DropTable(string sTableName)
        {
            bool functionReturnValue = false;
            try
            {
                try
                {
                    // If Open throws, the statement is never run, and the outer empty catch turns
                    // the error into a false result.
                    connection.Open();
                    // The name is appended exactly as given, so any schema prefix or bracket
                    // quoting must already be part of sTableName.
                    command.CommandText = "DROP TABLE " + sTableName;
                    try
                    {
                        command.ExecuteNonQuery();
                        functionReturnValue = true;
                    }
                    catch (Exception ex)
                    {
                        // An error from the statement is written to the console and then dropped,
                        // which leaves the result false.
                        Console.WriteLine(ex.Message);
                    }
                }
                finally
                {
                    try
                    {
                        // Errors from Close are ignored, so they cannot replace a true result with
                        // an exception.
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
            return functionReturnValue;
        }

        /// <summary>
        /// Uses the same open, run, close and return-value pattern as DropTable, with a DROP VIEW
        /// statement.
        /// </summary>
        public static bool DropView(string sViewName)
        {
            bool functionReturnValue = false;
            try
            {
                try
                {
                    connection.Open();
                    command.CommandText = "DROP VIEW " + sViewName;
                    try
                    {
                        command.ExecuteNonQuery();
                        functionReturnValue = true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                finally
                {
                    try
                    {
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
            return functionReturnValue;
        }

        public static bool DropTrigger(string sTriggerName)
        {
            bool functionReturnValue = false;
            try
            {
                try
                {
                    connection.Open();
                    // Unlike the table and view drops, the trigger name is placed inside brackets
                    // in the dbo schema, so the caller passes only the bare name.
                    command.CommandText = "DROP TRIGGER [dbo].[" + sTriggerName + "]";
                    try
                    {
                        command.ExecuteNonQuery();
                        functionReturnValue = true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                finally
                {
                    try
                    {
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
            return functionReturnValue;
        }
        #endregion

        /// <summary>
        /// A null sqlStatement throws, and an empty one gives an empty collection. For example,
        /// "SELECT *|FROM V1|WHERE x=1" gives one entry, "V1".
        /// </summary>
        public static StringCollection GetViewNames(string sqlStatement)
        {
            StringCollection functionReturnValue = new StringCollection();

            string[] s;
            // Only '|' separates pieces, so a FROM clause is found only when it starts right after
            // a '|' or at the very start of the text.
            s = sqlStatement.Replace("\r", " ").Replace("\r\n", " ").Split('|');

            foreach (string str in s)
            {
                // The test ignores case, and only the leading keyword is cut, so "from V1" gives
                // "V1" and "FROM V_FROMX" gives "V_FROMX".
                if (str.ToUpper().StartsWith("FROM")) {
                    // A piece with a space before FROM fails StartsWith and is skipped.
                    functionReturnValue.Add(str.Substring(4).Trim());
                }
            }
            return functionReturnValue;
        }
    }

}
