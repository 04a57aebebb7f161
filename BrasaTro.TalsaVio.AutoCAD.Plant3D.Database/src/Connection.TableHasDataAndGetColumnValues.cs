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
                        cfd653b8364bb00024b4f262ae4ef1091.Open();
                        ce0af76c77d780699066d1ab5acdd1579.CommandText = "select count(*) from " + sTableName;
                        cc4d5c79a3adf1946fb1472d89bb7c6a6.SelectCommand = ce0af76c77d780699066d1ab5acdd1579;
                        oDss = new DataSet("QueryResults");
                        cc4d5c79a3adf1946fb1472d89bb7c6a6.Fill(oDss);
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
                        System.Console.WriteLine(ex.Message);
                    }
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
                    cfd653b8364bb00024b4f262ae4ef1091.Open();
                    try
                    {
                        string sSQL = "";
                        string sDistinct =bDistinct ? " distinct " : "";
                        if (string.IsNullOrEmpty(sFilter))
                        {
                            sSQL = "select " + sDistinct + sFieldName + " from " + sTableName;
                        }
                        else
                        {
                            sSQL = "select " + sDistinct + sFieldName + " from " + sTableName + " where " + sFilter;
                        }

                        ce0af76c77d780699066d1ab5acdd1579.CommandText = sSQL;
                        cc4d5c79a3adf1946fb1472d89bb7c6a6.SelectCommand = ce0af76c77d780699066d1ab5acdd1579;
                        DataSet oDss = new DataSet("QueryResults");
                        cc4d5c79a3adf1946fb1472d89bb7c6a6.Fill(oDss);
                        char[] charsToTrim = { ' ' };

                        foreach (DataRow oRow in oDss.Tables[0].Rows)
                        {
                            scRetval.Add(oRow[0].ToString().Trim(charsToTrim));
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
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
            }
            catch {

            }

            return scRetval;
        }



    }
}
