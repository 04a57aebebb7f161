using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        #region General Properties

        #region Extended Functions

        /// <summary>
        /// <para>Description: Export the data received for a generic SQL Statement as a CSV.</para>
        /// <para>Repository: TalsaVio_AutoCad_Plant3D_Database</para>
        /// </summary>
        /// <remarks>
        /// <para>Version: 1.0.0.0</para>
        /// <para>Date Created: 2024-12-18</para>
        /// <para>Last Modify: 2024-12-18
        ///   <list type="bullet">
        ///   <listheader><term>Date</term><description>Description</description></listheader>
        ///   <item><term>2024-12-18</term><description>First creation of the procedure</description></item>
        ///   </list>
        /// </para>
        /// </remarks>
        /// <param name="sSqlStatement">System.string:(in,required) Required parameter to pass the SQL Statement which will be run.</param>
        /// <param name="sFileName">System.string:(in,required) Required parameter to pass the file name where the data is going to be written.</param>
        /// <returns>System.Boolean: true if the processed is completed without errors, otherwise false.</returns>
        public static bool ExportToCsvFile(string sSqlStatement, string sFileName)
        {
            bool functionReturnValue = false;

            try
            {
                functionReturnValue = false;

                if (Connection.IsSQLite)
                {
                    Connection.connection.Open();

                    Connection.command.CommandText = sSqlStatement + @" ATTACH DATABASE '" + (sFileName ?? "").Replace("'", "''") + @"' AS pipedb;";
                    Connection.dataAdapter.SelectCommand = Connection.command;

                    Console.WriteLine(Connection.command.CommandText);
                    Connection.command.ExecuteScalar();

                    functionReturnValue = true;
                }
                else
                {
                    Connection.connection.Open();

                    if (Connection.ConnectionStringBuilder.IntegratedSecurity)
                    {
                        Connection.command.CommandText = "" + Connection.ConnectionStringBuilder.DataSource + "" + Connection.ConnectionStringBuilder.InitialCatalog + "" + sSqlStatement + "" + sFileName;
                    }
                    else
                    {
                        Connection.command.CommandText = "" + Connection.ConnectionStringBuilder.DataSource + "" + Connection.ConnectionStringBuilder.InitialCatalog + "" + Connection.ConnectionStringBuilder.UserID + "" + Connection.ConnectionStringBuilder.Password + "" + sSqlStatement + "" + sFileName;
                    }

                    Connection.dataAdapter.SelectCommand = Connection.command;

                    Console.WriteLine(sSqlStatement);
                    Connection.command.ExecuteScalar();

                    functionReturnValue = true;
                }
            }
            catch (System.Data.SqlClient.SqlException exc_sql)
            {
                throw exc_sql;
            }
            catch (System.Data.SQLite.SQLiteException exc_sql)
            {
                throw exc_sql;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
            finally
            {
                try
                {
                    Connection.connection.Close();
                }
                catch
                {
                }
            }

            return functionReturnValue;
        }

        #endregion

        #endregion
    }
}
