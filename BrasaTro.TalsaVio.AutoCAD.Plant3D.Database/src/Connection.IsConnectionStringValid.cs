/*
 * Checks whether the shared connection can be opened and, when a Plant 3D project database file
 * can't be found, lets the user browse for it and tries again. The IsConnectionStringValid getter
 * opens the connection. If a SQLite failure mentions CmsDB, it swaps the Data Source part of the
 * connection string for the file the user picks. It closes the connection in a finally block and
 * then calls itself to test the new string. ConnectionStringBuilder only exposes the stored
 * builder value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.SQLite;
using BrasaTro.TalsaVio.AutoCAD.Plant3D;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Database
{
    static public partial class Connection
    {
        /// <summary>
        /// Returns true only when Open succeeds, either at once or on a retry after a new file was
        /// picked. These cases return false without an exception: errors not mentioning CmsDB,
        /// errors while initializing, and a cancelled dialog. Declining the prompt rethrows the
        /// original SQLite error after the connection is closed.
        /// </summary>
        public static bool IsConnectionStringValid
        {
            get
            {
                bool result = default;
                bool retryConnection = default;
                SQLiteException SQ_Exeption = default, sqError = default;
                bool isError = default;
                dynamic isProjectConnection = default;
                string[] settings = default;
                string dataSourceKey = default, projectFile = default;
                string[] keyAndValue = default;
                string chosenFile = default;

                try
                {
                    try
                    {
                        try
                        {
                            connection.Open();
                            result = true;
                        }
                        catch (SQLiteException sqLiteError)
                        {
                            sqError = sqLiteError;
                            // While IsInitializing is set, failures are not shown to the user and
                            // the getter just returns false.
                            if (!IsInitializing)
                            {
                                isError = sqError.Message.Contains("CmsDB");
                                if (isError)
                                {
                                    isProjectConnection = connection.ConnectionString.Contains("CmsDB");
                                    // The error only counts as a missing project file if the
                                    // connection string itself names CmsDB or an .sdb file.
                                    isError = isProjectConnection || connection.ConnectionString.Contains(".sdb");
                                }

                                if (isError)
                                {
                                    if (MessageBox.Show("TalsaVio AutoCAD Plant3D konnte das aktuelle Projekt nicht finden. ... Das kann passieren, da TalsaVio keine beweglichen Dateien unterstützt." + Environment.NewLine +
                                          "Bitte suchen Sie auf die Dateien", "Finden mit TalsaVio.dll", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                                    {
                                        // For example, "Data Source=old.sdb;Version=3" gives the
                                        // key "Data Source=" and the path "old.sdb". The key is
                                        // matched without regard to case.
                                        settings = connection.ConnectionString.Split(';');

                                        dataSourceKey = "";
                                        projectFile = "";
                                        foreach (string setting in settings)
                                        {
                                            if (setting.ToLower ().StartsWith("data source"))
                                            {
                                                keyAndValue = setting.Split('=');
                                                {
                                                    // The prefix "Data Source=" sits in front of the
                                                    // chosen path, which replaces the old one and keeps
                                                    // the other settings. The old path becomes the
                                                    // starting point for browsing.
                                                    dataSourceKey = keyAndValue[0] + "=";
                                                    projectFile = keyAndValue[1];
                                                };

                                                break;
                                            }
                                        };

                                        // Without UsePlant3d no dialog is shown and no retry
                                        // happens, so the getter returns false.
                                        if (UsePlant3d)
                                        {
                                            chosenFile = openFileDialogUI(projectFile, "Projekts", "CmsDB.sdb", "Database files (*.sdb)|*.sdb", 0);

                                            if (!string.IsNullOrEmpty(chosenFile))
                                            {
                                                connection.ConnectionString = ((string)connection.ConnectionString).Replace(dataSourceKey + projectFile, dataSourceKey + chosenFile);
                                            }
                                            else
                                            {
                                                // Cancelling the dialog rethrows the error here. The
                                                // surrounding catch only writes its message to the
                                                // console, so the caller gets false rather than an
                                                // exception.
                                                throw sqError;
                                            }

                                            // The retry happens in the finally block, after the
                                            // connection has been closed.
                                            retryConnection = true;
                                        }
                                    }
                                    else
                                    {
                                        // Kept so it can be rethrown at the end of the getter,
                                        // once the connection is closed.
                                        SQ_Exeption = sqError;
                                    }
                                }
                            }
                        }
                        catch (Exception sq_Exeption)
                        {
                            Console.WriteLine(sq_Exeption.Message);
                        }
                    }
                    finally
                    {
                        try
                        {
                            connection.Close();

                            if (retryConnection)
                            {
                                // The recursive call tests the rewritten string. If it fails
                                // again, the user is asked again, so this repeats until the
                                // connection opens, the dialog is cancelled or the prompt is
                                // declined.
                                result = IsConnectionStringValid;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }

                // Only a declined prompt sets this, so that case reaches the caller as the
                // original SQLite exception.
                if (SQ_Exeption != null)
                {
                    throw SQ_Exeption;
                }

                return result;
            }

        }

        /// <summary>
        /// The setter only stores the value in connectionStringBuilder. Nothing here applies it to
        /// the connection.
        /// </summary>
        public static dynamic ConnectionStringBuilder
        {
            get
            {
                return connectionStringBuilder;
            }

            set
            {
                connectionStringBuilder = value;
            }
        }
    }
}
