using System;
using System.Collections.Generic;
using System.Data;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        /// <summary>
        /// Lists the names in the first column of the first result table, trailing spaces removed.
        /// Errors are printed to the console rather than thrown, so a failure returns whatever
        /// names were gathered so far, possibly none.
        /// </summary>
        public static List<string> ShowAllTables()
        {
            List<string> tables = null;
            DataSet ds = null;
            char[] trimChar = null;
            int i = 0;
            tables = new List<string>();
            try
            {
                // The connection is shared by the class and is always closed in finally, so each
                // call opens it anew.
                cfd653b8364bb00024b4f262ae4ef1091.Open();
                // A file-based database and a server database need different queries.
                if (IsSQLite)
                    ce0af76c77d780699066d1ab5acdd1579.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%' ORDER BY name";
                else
                    ce0af76c77d780699066d1ab5acdd1579.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";
                // The adapter runs the shared command, so the CommandText set just above decides
                // what Fill reads.
                cc4d5c79a3adf1946fb1472d89bb7c6a6.SelectCommand = ce0af76c77d780699066d1ab5acdd1579;
                Console.WriteLine(ce0af76c77d780699066d1ab5acdd1579.CommandText);
                ds = new DataSet("tables");
                cc4d5c79a3adf1946fb1472d89bb7c6a6.Fill(ds);
                trimChar = new char[1] { ' ' };
                for (i = 0 ; i < ds.Tables[0].Rows.Count ; i++)
                {
                    // Trailing spaces are trimmed so padded names compare equal to plain ones.
                    tables.Add(ds.Tables[0].Rows[i][0].ToString().TrimEnd(trimChar));
                }
            }
            catch (Exception ex)
            {
                global::System.Console.WriteLine(ex.Message);
            }
            finally
            {
                // Close errors are swallowed so they cannot hide the list or an earlier error.
                try
                {
                    cfd653b8364bb00024b4f262ae4ef1091.Close();
                }
                catch
                {
                }
            }
            return tables;
        }
        /// <summary>
        /// Same flow as ShowAllTables; sConnectionstrng is not read here, the shared connection is
        /// used.
        /// </summary>
        public static List<string> ShowAddinViews(string sConnectionstrng)
        {
            List<string> tables = null;
            DataSet ds = null;
            char[] trimChar = null;
            int i = 0;
            tables = new List<string>();
            try
            {
                cfd653b8364bb00024b4f262ae4ef1091.Open();
                if (IsSQLite)
                    ce0af76c77d780699066d1ab5acdd1579.CommandText = "SELECT name FROM sqlite_master WHERE type = 'view' ORDER BY name";
                else
                    ce0af76c77d780699066d1ab5acdd1579.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.VIEWS ORDER BY TABLE_NAME";
                cc4d5c79a3adf1946fb1472d89bb7c6a6.SelectCommand = ce0af76c77d780699066d1ab5acdd1579;
                Console.WriteLine(ce0af76c77d780699066d1ab5acdd1579.CommandText);
                ds = new DataSet("views");
                cc4d5c79a3adf1946fb1472d89bb7c6a6.Fill(ds);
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
                    cfd653b8364bb00024b4f262ae4ef1091.Close();
                }
                catch
                {
                }
            }
            return tables;
        }
    }
}
