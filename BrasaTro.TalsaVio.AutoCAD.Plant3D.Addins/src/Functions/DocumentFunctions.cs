/*
 * Holds process-wide static state and helpers for the active Plant 3D drawing: an initialization
 * flag, a saving flag, a save counter and a shared ComponentRegistry. Read-only properties query
 * the Plant 3D project API for the project name, the piping database server and name, a connection
 * string with stored credentials applied, the project file and the drawing's project part type.
 * SaveData is the main path: it rebuilds the registry, checks the license, then lets the registry
 * initialize and write model data to the project, turning most errors into command-line messages.
 * Members that read the registry need Initialize, SyncModels or SaveData to have run first.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.ComponentModel;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Components;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Exceptions;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions
{
    internal static class DocumentFunctions
    {
        /// <summary>
        /// Shared registry for the save, sync and array members; null until Initialize, SyncModels
        /// or SaveData creates one, and SyncModels and SaveData replace it with a new instance on
        /// every call.
        /// </summary>
        private static ComponentRegistry _ComponentRegistry = null;
        private static bool _InitializationComplete   = false;
        private static bool _LicenseInitializationFailed = false;
        private static string _LicenseInformation;
        /// <summary>
        /// Keeps SaveData from starting a second save while one is running; set at the start of a
        /// save and reset on the normal, unauthorized and SQLite error paths.
        /// </summary>
        private static bool _IsSaving = false;
        /// <summary>
        /// Backing count for SaveCount; SaveRequired is true only while it is zero.
        /// </summary>
        private static int _SavesCount = 0;

        internal static bool InitializationComplete
        {
            get { return _InitializationComplete; }
            set { _InitializationComplete = value; }
        }

        internal static bool LicenseInitializationFailed
        {
            get { return _LicenseInitializationFailed ; }
            set { _LicenseInitializationFailed = value; }
        }

        internal static string LicenseInformation
        {
            get { return _LicenseInformation; }
            set { _LicenseInformation = value; }
        }

        internal static bool IsSaving
        {
            get { return _IsSaving; }
            set { _IsSaving = value; }
        }

        internal static bool ModelHasArrayObjects
        {
            // Throws NullReferenceException if read before the registry has been created.
            get { return _ComponentRegistry.ModelHasAssocArrays;  }
        }

        /// <summary>
        /// Creates the registry once; later calls keep the existing instance, unlike SyncModels and
        /// SaveData, which always build a new one.
        /// </summary>
        internal static void Initialize()
        {
			// Only initialize if it is not already the case
			if (_ComponentRegistry == null)
			{
				_ComponentRegistry = new ComponentRegistry(true);
			}
        }

        internal static bool SaveRequired
        {
            // Any nonzero count, including a negative one, makes SaveData skip unless it is
            // forced.
            get { return SaveCount == 0; }
        }

        internal static string ProjectName
        {
            get
            {
                Autodesk.ProcessPower.ProjectManager.Project prj = Autodesk.ProcessPower.ProjectManager.PnPProjectUtils.GetProjectPartForCurrentDocument();
                // Falls back to the literal "Isometric" when the current document's project has a
                // null or empty name.
                if (!String.IsNullOrEmpty(prj.ProjectName))
                {
                    return prj.ProjectName;
                }
                else
                {
                    return "Isometric";
                }
            }
        }

        internal static string DatabaseName
        {
            get
            {
                // DbName is split on backslashes; e.g. "SRV\PlantDb" gives "PlantDb" here and
                // "SRV" from ServerName. With no backslash, index 1 raises
                // IndexOutOfRangeException.
                return ((Autodesk.ProcessPower.P3dProjectParts.PipingProject)Autodesk.ProcessPower.PlantInstance.PlantApplication.CurrentProject.ProjectParts["Piping"])
                                            .DataLinksManager3d.ProjectPartsRepository.Database.DBEngine.DbName.Split('\\')[1];
            }
        }

        internal static string ServerName
        {
            get
            {
                // Takes the text before the first backslash of DbName; with no backslash the whole
                // name is returned.
                return ((Autodesk.ProcessPower.P3dProjectParts.PipingProject)Autodesk.ProcessPower.PlantInstance.PlantApplication.CurrentProject.ProjectParts["Piping"])
                                            .DataLinksManager3d.ProjectPartsRepository.Database.DBEngine.DbName.Split('\\')[0];
            }
        }

        internal static string ConnectionString
        {
            get
            {
                Autodesk.ProcessPower.DataObjects.PnPDatabase pnpdb = ((Autodesk.ProcessPower.P3dProjectParts.PipingProject)Autodesk.ProcessPower.PlantInstance.PlantApplication.CurrentProject.ProjectParts["Piping"])
                                            .DataLinksManager3d.ProjectPartsRepository.Database;

                // Connection strings containing SQLEXPRESS are returned unchanged, without
                // applying stored credentials.
                if (!pnpdb.DBEngine.Connection.ConnectionString.Contains("SQLEXPRESS"))
                {
                    try
                    {
                        // Any parse or assignment error lands in the empty catch, and the original
                        // connection string is returned instead.
                        SqlConnectionStringBuilder oCSB = new SqlConnectionStringBuilder(pnpdb.DBEngine.Connection.ConnectionString);
                        // With integrated security the original string is kept; otherwise the
                        // stored user name replaces the one in the string when non-empty, the
                        // stored password is applied when set, and the rebuilt string is returned.
                        if (!oCSB.IntegratedSecurity)
                        {
                            if (!String.IsNullOrEmpty(Settings.Default.UserID))
                            {
                                oCSB.UserID = Settings.Default.UserID;
                            }
                            if (Settings.Default.Password != null)
                            {
                                oCSB.Password = BrasaTro.TalsaVio.Controls.Database.Security.Security.ConvertToUnsecureString(Settings.Default.Password);
                            }
                            return oCSB.ConnectionString;
                        }
                    }
                    catch
                    {
                    }
                }
				return pnpdb.DBEngine.Connection.ConnectionString;
			}
        }

        internal static string Plant3DProjectFile
        {
            get
            {
                System.IO.FileInfo activeDocument = new System.IO.FileInfo(Autodesk.ProcessPower.PlantInstance.PlantApplication.CurrentProject.FileName);
                // The lookup key is the project file's folder, a backslash, the drawing's project
                // part type and an asterisk, e.g. folder C:\Proj and type Piping give
                // "C:\Proj\Piping*"; the matching data links manager's Name is returned.
                string sSearchPattern = Autodesk.ProcessPower.ProjectManager.PnPProjectUtils.GetProjectPartTypeFromDrawingFile(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase)+"*";
                return Autodesk.ProcessPower.PlantInstance.PlantApplication.CurrentProject.DataLinksManagers[activeDocument.DirectoryName+@"\" + sSearchPattern].Name;
            }
        }

        internal static string ModelType
        {
            get
            {
                string sProjectPartType = "";
                // Returns an empty string when the part type lookup throws; both catch blocks do
                // the same.
                try
                {
                    sProjectPartType = Autodesk.ProcessPower.ProjectManager.PnPProjectUtils.GetProjectPartTypeFromDrawingFile(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
                }
                catch(Autodesk.AutoCAD.Runtime.Exception )
                {
                    sProjectPartType = "";
                }
                catch (System.Exception)
                {
                    sProjectPartType = "";
                }
                return sProjectPartType;
            }
        }

        internal static string PlantModelType
        {
            get
            {
                string sProjectPartType = "";
                // Same lookup as ModelType with a single catch for any exception, so every failure
                // yields an empty string.
                try
                {
                    sProjectPartType = Autodesk.ProcessPower.ProjectManager.PnPProjectUtils.GetProjectPartTypeFromDrawingFile(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase);
                }
                catch
                {
                    sProjectPartType = "";
                }
                return sProjectPartType;
            }
        }

        internal static bool IsPipingModel
        {
            get
            {
                bool bIsPipingModel = false;
                try
                {
                    // True only when the part type equals "Piping" exactly (case-sensitive); any
                    // exception yields false.
                    bIsPipingModel = (Autodesk.ProcessPower.ProjectManager.PnPProjectUtils
                                      .GetProjectPartTypeFromDrawingFile(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase) == "Piping");
                }
                catch
                {
                    bIsPipingModel = false;
                }
                return bIsPipingModel;
            }
        }

        internal static int SaveCount
        {
            get
            {
                return _SavesCount;
            }
            set
            {
                _SavesCount = value;
            }
        }

        internal static void SyncModels()
        {
            // A fresh registry is built before syncing, so no state from an earlier registry is
            // carried over.
            _ComponentRegistry = new ComponentRegistry(true);
            _ComponentRegistry.SyncModels();
        }

        /// <summary>
        /// Runs when forced, or when SaveRequired holds and no save is in progress; otherwise it
        /// returns at once. bForceSave also changes the activity label passed to the registry from
        /// "Saving Model" to "Syncing Model".
        /// </summary>
        internal static void SaveData(bool bForceSave)
        {
            string sActivity = "";

            if (bForceSave || (SaveRequired && !IsSaving))
            {
                try
                {
                    IsSaving = true;
                    sActivity = "Saving Model";
                    if (bForceSave)
                    {
                        sActivity = "Syncing Model";
                    }

                    // The first save attempt marks initialization as complete before the license
                    // check, even if the save then fails.
                    if (!InitializationComplete)
                    {
                        InitializationComplete = true;
                    }
                    // A new registry is built on every save and given the project file key before
                    // any license check.
                    _ComponentRegistry = new ComponentRegistry(true);

                    _ComponentRegistry.Plant3DProjectFile = Plant3DProjectFile;

                    // Check the license before saving anything
                    // If the license is for Evaluation and it has expired, cancel the save process
                    if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsEvaluationLicense)
                    {
                        if (Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.EvaluationExpired)
                        {
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("  The Evaluation has expired. The model will not be saved.");
                            return;
                        }
                    }

					// An invalid license only writes the license status to the command line;
					// nothing is saved and execution continues to the IsSaving reset.
					if (!Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.IsLicenseValid)
					{
						Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("  There is an issue with the model, please re-initialize: "+ Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin.InitializeLicense.Status);
					}
					else
					{
						try
						{
							// The ComponentRegistry object performs the data save tasks
							_ComponentRegistry.Initialize();
							// Writing is skipped without any message when the registry reports
							// that setup is still required.
							if (!_ComponentRegistry.SetupRequired)
							{
								_ComponentRegistry.SaveToProject(sActivity);
							}
						}
						catch (ProjectConfigurationNotAuthorized)
						{
							Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("  This component is not authorized to save to this project." + Environment.NewLine
																																	     + "  Please see TalsaVio for saving components to the project " + ProjectName + ".");
							// IsSaving is reset before returning, so later saves still run.
							IsSaving = false;
							return;
						}
						catch (System.Data.SQLite.SQLiteException oEx)
						{
							// Rethrown so the outer SQLite handler resets IsSaving and passes the
							// error on to the caller.
							throw oEx;
						}
                    }
                }
                catch (System.Data.SQLite.SQLiteException oEx)
                {
                    // SQLite errors propagate to the caller; IsSaving is reset first, so later
                    // saves still run.
                    IsSaving = false;
                    throw oEx;
                }
                catch (LicenseException )
                {
                    // A license exception is swallowed; the flag is set to false and IsSaving is
                    // still reset below.
                    LicenseInitializationFailed = false;
                }
                catch (Autodesk.AutoCAD.Runtime.Exception AcEx)
                {
                    // AutoCAD and other errors are only reported, and only when an active document
                    // exists; they never reach the caller.
                    if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("  "+ AcEx.Message + Environment.NewLine);
                    }
                }
                catch (System.Exception ex)
                {
                    if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("  " + ex.Message + Environment.NewLine);
                    }
                }
                // Reached after a completed save or a handled error, so the next call can save
                // again.
                IsSaving = false;
            }
        }

        private static void _ComponentRegistry_OnLicenseRequested(object sender, Events.ComponentRegistryEventArgs EventArgs)
        {
        }

        private static void _ComponentRegistry_OnLicenseLoaded(object sender, Events.ComponentRegistryEventArgs EventArgs)

        {
        }
        /// <summary>
        /// Needs the registry to exist; otherwise a NullReferenceException is thrown.
        /// </summary>
        internal static void ExplodeAssocArrays()
        {
            _ComponentRegistry.ExplodeAssocArrayObjects();
        }
    }
}
