/*
 * Reads a connection file of Name/Value entries in XML into the shared connection string builder,
 * then sets the shared ConnectionString from it. When integrated security is off, a sign-in dialog
 * gets the user name and builder first. Input that is not XML is used as a data source name
 * instead.
 */
using System;
using System.Xml;
using System.Data.SqlClient;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        public static void ReadProjectDataConnectionFile(string sFileName)
        {
            try
            {
                var _xml = new XmlDocument();
                _xml.Load(sFileName);
                // A null builder, or one of another type, is replaced by an empty
                // SqlConnectionStringBuilder; otherwise earlier settings stay and only keys found
                // in the file overwrite them.
                if (!(ConnectionStringBuilder is SqlConnectionStringBuilder)) ConnectionStringBuilder = new SqlConnectionStringBuilder();

                // Each child needs Name and Value elements; a missing one throws, which the last
                // catch turns into ProjectFileIsNotCorrectVersion. Name matching is case-sensitive
                // and unknown names are skipped.
                for (var _x = 0; _x < _xml.DocumentElement.ChildNodes.Count; _x++)
                {
                    var _datasource = _xml.DocumentElement.ChildNodes[_x];
                    if (_datasource["Name"].InnerText == "DataSource")
                    {
                        ConnectionStringBuilder.DataSource = _datasource["Value"].InnerText;
                    }
                    else if (_datasource["Name"].InnerText == "IntegratedSecurity")
                    {
                        // Case-insensitive: "True" gives true; any other text, such as "yes" or
                        // "1", gives false.
                        ConnectionStringBuilder.IntegratedSecurity = _datasource["Value"].InnerText.ToLower() == "true" ? true : false;
                    }
                    else if (_datasource["Name"].InnerText == "InitialCatalog")
                    {
                        ConnectionStringBuilder.InitialCatalog = _datasource["Value"].InnerText;
                    }
                    else if (_datasource["Name"].InnerText == "PersistSecurityInfo")
                    {
                        ConnectionStringBuilder.PersistSecurityInfo = _datasource["Value"].InnerText.ToLower() == "true";
                    }
                    else if (_datasource["Name"].InnerText == "UserID")
                    {
                        ConnectionStringBuilder.UserID = _datasource["Value"].InnerText;
                    }

                }

                if (!ConnectionStringBuilder.IntegratedSecurity)
                {
                    var _login = new BrasaTro.TalsaVio.Controls.Database.UI.SignIn();
                    _login.UserID = UserName;
                    _login.SqlConnectionBuilder = ConnectionStringBuilder;

                    var _dialog = _login.ShowDialog();
                    if (_dialog.Value)
                    {
                        ConnectionString = _login.SqlConnectionBuilder.ConnectionString;
                    }
                }

                // Runs whether or not the dialog was accepted.
                ConnectionString = (string)ConnectionStringBuilder.ConnectionString;

            }
            catch (XmlException)
            {
                try
                {
                    // Only a parse failure lands here: the file name becomes the data source, with
                    // catalog ProjectDB and integrated security.
                    ConnectionString = "Data Source=" + sFileName + ";Initial Catalog=ProjectDB;Provider=SQLOLEDB.1;Integrated Security=True";
                }
                catch
                {
                    throw new BrasaTro.TalsaVio.AutoCAD.Plant3D.Exceptions.ProjectFileIsNotCorrectVersion();
                }
            }
            catch
            {
                // Any other failure, such as a missing file, is rethrown as this exception without
                // the original.
                throw new BrasaTro.TalsaVio.AutoCAD.Plant3D.Exceptions.ProjectFileIsNotCorrectVersion();
            }
        }

    }
}
