/*
 * Runs SQL scripts batch by batch and inserts single rows, using the connection and command fields
 * shared across the partial Connection class. RunCreateStatement accepts either a script file path
 * or script text, splits it on GO lines and executes each batch, then closes the connection.
 * WriteToDatabase builds one INSERT text and executes it the same way. Both log and rethrow any
 * exception that escapes their inner handlers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        public static bool RunCreateStatement(string sSqlScript)
        {
            try
            {
                bool success = false;
                string Results = "";

                try
                {

                    connection.Open();



                    try
                    {
                        string[] strAry = default;
                        try
                        {
                            // The pattern matches a line holding only GO, with optional spaces,
                            // tabs or a trailing carriage return; Multiline makes ^ and $ match at
                            // each line, so "CREATE TABLE A(x int)\nGO\nCREATE TABLE B(y int)"
                            // yields two batches.
                            strAry = System.Text.RegularExpressions.Regex.Split(System.IO.File.ReadAllText(sSqlScript), @"^[ \t]*GO[ \t]*\r?$", System.Text.RegularExpressions.RegexOptions.Multiline);
                        }
                        catch
                        {
                            // If reading the file throws, for example because the argument is
                            // script text rather than a path, the argument itself is split.
                            strAry = System.Text.RegularExpressions.Regex.Split(sSqlScript, @"^[ \t]*GO[ \t]*\r?$", System.Text.RegularExpressions.RegexOptions.Multiline);
                        }

                        foreach (string strg in strAry)
                        {
                            try
                            {
                                // The match is a case-sensitive substring test, so any batch
                                // containing TRIGGER is skipped once mapper_tas_for_dwg exists.
                                if (strg.Contains("TRIGGER") && TriggerExists("mapper_tas_for_dwg"))
                                    continue;

                                // SQLite does not accept the IDENTITY(1,1) column syntax, so it is
                                // removed before execution.
                                if (IsSQLite)
                                    command.CommandText = strg.Replace("IDENTITY(1,1)", "");
                                else
                                    command.CommandText = strg;

                                // Reopens the connection if it was closed between batches, so each
                                // batch runs on an open connection.
                                if (connection.State == ConnectionState.Closed)
                                {
                                    connection.Open();
                                }
                                command.ExecuteNonQuery();
                            }
                            catch (SqlException e)
                            {
                                // Each SqlException message is appended with blank-line
                                // separators; other exceptions are ignored, and the loop moves to
                                // the next batch in both cases.
                                Results = Results + Environment.NewLine + e.Message + Environment.NewLine + Environment.NewLine;
                            }
                            catch (Exception)
                            {

                            }
                        }

                        // Set once the loop ends, even when some batches failed.
                        success = true;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                    finally
                    {
                        try
                        {
                            connection.Close();
                        }
                        catch { }
                    }
                    try
                    {
                        if (Results != "")
                        {
                            throw new Exceptions.SqlStatementFailed() { Results = Results };
                        }
                    }
                    catch (Exceptions.SqlStatementFailed) { }
                    catch { }
                }
                catch
                {
                }



                return success;
            }
            catch (Exception ex) { Log.Critical(ex, sSqlScript); throw; }
        }

        public static bool WriteToDatabase(string sTableName, string Fields, string sValues)
        {



            try
            {
                bool success = false;

                try
                {




                    connection.Open();


                    // Closing brackets in the table name are doubled so it stays quoted; Fields
                    // and sValues are inserted as given, and sValues must supply the closing
                    // parenthesis.
                    command.CommandText = "INSERT INTO [" + sTableName.Replace("]", "]]") + "] (" + Fields + ") VALUES (" + sValues;
                    try
                    {
                        command.ExecuteNonQuery();
                        // True only when the insert executes without throwing.
                        success = true;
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
                            connection.Close();
                        }
                        catch { }
                    }

                }
                catch
                {
                }



                return success;
            }
            catch (Exception e) { Log.Critical(e, sTableName, Fields, sValues); throw; }
        }
    }

}
