using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        /// <summary>
        /// Runs the statement on the shared connection and returns the rows as a view, or null when
        /// no view was built; the connection is opened and closed on each call.
        /// </summary>
        public static DataView ExecuteQuery(string sSqlStatement)
        {
            try
            {
                DataView dv = null;

                try
                {
                    connection.Open();

                    command.CommandText = sSqlStatement;
                    dataAdapter.SelectCommand = command;
                    Console.WriteLine(command.CommandText);

                    DataSet ds = new DataSet("dataset");

                    if (IsSQLite)
                    {
                        System.Data.SQLite.SQLiteDataReader dr = command.ExecuteReader();
                        
                        // Create a new DataTable.
                        DataTable dt = new DataTable("table");

                        try
                        {
                            // Build the schema of the DataTable from the reader.
                            for (int fld = 0; fld < dr.FieldCount; fld++)
                            {
                                DataColumn col = new DataColumn(dr.GetName(fld), dr.GetFieldType(fld));
                                switch (col.DataType.ToString())
                                {
                                    // Guid columns are typed as string, so Guid values are stored
                                    // in the table as text.
                                    case "System.Guid":
                                        col.DataType = typeof(string);
                                        break;
                                }
                                // "blob" columns hold the text decoded below, so they are typed as string.
                                if (dr.GetName(fld).ToLower().Contains("blob"))
                                    col.DataType = typeof(string);
                                dt.Columns.Add(col);
                            }

                            while (dr.Read())
                            {
                                DataRow newRow = dt.NewRow();
                                for (int fld = 0; fld < dr.FieldCount; fld++)
                                {
                                    // Columns whose name contains "blob" in any case are read as
                                    // byte arrays and decoded with the system default code page,
                                    // so the cell holds text. A null stays null.
                                    if (!dr.GetName(fld).ToLower().Contains("blob") || dr.IsDBNull(fld))
                                    {
                                        newRow[fld] = dr.GetValue(dr.GetOrdinal(dr.GetName(fld)));
                                        continue;
                                    }

                                    byte[] strBlock = (byte[])dr.GetValue(dr.GetOrdinal(dr.GetName(fld)));
                                    string strResult = System.Text.Encoding.Default.GetString(strBlock);
                                    newRow[fld] = strResult;
                                }

                                // Add the row to the DataTable.
                                dt.Rows.Add(newRow);
                            }

                            dv = dt.DefaultView;

                        }
                        catch
                        {
                            // An error while reading goes on to the handlers below, so a database
                            // error reaches the caller rather than passing for an empty result.
                            throw;
                        }
                        finally
                        {
                            // The shared command takes no new text while a reader stays open.
                            dr.Close();
                        }

                    }

                    else
                    {
                        dataAdapter.Fill(ds);
                        // On the server path an empty result returns null, while the SQLite path
                        // returns an empty view.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            dv = ds.Tables[0].AsDataView();
                        }

                    }

                }
                catch (SqlException ex)
                {
                    // Database errors propagate to the caller; any other error is only written to
                    // the console and the method returns null.
                    throw ex;
                }
                catch (SQLiteException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    // Errors from Close are ignored so they do not replace the result or the
                    // exception already being raised.
                    try
                    {
                        connection.Close();
                    }
                    catch
                    {
                    }
                }

                return dv;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
