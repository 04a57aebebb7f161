/*
 * Keeps one process-wide database connection, command and data adapter, and rebuilds them whenever
 * a different connection string is assigned. The ConnectionString setter decides whether the
 * string targets SQLite or SQL Server, creates the matching provider objects and stores them in
 * shared dynamic fields. For SQL Server strings without integrated security, it first tries to
 * open a test connection, and if that fails it gets a replacement string from LoginToDatabase and
 * assigns it back through the same setter. The other properties are plain static values shared by
 * all callers.
 */
using System;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    public static partial class Connection
    {
        /// <summary>
        /// Declared dynamic so the same field can hold either a SQLite or a SqlClient object, and
        /// member calls on it resolve at run time against whichever provider was built last.
        /// </summary>
        static dynamic connection;
        static dynamic command;
        static dynamic dataAdapter;
        
        static dynamic connectionStringBuilder;

        private static String connectionString = "";
        public static String CurrentSqlStatement
        {
            // This throws if read before a connection string has been built, because the command
            // is created only in the setter.
            get{return command.CommandText;}
        }

        static bool isInitializing;
        public static bool IsInitializing
        {
            get { return isInitializing; }
            set { isInitializing = value; }
        }

        /// <summary>
        /// The ConnectionString setter writes this, but callers can also set it directly, and doing
        /// so does not rebuild the provider objects.
        /// </summary>
        static bool isSQLite;
        public static bool IsSQLite
        {
            get { return isSQLite; }
            set { isSQLite = value; }
        }

        static bool connectionChanged = false;
        public static bool ConnectionChanged
        {
            get { return connectionChanged; }
            set { connectionChanged = value; }
        }

        static bool useIntegratedSecurity;
        public static bool UseIntegratedSecurity
        {
            get { return useIntegratedSecurity; }
            set { useIntegratedSecurity = value; }
        }

        static String userName;
        public static String UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        static String password;
        public static String Password
        {
            get { return password; }
            set { password = value; }
        }

        static bool usePlant3d;
        public static bool UsePlant3d
        {
            get { return usePlant3d; }
            set { usePlant3d = value; }
        }
        static String databaseName;
        public static String DatabaseName
        {
            get { return databaseName; }
            set { databaseName = value; }
        }

        static String serverName;
        public static String ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        static String databaseDriver;
        public static String DatabaseDriver
        {
            get { return databaseDriver; }
            set { databaseDriver = value; }
        }

        public static String ConnectionString
        {
            get { return connectionString; }
            set
            {
                try
                {
                    // Assigning the current string again does nothing, so it neither rebuilds the
                    // objects nor repeats the login check.
                    if (connectionString != value)
                    {
                        // The string is stored before anything can fail, so the property returns
                        // the new string even when the catch clears the objects, and assigning
                        // that same string again is skipped.
                        connectionString = value;
                        // A Data Source without any SQL Server keyword counts as SQLite; keys ignore case.
                        var keys = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = value };
                        // For example, "Data Source=plant.db" counts as SQLite, while "Data
                        // Source=srv;Initial Catalog=P3D" counts as SQL Server because of Initial
                        // Catalog.
                        IsSQLite = keys.ContainsKey("Data Source") && !Array.Exists(new[] { "Initial Catalog", "Database", "Server", "Integrated Security", "Trusted_Connection", "User ID" }, keys.ContainsKey);

                        if (IsSQLite)
                        {
                            ConnectionStringBuilder = new SQLiteConnectionStringBuilder();
                            ConnectionStringBuilder.ConnectionString = connectionString;
                            // In this branch the connection is created but never opened or tested,
                            // unlike the SQL Server branch.
                            SQLiteConnection sqliteConnection = new SQLiteConnection(value);
                            System.Data.SQLite.SQLiteCommand sqliteCommand = new SQLiteCommand();
                            SQLiteDataAdapter sqliteDataAdapter = new SQLiteDataAdapter();
                            sqliteCommand.Connection = sqliteConnection;
                            connection = sqliteConnection;
                            command = sqliteCommand;
                            dataAdapter = sqliteDataAdapter;
                        }
                        else
                        {
                            ConnectionStringBuilder = new SqlConnectionStringBuilder();
                            ConnectionStringBuilder.ConnectionString = connectionString;

                            // With integrated security there is no test open, and the string is
                            // used exactly as given.
                            if (!ConnectionStringBuilder.IntegratedSecurity)
                            {
                                bool exception = false;
                                try
                                {
                                    SqlConnection testConnection = new SqlConnection(connectionString);
                                    testConnection.Open();
                                    exception = false;
                                }
                                catch
                                {
                                    // Any failure, such as a wrong password or a server that
                                    // cannot be reached, leads to the login prompt.
                                    exception = true;
                                }

                                if (exception)
                                {
                                    // This assignment runs the whole setter again with the
                                    // returned string. That run builds objects of its own and can
                                    // prompt again if the new string also fails to open.
                                    ConnectionString = LoginToDatabase();
                                }
                            }

                            // This reads the property rather than value, so after a login prompt
                            // the objects are built from the replacement string.
                            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
                            System.Data.SqlClient.SqlCommand sqlCommand = new SqlCommand();
                            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
                            sqlCommand.Connection = sqlConnection;
                            connection = sqlConnection;
                            command = sqlCommand;
                            dataAdapter = sqlDataAdapter;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A string that cannot be built leaves no connection, so later calls fail
                    // rather than run against the previous database.
                    Console.WriteLine(ex.Message);
                    connection = command = dataAdapter = null;
                }
            }
        }
    }
}
