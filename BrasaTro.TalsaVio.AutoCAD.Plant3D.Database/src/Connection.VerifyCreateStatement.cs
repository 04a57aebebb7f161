using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Windows;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        public static List<string> VerifyCreateStatement(string sSqlScript)
        {
            var rslt = new List<string>();
            // Import Table script to database
            try
            {
                try
                {
                    // Create connection to DB prior to execute of script
                    connection.Open();
                    try
                    {
                        // Split script on GO command
                        string[] commandSet = System.Text.RegularExpressions.Regex.Split(sSqlScript, @"^[ \t]*GO[ \t]*\r?$", System.Text.RegularExpressions.RegexOptions.Multiline);
                        // For all entries in the commandSet extracted

                        int x = 0;
                        string batch = "";
                        for (x = 0; x < commandSet.Length; x++)
                        {

                            batch = commandSet[x];
                            try
                            { // Create an SqlCommand with out contained with USING to support VS2005
                                var cmdFK = new SqlCommand("SELECT ROW_NUMBER() OVER(ORDER BY ORDINAL_POSITION)  AS unique_id, CASE COLUMN_DEFAULT  WHEN NULL THEN cast('nu''ll'  as nvarchar(15))  ELSE COLUMN_DEFAULT  END AS default_text FROM INFORMATION_SCHEMA.COLUMNS;  ", connection);
                                cmdFK.CommandTimeout = 6000;
                                // This query runs before every batch, and ExecuteNonQuery discards
                                // its rows.
                                cmdFK.ExecuteNonQuery();

                                command.CommandText = batch;

                                // A batch starting with this exact text is not run; the shared
                                // command object is disposed instead.
                                if (batch.StartsWith("INSERT CASCADE FOR FOREIGN KeyS"))
                                {
                                    command.Dispose();
                                }
                                else
                                {
                                    command.ExecuteNonQuery();
                                }
                            }
                            catch (SqlException sqlError)
                            {
                                // Only SqlException messages are collected; any other exception
                                // ends the whole loop through the outer catch.
                                rslt.Add(sqlError.Message);
                            }
                            finally
                            { //TEST Create command
                                // This runs after every batch, even a failed one, and an exception
                                // thrown here is not caught by the SqlException handler.
                                var cmdExe = new SqlCommand("SELECT 10 AS DBColumnCommon", connection);
                                cmdExe.CommandTimeout = 6000;
                                cmdExe.ExecuteNonQuery();

                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                finally
                {
                    // Close failures are ignored so that the collected messages are still
                    // returned.
                    try
                    {
                        connection.Close();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // An opening or set-up failure is returned as an error, so the script is not
                // taken as verified.
                rslt.Add(ex.Message);
            }

            //exit control
            return rslt;
        }
    }
}
