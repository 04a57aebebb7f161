/*
 * Checks whether the current user may create entries, and deletes rows from the SylaRixData table,
 * either one component by handle and drawing or every row of one model. Each member opens the
 * shared static connection, sets the shared command's text, runs it and closes the connection
 * again, so calls must not overlap on those shared objects. Failures are swallowed and reported as
 * false.
 */
using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        public static bool UserHasCreateAccess
        {
            get
            {
                bool _b = false;
                // SQLite projects skip the query and always grant access.
                if(IsSQLite)
                {
                    return true;
                }

                try
                {
                    try
                    {
                        connection.Open();
                        // COUNT(UserName) counts rows with a non-null UserName, and any nonzero
                        // count grants access.
                        command.CommandText = "SELECT COUNT(UserName) FROM SylaRixData";
                        try
                        {
                            // If the query or the int cast throws, the result stays false.
                            _b = (int)command.ExecuteScalar() != 0;
                        }
                        catch
                        {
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

                return _b;
            }
        }

        private static string SqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal; for
            // example O'Brien becomes O''Brien, and null becomes an empty string.
            return (value ?? string.Empty).Replace("'", "''");
        }

        public static bool DeleteComponentFromProject(string sHandle, string sDrawingID)
        {
            bool b = false;
            try
            {
                try
                {
                    connection.Open();
                    command.CommandText = "DELETE from SylaRixData WHERE Handle='"+SqlLiteral(sHandle)+"' and DrawingID ='"+SqlLiteral(sDrawingID)+"'";
                    try
                    {
                        command.ExecuteNonQuery();
                        // True means only that the statement ran, even if no row matched.
                        b = true;
                    }
                    catch(Exception ex)
                    {
                        // The error is only written to the console, and the method then returns
                        // false.
                        Console.WriteLine(ex.Message);
                    }
                }
                finally
                {
                    try
                    {
                        // Close runs even when Open or the query failed, and its own errors are
                        // ignored so the result is still returned.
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

            return b;
        }
        public static bool DeleteModelFromProject(string sModelID)
        {
            bool b = false;
            try
            {
                try
                {
                    connection.Open();
                    // Removes every row of the given model in one statement, whatever its drawing.
                    command.CommandText = "DELETE from SylaRixData WHERE ModelID_40D97C3E6675='"+SqlLiteral(sModelID)+"'";
                    try
                    {
                        command.ExecuteNonQuery();
                        b = true;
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

            return b;
        }
    }


}
