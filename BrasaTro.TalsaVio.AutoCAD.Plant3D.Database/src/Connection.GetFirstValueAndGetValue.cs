using System;
using System.Linq;

using System.Data;
using System.Data.SQLite;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        /// <summary>
        /// Gets the first value from the database.
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sFieldName">Field name</param>
        /// <param name="sFilter">SQL conditions</param>
	    public static string GetFirstValue(string sTableName, string sFieldName, string sFilter)
	    {
            string sValue = "";

		    try
		    {
			    //Abrir Conexao com a base de dados
			    connection.Open();

			    command.CommandText = "SELECT " + sFieldName + " FROM " + sTableName + sFilter;

			    dataAdapter.SelectCommand = command;

                System.Console.WriteLine(command.CommandText);

                DataSet dataSet = new DataSet("seleceDataSet");

                dataAdapter.Fill(dataSet);

                if (dataSet.Tables[0].Rows.Count == 0)
                    return null;

                char[] trim = { ' ' };

                sValue = dataSet.Tables[0].Rows[0][0].ToString().TrimEnd(trim);
		    }
		    catch( Exception ex)
		    {
			     sValue = "";
                 System.Console.WriteLine(ex.Message);
		    }
		    finally
		    {
			    //Fechar Conexao com a base de dados
			    try
			    {
				    connection.Close();
			    }
			    catch
			    {
			    }
		    }
		
		    return sValue;
	    }
        
        /// <summary>
        /// Gets the value from the database.
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <param name="sFieldName">Field name</param>
        /// <param name="sFilter">SQL conditions</param>
	    public static string GetValue(string sTableName, string sFieldName, string sFilter)
	    {
            string sValue = "";
            
		    try
		    {
			    //Abrir Conexao com a base de dados
			    connection.Open();

                command.CommandText = "SELECT " + sFieldName + " FROM " + sTableName + sFilter;

			    dataAdapter.SelectCommand = command;

                System.Console.WriteLine(command.CommandText);

                DataSet dataSet = new DataSet("seleceDataSet");

                dataAdapter.Fill(dataSet);

                if (dataSet.Tables[0].Rows.Count == 0)
                    return null;
                
                char[] trim = { ' ' };

                sValue =  dataSet.Tables[0].Rows[0][0].ToString().TrimEnd(trim);
		    }
		    catch( Exception ex)
		    {
                
			    sValue = "";

                System.Console.WriteLine(ex.Message);
		    }
		    finally
		    {
			    //Fechar Conexao com a base de dados
			    try
			    {
				    connection.Close();
			    }
			    catch
			    {
			    }
		    }

		    return sValue;
	    }
    }
}
