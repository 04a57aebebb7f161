/*
 * Lists the names of the base tables or views in the current database through the class's shared
 * connection, command and data adapter. The IsSQLite flag chooses which catalog query runs. Each
 * call opens the connection, fills a DataSet, copies the first column into a list and closes the
 * connection in a finally block. Errors are printed to the console rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        public static List<string> ShowAllTables()
        {
            List<string> tables = null;
            DataSet ds = null;
            char[] trimChar = null;
            int i = 0;
            // The list is created before the try so a failed open or query yields an empty or
            // partial list rather than null.
            tables = new List<string>();
            try
            {
                connection.Open();
                // For SQLite this reads sqlite_master and skips its internal sqlite_ tables;
                // otherwise it reads INFORMATION_SCHEMA base tables. Both queries sort by name.
                if (IsSQLite)
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name";
                else
                    command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";
                dataAdapter.SelectCommand = command;
                Console.WriteLine(command.CommandText);
                ds = new DataSet("tables");
                // The single result set lands in ds.Tables[0], one name per row in column 0.
                dataAdapter.Fill(ds);
                trimChar = new char[1] { ' ' };
                for (i = 0 ; i < ds.Tables[0].Rows.Count ; i++)
                {
                    // Only trailing spaces are trimmed, so "Pipe   " becomes "Pipe" while leading
                    // spaces stay.
                    tables.Add(ds.Tables[0].Rows[i][0].ToString().TrimEnd(trimChar));
                }
            }
            catch (Exception ex)
            {
                global::System.Console.WriteLine(ex.Message);
            }
            finally
            {
                // Failures from Close are swallowed so they cannot replace the returned list.
                try
                {
                    connection.Close();
                }
                catch
                {
                }
            }
            return tables;
        }
        public static List<string> ShowAddinViews(string sConnectionstrng)
        {
            List<string> tables = null;
            DataSet ds = null;
            char[] trimChar = null;
            int i = 0;
            tables = new List<string>();
            try
            {
                connection.Open();
                // Same flow as ShowAllTables, but it lists views, and the SQLite query has no
                // sqlite_ name filter.
                if (IsSQLite)
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'view' ORDER BY name";
                else
                    command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS ORDER BY TABLE_NAME";
                dataAdapter.SelectCommand = command;
                Console.WriteLine(command.CommandText);
                ds = new DataSet("views");
                dataAdapter.Fill(ds);
                trimChar = new char[1] { ' ' };
                for (i = 0 ; i < ds.Tables[0].Rows.Count ; i++)
                {
                    tables.Add(ds.Tables[0].Rows[i][0].ToString().TrimEnd(trimChar));
                }
            }
            catch (Exception ex)
            {
                global::System.Console.WriteLine(ex.Message);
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
            return tables;
        }
    }
}
