/*
 * Two read helpers share the static connection, command and dataAdapter fields of the partial
 * Connection class: one tells whether a table holds any rows, the other reads one column into a
 * string list. Each call opens the connection, sets the SQL text by string concatenation, fills a
 * new DataSet through the adapter and closes the connection in a finally block. Query errors are
 * written to the console and swallowed, so callers get false or an empty collection rather than an
 * exception.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SQLite;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{



    /// <summary>
    /// A class to handle the SQLite database
    /// </summary>
    public static partial class Connection
    {

        /// <summary>
        /// Check if the table contains data
        /// </summary>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public static bool TableHasData(string sTableName)
        {
            bool bRetval = false;
            DataSet oDss = null;
            try
            {
                // Only this existence check can throw to the caller, and a missing table returns
                // false before the connection is opened.
                if (!TableExists(sTableName))
                {
                    return false;
                }
            }
            catch (SQLiteException sqle)
            {
                throw sqle;
            }

            try
            {
                try
                {
                    try
                    {
                        connection.Open();
                        // The table name is pasted straight into the SQL, so it must already be a
                        // valid identifier.
                        command.CommandText = "select count(*) from " + sTableName;
                        dataAdapter.SelectCommand = command;
                        oDss = new DataSet("QueryResults");
                        dataAdapter.Fill(oDss);
                        // count(*) gives one row; the Rows.Count test covers an empty result, so a
                        // count of 0 gives false and a count of 12 gives true.
                        if (oDss.Tables[0].Rows.Count == 0 || Convert.ToInt64(oDss.Tables[0].Rows[0][0]) == 0)
                        {
                            bRetval = false;
                        }
                        else
                        {
                            bRetval = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure here leaves bRetval at false.
                        System.Console.WriteLine(ex.Message);
                    }
                }
                finally
                {
                    try
                    {
                        // Errors from Close are ignored so the computed result is still returned.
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

            return bRetval;

        }


        /// <summary>
        /// Get the column values of a column
        /// </summary>
        /// <param name="sTableName">Where to get the data from</param>
        /// <param name="sFieldName">The field to get the data from</param>
        /// <param name="sFilter"></param>
        /// <returns></returns>
        public static StringCollection GetColumnValues(string sTableName, string sFieldName, string sFilter, bool bDistinct)
        {
            StringCollection scRetval = new StringCollection();

            try
            {
                try
                {
                    connection.Open();
                    try
                    {
                        string sSQL = "";
                        // The spaces around distinct keep the words apart, giving for example
                        // "select  distinct Tag from Lines".
                        string sDistinct =bDistinct ? " distinct " : "";
                        if (string.IsNullOrEmpty(sFilter))
                        {
                            sSQL = "select " + sDistinct + sFieldName + " from " + sTableName;
                        }
                        else
                        {
                            // The filter is raw SQL after where, so "Tag like 'P%'" yields "select
                            // Tag from Lines where Tag like 'P%'".
                            sSQL = "select " + sDistinct + sFieldName + " from " + sTableName + " where " + sFilter;
                        }

                        command.CommandText = sSQL;
                        dataAdapter.SelectCommand = command;
                        DataSet oDss = new DataSet("QueryResults");
                        dataAdapter.Fill(oDss);
                        char[] charsToTrim = { ' ' };

                        foreach (DataRow oRow in oDss.Tables[0].Rows)
                        {
                            // Only the first column is read; each value loses leading and trailing
                            // spaces, and duplicates stay unless bDistinct is set.
                            scRetval.Add(oRow[0].ToString().Trim(charsToTrim));
                        }
                    }
                    catch (Exception ex)
                    {
                        // On an error the collection comes back empty.
                        System.Console.WriteLine(ex.Message);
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
            catch {

            }

            // The result is never null.
            return scRetval;
        }



    }
}
