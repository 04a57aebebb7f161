/*
 * Checks whether a named view or trigger exists, querying sqlite_master when IsSQLite is set and
 * INFORMATION_SCHEMA.VIEWS or sys.objects otherwise. Both methods reuse the class-wide connection,
 * command and dataAdapter: they open the connection, build a query from the escaped name, fill a
 * DataSet and close the connection in a finally block.
 */
using System.Data;
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Windows;
using System.Windows.Forms;
using Environment = System.Environment;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;

public static partial class Connection
{
    public static bool ViewExists(string sTableName)
    {
        var boolResult = false;
        DataSet dataSet = default;

        try
        {
            connection.Open();

            // Doubling single quotes keeps the name inside the string literal, so my'view becomes
            // my''view; null is treated as an empty name.
            var sName = (sTableName ?? string.Empty).Replace("'", "''");
            if (IsSQLite)
                command.CommandText =
                    "SELECT * FROM sqlite_master WHERE type = 'view' AND name = '" + sName + "'";
            else
                command.CommandText =
                    "SELECT * FROM INFORMATION_SCHEMA.VIEWS WHERE TABLE_NAME = '" + sName + "'";
            // Fill runs whatever command the shared adapter holds, so the updated command is
            // assigned first.
            dataAdapter.SelectCommand = command;
            dataSet = new DataSet("views");
            dataAdapter.Fill(dataSet);
            // Any returned row means an object with that name exists.
            if (dataSet.Tables[0].Rows.Count > 0)
                boolResult = true;
        }
        catch (Exception ex)
        {
            // Any failure, including opening the connection, leaves the result false, so callers
            // cannot tell an error from a missing object.
            Console.WriteLine(ex.Message);
        }
        finally
        {
            try
            {
                // Errors while closing are swallowed so they cannot replace the computed result.
                connection.Close();
            }
            catch
            {
            }
        }

        return boolResult;
    }

    public static bool TriggerExists(string sTriggerName)
    {
        var boolResult = false;
        DataSet dataSet = default;

        try
        {
            connection.Open();

            var sName = (sTriggerName ?? string.Empty).Replace("'", "''");
            if (IsSQLite)
                command.CommandText =
                    "SELECT * FROM sqlite_master WHERE type = 'trigger' AND name = '" + sName + "'";
            else
                command.CommandText =
                    "SELECT * FROM sys.objects WHERE type = 'TR' AND name = '" + sName + "'";

            dataAdapter.SelectCommand = command;
            dataSet = new DataSet("trigger");
            dataAdapter.Fill(dataSet);
            if (dataSet.Tables[0].Rows.Count > 0)
                boolResult = true;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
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

        return boolResult;
    }
}
