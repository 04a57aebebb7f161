using System;
using System.Data;
using System.Collections.Generic;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
   public static partial class Connection
   {
      /// <summary>
      /// View alle Addin views
      /// </summary>
      /// <returns>list met alle view namen</returns>
      public static List<string> ShowAddinViews()
      {
         List<string> list = null;
         DataSet dsView = null;
         char[] removeChars = null;
         int i = 0;

         try
         {
            // List object met view namen
            list = new List<string>();

            // verbinding maken
            connection.Open();

            if (IsSQLite)
            {
               command.CommandText = "PRAGMA table_list";
            }
            else
            {
               // sql selectie string
               command.CommandText = "SELECT TABLE_NAME FROM SYS.Views";
            }

            // The command and adapter are shared, so the command text must be set on every call
            // before Fill.
            dataAdapter.SelectCommand = command;
            Console.WriteLine(command.CommandText);
            dsView = new DataSet("dsView");
            dataAdapter.Fill(dsView);

            // spaties verwijderen
            removeChars = new char[] { ' ' };
            for (i = 0; i < dsView.Tables[0].Rows.Count; i++)
            {
               // The name column is kept (PRAGMA table_list puts the schema first), and only trailing
               // spaces are cut, so names padded by the server come back bare while tabs or leading spaces stay.
               list.Add(dsView.Tables[0].Rows[i][IsSQLite ? 1 : 0].ToString().TrimEnd(removeChars));
            }
         }
         catch (Exception ex)
         {
            // Errors are only written to the console and not rethrown, so an empty list can mean
            // either no views or a failed query.
            Console.WriteLine(ex.Message);

         }
         finally
         {
            // verbreking
            try
            {
               // Close sits in its own try so a failing close cannot hide the result, and it runs
               // even when Open threw.
               connection.Close();
            }
            catch
            {
            }
         }

         // terug gave list
         return list;
      }

      /// <summary>
      /// alle views
      /// </summary>
      /// <returns></returns>
      public static List<string> ShowAllViews()
      {
         List<string> list = null;
         DataSet dsView = null;
         char[] removeChars = null;
         int i = 0;

         try
         {
            // List object met view namen
            list = new List<string>();

            connection.Open();

            if (IsSQLite)
            {
               // Only the name column is read, and ORDER BY 1 sorts by name.
               command.CommandText = "SELECT name, type FROM sqlite_master WHERE type in ('table','view') ORDER BY 1";
            }
            else
            {
               command.CommandText = "SELECT TABLE_NAME FROM SYS.Objects ORDER BY TABLE_NAME";
            }
            dataAdapter.SelectCommand = command;
            Console.WriteLine(command.CommandText);
            dsView = new DataSet("dsView");
            dataAdapter.Fill(dsView);

            // spaties verwijderen
            removeChars = new char[] { ' ' };
            for (i = 0; i < dsView.Tables[0].Rows.Count; i++)
            {
               list.Add(dsView.Tables[0].Rows[i][0].ToString().TrimEnd(removeChars));
            }
         }
         catch (Exception ex)
         {
            Console.WriteLine(ex.Message);

         }
         finally
         {
            // verbreking
            try
            {
               connection.Close();
            }
            catch
            {
            }
         }

         // terug gave list
         return list;
      }
   }
}
