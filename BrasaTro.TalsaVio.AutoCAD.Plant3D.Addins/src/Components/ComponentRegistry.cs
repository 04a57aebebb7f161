/*
 * Gathers Plant 3D components from the active AutoCAD drawing and records them in a registry table
 * reached through the shared Database.Connection. SaveToProject drives the main path. Inside a
 * document lock it accepts pending Plant changes and refreshes the drawing's link map. It then
 * runs CleanDatabase to drop registry rows whose handles no longer resolve, and calls GetPipingID
 * on each object from Editor.SelectAll to fill the inherited List with Component entries. After
 * the lock is released, WriteToDatabase inserts the entries that are not yet registered.
 * Initialize clears that list and opens a setup wizard when the connection-strings table is
 * missing. The explode-array option is held as bit flags that the constructors load from user
 * settings and the confirm-dialog handlers toggle.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Collections.Specialized;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Exceptions;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.ProcessPower.P3dProjectParts;
using Autodesk.ProcessPower.ProjectManager;
using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.DataLinks;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using PnPApp = Autodesk.ProcessPower.PlantInstance.PlantApplication;
using AcCore = Autodesk.AutoCAD.ApplicationServices.Core;
using AcEd = Autodesk.AutoCAD.EditorInput;
using AcApLt = Autodesk.AutoCAD.ApplicationServices;
using System.Data.SQLite;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Components
{
    /// <summary>
    /// Because this derives from CollectionBase, the protected List holds the Component objects
    /// that GetPipingID appends and WriteToDatabase enumerates. Only Initialize clears it, so
    /// repeated SaveToProject calls without Initialize keep earlier entries.
    /// </summary>
    class ComponentRegistry : CollectionBase
    {
        #region Constructor

        /// <summary>
        /// Loads only the explode-array setting. The ArrayObjects and ModelObjects collections are
        /// created by the other constructor, not here.
        /// </summary>
        internal ComponentRegistry()
        {
            // Reading the stored setting can throw, for example when the stored value cannot be
            // converted. The fallback FirstTimeConfirm is saved so later reads succeed.
            try
            {
                _ExplodeArrayEnum = Addins.Properties.Settings.Default.ExplodeArrays;
            }
            catch
            {
                Addins.Properties.Settings.Default.ExplodeArrays = ExplodeArrayEnum.FirstTimeConfirm;
                Addins.Properties.Settings.Default.Save();
                _ExplodeArrayEnum = ExplodeArrayEnum.FirstTimeConfirm;
            }

        }

        /// <summary>
        /// Puts the shared Database.Connection into Plant 3D mode, which makes Initialize(bool)
        /// rethrow SQLite errors instead of swallowing them. It then loads the explode setting with
        /// the same fallback as the parameterless constructor. Finally it creates the two ObjectId
        /// collections that ModelHasAssocArrays appends to.
        /// </summary>
        internal ComponentRegistry(bool _bUsePlant3d)
        {
            Database.Connection.UsePlant3d = true;

            try
            {
                _ExplodeArrayEnum = Addins.Properties.Settings.Default.ExplodeArrays;
            }
            catch
            {
                Addins.Properties.Settings.Default.ExplodeArrays = ExplodeArrayEnum.FirstTimeConfirm;
                Addins.Properties.Settings.Default.Save();
                _ExplodeArrayEnum = ExplodeArrayEnum.FirstTimeConfirm;
            }
            ArrayObjects = new AcDb.ObjectIdCollection();
            ModelObjects = new AcDb.ObjectIdCollection();    
        }
        #endregion

        #region Events

        internal event ComponentRegistryEventHandler OnLicenseRequested;
        internal event ComponentRegistryEventHandler OnLicenseLoaded;

        #endregion
        #region Members

        /// <summary>
        /// Holds a flag combination of ExplodeArrayEnum members. The confirm handlers set or clear
        /// the Explode and FirstTimeConfirm bits in memory only, while ExplodeAssocArrayObjects
        /// compares the whole value with NeverConfirm.
        /// </summary>
        private ExplodeArrayEnum _ExplodeArrayEnum;
        /// <summary>
        /// Filled by _dbCurrentModel_ObjectAppended with each object appended to the database while
        /// that handler is attached.
        /// </summary>
        private AcDb.DBObjectCollection _ExplodedParent;
        private AcDb.DBObjectCollection _ExplodedChildren;
        /// <summary>
        /// Rebuilt by each read of ModelHasAssocArrays from the associative array ids gathered so
        /// far.
        /// </summary>
        private AcEd.SelectionSet _ssExplodedObjects;
        /// <summary>
        /// Set to true when the no-confirm option is unchecked and to false when it is checked.
        /// </summary>
        private bool bSkipConfirmWindow;
        private AcDb.ObjectIdCollection oidArrayObjects;
        private AcDb.ObjectId[] _ArrayObjects;
        private string sFileNameFormat;

        private string _sPlant3DFile;

        internal string Plant3DProjectFile
        {
            get { return _sPlant3DFile; }
            set { _sPlant3DFile = value; }
        }

        /// <summary>
        /// Resolved on every access, so it always follows whichever document is active.
        /// SaveToProject and ModelHasAssocArrays lock it before they start transactions.
        /// </summary>
        internal AcApLt.Document CurrentModel
        {
            get { return AcApp.DocumentManager.MdiActiveDocument; }
        }

        private AcDb.ObjectIdCollection _oicArrayObjects;
        private AcDb.ObjectIdCollection ArrayObjects
        {
            get { return _oicArrayObjects; }
            set { _oicArrayObjects = value; }
        }

        private AcDb.ObjectIdCollection _ModelObjects;
        private AcDb.ObjectIdCollection ModelObjects
        {
            get { return _ModelObjects; }
            set { _ModelObjects = value; }
        }

        /// <summary>
        /// Write-only and forwarded to the static connection, so setting it changes the connection
        /// for every user of Database.Connection, not just this instance.
        /// </summary>
        internal string ConnectionString
        {
            set { Database.Connection.ConnectionString = value; }
        }

        internal bool IsModel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the current project's Plant database whether it holds uncommitted changes. Any
        /// failure, such as no project part for the current document, is reported as false instead
        /// of being thrown.
        /// </summary>
        internal bool SaveRequired
        {
            get
            {
                bool _bModelHasChanges = false;

                try
                {
                    _bModelHasChanges = PnPProjectUtils.GetProjectPartForCurrentDocument().DataLinksManager.GetPnPDatabase().HasChanges();
                }
                catch
                {
                    _bModelHasChanges = false;
                }

                return _bModelHasChanges;
            }
        }

        /// <summary>
        /// Copies the ids in order into a new array of the same length, so an empty collection
        /// gives an empty array. A null collection throws when Count is read, and the catch passes
        /// that exception on unchanged.
        /// </summary>
        private AcDb.ObjectId[] ConvertObjectidCollectionToObjectIDArray(AcDb.ObjectIdCollection _oicObjects)
        {
            AcDb.ObjectId[] _oidObjects = null;

            try
            {
                _oidObjects = new AcDb.ObjectId[_oicObjects.Count];
                for (int i = 0; i < _oicObjects.Count; i++)
                {
                    _oidObjects[i] = _oicObjects[i];
                }

                return _oidObjects;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Walks each object returned by SelectAll. Ids that IsAssociativeArray accepts go to
        /// ArrayObjects, and ids for which that check throws go to ModelObjects. Both collections
        /// are only appended to here, so ids from earlier reads remain and can repeat. The
        /// transaction is aborted because nothing is written. Any other failure, such as a
        /// selection result without a Value, makes the property return false.
        /// </summary>
        internal bool ModelHasAssocArrays
        {
            get
            {
                AcDb.Database currentDatabase = null;
                AcApLt.DocumentLock doclock = null;
                AcDb.Transaction acTrans = null;
                AcEd.PromptSelectionResult psrObjects = null;
                int i = 0, j = 0;
                bool bHasArrays = false;

                try
                {
                    currentDatabase = AcDb.HostApplicationServices.WorkingDatabase;

                    using (doclock = CurrentModel.LockDocument())
                    {
                        using (acTrans = currentDatabase.TransactionManager.StartTransaction())
                        {
                            psrObjects = DrawingEditor.SelectAll();

                            for (i = 0; i < psrObjects.Value.Count; i++)
                            {
                                try
                                {
                                    if (AcDb.AssocArray.IsAssociativeArray(psrObjects.Value[i].ObjectId) == true)
                                    {
                                        ArrayObjects.Add(psrObjects.Value[i].ObjectId);
                                    }
                                }
                                catch
                                {
                                    ModelObjects.Add(psrObjects.Value[i].ObjectId);
                                }
                            }

                            // SelectionSet.FromObjectIds takes an array, so the collection is
                            // copied into one first.
                            _ArrayObjects = new AcDb.ObjectId[ArrayObjects.Count];
                            for (j = 0; j < ArrayObjects.Count; j++)
                            {
                                _ArrayObjects[j] = ArrayObjects[j];
                            }

                            _ssExplodedObjects = AcEd.SelectionSet.FromObjectIds(_ArrayObjects);

                            acTrans.Abort();
                        }
                    }

                    // Counts every id held in ArrayObjects, including any left from earlier reads
                    // of this property.
                    bHasArrays = ArrayObjects.Count > 0;
                }
                catch
                {
                    bHasArrays = false;
                }

                return bHasArrays;
            }
        }

        /// <summary>
        /// Resolved on each call from the active document. It is used for SelectAll and for every
        /// message this class prints.
        /// </summary>
        internal AcEd.Editor DrawingEditor
        {
            get { return AcApp.DocumentManager.MdiActiveDocument.Editor; }
        }

        /// <summary>
        /// Throws, rather than returning null, when the current document has no project part.
        /// </summary>
        internal string ProjectName
        {
            get
            {
                try
                {
                    return PnPProjectUtils.GetProjectPartForCurrentDocument().ProjectName;
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the DbName of the piping project's repository engine. Initialize splits it on a
        /// backslash and reads parts 0 and 1, so it expects a server\database form. When
        /// CurrentPipingProject gives null, the member access throws and the exception is passed
        /// on.
        /// </summary>
        internal string DatabaseServer
        {
            get
            {
                try
                {
                    Project prjCurrentProject = PnPProjectUtils.GetProjectPartForCurrentDocument();
                    return CurrentPipingProject.DataLinksManager3d.ProjectPartsRepository.Database.DBEngine.DbName;
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The license values are only stored here. Callers set them, and Initialize(bool) also
        /// sets IsLicenseEvaluation.
        /// </summary>
        private string _sLicenseKey;
        internal string LicenseKey
        {
            get { return _sLicenseKey; }
            set { _sLicenseKey = value; }
        }

        private bool bLicenseKeyGenerated = false;
        internal bool LicenseKeyGenerated
        {
            get { return bLicenseKeyGenerated; }
            set { bLicenseKeyGenerated = value; }
        }

        private string _sProjectLicenseFile;
        internal string LicenseFile
        {
            get { return _sProjectLicenseFile; }
            set { _sProjectLicenseFile = value; }
        }

        private bool bIsProjectLicensed = false;
        internal bool IsProjectLicensed
        {
            get { return bIsProjectLicensed; }
            set { bIsProjectLicensed = value; }
        }

        private bool bIsLicenseEvaluation = false;
        internal bool IsLicenseEvaluation
        {
            get { return bIsLicenseEvaluation; }
            set { bIsLicenseEvaluation = value; }
        }
        #endregion

        /// <summary>
        /// Static, so it reports the application's current Plant project regardless of which
        /// instance asks.
        /// </summary>
        internal static PlantProject CurrentPlantProject
        {
            get
            {
                return PnPApp.CurrentProject;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when there is no current project, no piping part, or
        /// the part cannot be cast to PipingProject. BadImageFormatException is caught separately
        /// but is handled the same way as every other exception.
        /// </summary>
        internal static PipingProject CurrentPipingProject
        {
            get
            {
                PipingProject oPipingProject = null;

                try
                {
                    oPipingProject = (PipingProject)CurrentPlantProject.ProjectParts[ProjectPartType.Piping];
                }
                catch (BadImageFormatException)
                {
                    oPipingProject = null;
                }
                catch
                {
                    oPipingProject = null;
                }

                return oPipingProject;
            }
        }


        /// <summary>
        /// Clears the registry and records the evaluation flag. When SetupRequired reports the
        /// connection-strings table missing, it checks MyPlugin.Projects.UserHasAccess, saves
        /// settings and shows the wizard modally through AutoCAD. Access failures always reach the
        /// caller. SQLite errors reach the caller only when UsePlant3d is set. Every other
        /// exception, including one rethrown by SetupRequired after its message box, is written to
        /// the console and swallowed.
        /// </summary>
        internal void Initialize(bool bIsEvaluationVersion)
        {
            Project prjCurrentProject = null;

            try
            {
                List.Clear();
                IsLicenseEvaluation = bIsEvaluationVersion;

                prjCurrentProject = PnPProjectUtils.GetProjectPartForCurrentDocument();

                if (SetupRequired == true)
                {
                    if (MyPlugin.Projects.UserHasAccess == false)
                    {
                        throw new UnauthorizedProjectAccessException(prjCurrentProject.ProjectName);
                    }
                    Properties.Settings.Default.Save();
                    AcApp.ShowModalWindow(WizardFunctions.RunWizard(prjCurrentProject.ProjectName));
                }
            }
            catch (UnauthorizedProjectAccessException unaUnauthorizedAccess)
            {
                throw unaUnauthorizedAccess;
            }
            catch (SQLiteException sqlException)
            {
                if (Database.Connection.UsePlant3d == true)
                {
                    throw sqlException;
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Stops with ProjectConfigurationNotAuthorized when MyPlugin.IsProjectFileAccessible is
        /// false. If setup is required, it fills a SetupWizard with the piping file, both halves of
        /// DatabaseServer and the current connection string, then shows it. Unlike the other
        /// overload, this one always passes SQLite errors on to the caller.
        /// </summary>
        internal void Initialize()
        {
            Project prjProject = null;
            SetupWizard swWizard = null;

            try
            {
                List.Clear();

                prjProject = PnPProjectUtils.GetProjectPartForCurrentDocument();

                if (MyPlugin.IsProjectFileAccessible == false)
                {
                    throw new ProjectConfigurationNotAuthorized();
                }

                if (SetupRequired == true)
                {
                    swWizard = new SetupWizard(MyPlugin.Projects, prjProject.ProjectName);

                    swWizard.ProjectPipingFile = Plant3DProjectFile;
                    // For example, SRV\PlantDb gives server SRV and database PlantDb. A value with
                    // no backslash makes index 1 throw IndexOutOfRangeException, which the generic
                    // catch logs, so the wizard is not shown.
                    swWizard.Plant3DDatabaseServer = DatabaseServer.Split('\\')[0];
                    swWizard.SelectedPlant3DDatabase = DatabaseServer.Split('\\')[1];
                    swWizard.SelectedConnectionString = Database.Connection.ConnectionString;
                    swWizard.ShowDialog();
                }
            }
            catch (ProjectConfigurationNotAuthorized projectConfigurationNotAuthorized)
            {
                throw projectConfigurationNotAuthorized;
            }
            catch (SQLiteException sqliteException)
            {
                throw sqliteException;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// True when the connection has no ofpaConnectionStrings table. Errors are shown in a
        /// message box and then rethrown, so every caller receives them after the user has already
        /// seen them.
        /// </summary>
        internal bool SetupRequired
        {
            get
            {
                bool bSetupRequired = false;

                try
                {
                    bSetupRequired = Database.Connection.TableExists("ofpaConnectionStrings") == false;
                }
                catch (SQLiteException sqlException)
                {
                    MessageBox.Show(sqlException.Message);
                    throw sqlException;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    throw ex;
                }

                return bSetupRequired;
            }
        }


        /// <summary>
        /// Removes registry rows whose entities no longer exist in the drawing. It accepts pending
        /// Plant changes, refreshes the link map and gets the drawing id from the project's
        /// DataLinksManager. It then reads every stored handle for that id and deletes each row
        /// whose handle does not resolve. Returns the number of rows deleted, or 0 when any step
        /// outside the per-handle check fails.
        /// </summary>
        internal int CleanDatabase()
        {
            AcDb.Database currentDatabase = null;
            int iDrawingID = 0;
            int iEntitiesCleaned = 0;
            string sAckCleaned = "";
            StringEnumerator seComponentHandles = null;
            string entHandle = "";
            long longHandle = 0;
            AcDb.Handle hDbHandle;
            ObjectId aid;

            Autodesk.ProcessPower.DataLinks.DataLinksManager dlmProject;

            try
            {
                currentDatabase = AcDb.HostApplicationServices.WorkingDatabase;

                FileInfo fiCurrentFile = new FileInfo(AcApp.DocumentManager.MdiActiveDocument.Name);
                dlmProject = PnPProjectUtils.GetProjectPartForCurrentDocument().DataLinksManager;

                dlmProject.GetPnPDatabase().AcceptChanges();

                Autodesk.ProcessPower.DataLinks.DataLinksManager dmlCurrentDrawing = Autodesk.ProcessPower.DataLinks.DataLinksManager.GetManager(currentDatabase);

                int iModelID = dmlCurrentDrawing.GetDrawingId(currentDatabase);

                dmlCurrentDrawing.RefreshLinkMap(dmlCurrentDrawing.GetDrawingId(currentDatabase));

                iDrawingID = dlmProject.GetDrawingId(currentDatabase);

                // Entity handles are looked up by the drawing id passed as text. GetPipingID
                // stores that same id as ModelID.
                StringCollection csComponentHandles = Connection.GetEntityHandles(iDrawingID.ToString());
 
                iEntitiesCleaned = 0;

                seComponentHandles = csComponentHandles.GetEnumerator();

                while (seComponentHandles.MoveNext())
                {
                    entHandle = seComponentHandles.Current;
                    // Handles are stored as hexadecimal text, the form Handle.ToString produces,
                    // so 2A3 parses to 675. A string that is not valid hex throws outside the
                    // inner try, which ends the whole pass with 0 even if rows were already
                    // deleted.
                    longHandle = Convert.ToInt64(entHandle, 16);
                    hDbHandle = new AcDb.Handle(longHandle);

                    try
                    {
                        // With createIfNotFound set to false, a handle unknown to the database
                        // throws an AutoCAD exception. Both that exception and the erased-or-null
                        // check lead to deleting the row and counting it.
                        aid = currentDatabase.GetObjectId(false, hDbHandle, 0);
                        if (aid.IsErased == true || aid.IsNull == true)
                        {
                            throw new AutoCADObjectDoesNotExist();
                        }
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception axEx)
                    {
                        Console.WriteLine(axEx.Message);
                        Database.Connection.DeleteComponentFromProject(entHandle, iDrawingID.ToString());
                        iEntitiesCleaned++;
                    }
                    catch (AutoCADObjectDoesNotExist akoEx)
                    {
                        Console.WriteLine(akoEx.Message);
                        Database.Connection.DeleteComponentFromProject(entHandle, iDrawingID.ToString());
                        iEntitiesCleaned++;
                    }
                }

                // The resource text takes the count as its format argument. The singular text is
                // used only when exactly one row was removed, and nothing is printed when none
                // were.
                sAckCleaned = Resources.TableEntriesCleaned + Environment.NewLine;

                if (iEntitiesCleaned == 1)
                {
                    sAckCleaned = Resources.TableEntryCleaned + Environment.NewLine;
                }

                if (iEntitiesCleaned > 0)
                {
                    DrawingEditor.WriteMessage(string.Format(sAckCleaned, iEntitiesCleaned.ToString()));
                }

                return iEntitiesCleaned;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// For each PnPGUID in ofpaModels, reads the PnPID stored for that GUID. Rows where it is
        /// null or empty are deleted with DeleteModelFromProject. Returns the number deleted, or -1
        /// if any call throws.
        /// </summary>
        internal int SyncModels()
        {
            int iModelsCleaned = 0;
            string sAckCleaned = "";
            StringEnumerator seModelGuids = null;

            try
            {
                iModelsCleaned = 0;
                foreach (string modelGuid in Database.Connection.GetColumnValues("ofpaModels", "PnPGUID", "", true))
                {
                    // Single quotes in the GUID are doubled so the value stays one SQL literal, so
                    // ab'c becomes ab''c.
                    if (string.IsNullOrEmpty(Database.Connection.GetValue("ofpaModels", "PnPID", " WHERE PnPGUID = '" + EscapeSqlValue(modelGuid) + "'")) == true)
                    {
                        Database.Connection.DeleteModelFromProject(modelGuid);
                        iModelsCleaned++;
                    }
                }

                sAckCleaned = Resources.TableEntriesModelsDeleted + Environment.NewLine;
                if (iModelsCleaned == 1)
                {
                    sAckCleaned = Resources.TableEntryModelDeleted + Environment.NewLine;
                }

                if (iModelsCleaned > 0)
                {
                    DrawingEditor.WriteMessage(string.Format(sAckCleaned, iModelsCleaned.ToString()));
                }
            }
            catch
            {
                iModelsCleaned = -1;
            }

            return iModelsCleaned;
        }

        /// <summary>
        /// Unchecking sets bSkipConfirmWindow and clears the Explode bit, and checking does the
        /// reverse. All other bits of _ExplodeArrayEnum keep their values.
        /// </summary>
        private void _ConfirmExplode_OnNoConfirmUnchecked(object sender, ConfirmExplodeEventArgs e)
        {
            try
            {
                bSkipConfirmWindow = true;
                _ExplodeArrayEnum &= ~ExplodeArrayEnum.Explode;
            }
            catch
            {
                throw;
            }
        }

        private void _ConfirmExplode_OnNoConfirmChecked(object sender, ConfirmExplodeEventArgs e)
        {
            try
            {
                bSkipConfirmWindow = false;
                _ExplodeArrayEnum |= ExplodeArrayEnum.Explode;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This pair clears or sets only the FirstTimeConfirm bit. Nothing here writes the result
        /// back to Settings, so the change lasts only as long as this instance.
        /// </summary>
        private void _ConfirmExplode_OnDoNotShowAgainUnchecked(object sender, ConfirmExplodeEventArgs e)
        {
            try
            {
                _ExplodeArrayEnum &= ~ExplodeArrayEnum.FirstTimeConfirm;
            }
            catch
            {
                throw;
            }
        }

        private void _ConfirmExplode_OnDoNotShowAgainChecked(object sender, ConfirmExplodeEventArgs e)
        {
            try
            {
                _ExplodeArrayEnum |= ExplodeArrayEnum.FirstTimeConfirm;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Prints sPrompt, then inside a document lock and transaction accepts Plant changes,
        /// refreshes the link map and runs CleanDatabase. It then calls GetPipingID on each
        /// selected object, skipping any that throw. The transaction is never committed, and
        /// objects are opened only for reading. Returns true when that gathering finishes, whatever
        /// WriteToDatabase reports, and false when an earlier step throws.
        /// </summary>
        internal bool SaveToProject(string sPrompt)
        {
            AcDb.Database currentDatabase = null;
            AcApLt.DocumentLock doclock = null;
            AcDb.Transaction acTrans = null;

            Autodesk.ProcessPower.DataLinks.DataLinksManager dlmMainManager;

            int iDrawingID = 0;
            AcEd.PromptSelectionResult psrObjects = null;

            try
            {
                currentDatabase = AcDb.HostApplicationServices.WorkingDatabase;

                using (doclock = CurrentModel.LockDocument())
                {
                    using (acTrans = currentDatabase.TransactionManager.StartTransaction())
                    {
                        dlmMainManager = PnPProjectUtils.GetProjectPartForCurrentDocument().DataLinksManager;
                        PnPDatabase plantDatabase = dlmMainManager.GetPnPDatabase();

                        DrawingEditor.WriteMessage(sPrompt + Environment.NewLine);

                        plantDatabase.AcceptChanges();

                        Autodesk.ProcessPower.DataLinks.DataLinksManager dmlCurrentDrawing = Autodesk.ProcessPower.DataLinks.DataLinksManager.GetManager(currentDatabase);

                        int iModelID = dmlCurrentDrawing.GetDrawingId(currentDatabase);

                        dmlCurrentDrawing.RefreshLinkMap(dmlCurrentDrawing.GetDrawingId(currentDatabase));

                        iDrawingID = dlmMainManager.GetDrawingId(currentDatabase);

                        CleanDatabase();

                        psrObjects = DrawingEditor.SelectAll();

                        for (int intCounter = 0; intCounter < psrObjects.Value.Count; intCounter++)
                        {
                            try
                            {
                                GetPipingID(acTrans, psrObjects.Value[intCounter].ObjectId, dlmMainManager, iDrawingID);
                            }
                            catch
                            {
                                continue;
                            }
                        }
                    }
                }

                WriteToDatabase(); // Commit database changes

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Explodes the drawing's associative arrays unless the setting says never to. Returns
        /// false when there is nothing to explode.
        /// </summary>
        internal bool ExplodeAssocArrayObjects()
        {
            // The comparison is for equality, so NeverConfirm combined with another bit does not
            // stop the explode. Because of short-circuiting, ModelHasAssocArrays is evaluated only
            // when the setting is not exactly NeverConfirm.
            if (_ExplodeArrayEnum == ExplodeArrayEnum.NeverConfirm || !ModelHasAssocArrays)
            {
                return false;
            }
            ExplodeArray();
            return true;
        }

        private void ExplodeArray()
        {
            try
            {
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds each appended object to _ExplodedParent, so that collection must exist before this
        /// handler is attached.
        /// </summary>
        private void _dbCurrentModel_ObjectAppended(object sender, AcDb.ObjectEventArgs e)
        {
            try
            {
                _ExplodedParent.Add(e.DBObject);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads the Plant properties of one object and, when a PnPID is found, appends a Component
        /// built from them. Properties are read by PpObjectId first and, on a DataLinks error, by
        /// row id. If that also fails, the DLException raised there is caught by the outer handler,
        /// logged to the console, and the object is skipped. AutoCAD and other errors are printed
        /// to the editor and the object is skipped.
        /// </summary>
        private void GetPipingID(AcDb.Transaction acTrans,
            AcDb.ObjectId _SelectedObjectID,
            Autodesk.ProcessPower.DataLinks.DataLinksManager dlmProject,
            int iDwgID)
        {
            AcDb.DBObject currentObject = null;
            PpObjectId currentPpObjectID;
            List<KeyValuePair<string, string>> _Properties = null;
            Component pnpComponent = null;

            Dictionary<string, KeyValuePair<string, string>> _dictProps;

            int iRowId;

            try
            {
                currentObject = acTrans.GetObject(_SelectedObjectID, AcDb.OpenMode.ForRead);
                currentPpObjectID = dlmProject.MakeAcPpObjectId(currentObject.ObjectId);

                try
                {
                    _Properties = null;
                    try
                    {
                        _Properties = dlmProject.GetAllProperties(currentPpObjectID, true);
                    }
                    catch (Autodesk.ProcessPower.DataLinks.DLException dlmException)
                    {
                        try
                        {
                            iRowId = dlmProject.FindAcPpRowId(currentObject.Id);
                            _Properties = dlmProject.GetAllProperties(iRowId, true);
                        }
                        catch (Autodesk.ProcessPower.DataLinks.DLException)
                        {
                            throw new Autodesk.ProcessPower.DataLinks.DLException();
                        }
                        catch (Autodesk.AutoCAD.Runtime.Exception plantException)
                        {
                            DrawingEditor.WriteMessage(Resources.ArxExceptionError + plantException.Message + Environment.NewLine);
                            return;
                        }
                        catch (System.Exception genericException)
                        {
                            DrawingEditor.WriteMessage(Resources.ArxExceptionError + genericException.Message + Environment.NewLine);
                            return;
                        }
                        catch
                        {
                            return;
                        }

                        Console.WriteLine(dlmException.Message);
                    }

                    pnpComponent = new Component();

                    FileInfo fiCurrentFile = new FileInfo(AcApp.DocumentManager.MdiActiveDocument.Name);

                    pnpComponent.EntityHandle = currentObject.Handle.ToString();
                    pnpComponent.ModelID = iDwgID.ToString();

                    // The dictionary is keyed by property name. A repeated name throws
                    // ArgumentException here, and a missing one throws KeyNotFoundException at the
                    // lookups below; both end in the editor message.
                    _dictProps = _Properties.ToDictionary(kvp => kvp.Key);

                    // For SQLite, the GUID, ID and class come straight from the properties, and
                    // registration is checked by ID. Otherwise, the ID comes from the registry row
                    // for the part GUID, and the class from the properties is replaced by the
                    // registry value when the GUID property is read later. If GetValue returns
                    // null for a GUID with no registry row, the object keeps a null PnPID.
                    if (Connection.IsSQLite == true)
                    {
                        pnpComponent.PnPGuid = _dictProps[Resources.RegistryPartGuid].Value;
                        pnpComponent.PnPID = _dictProps[Resources.RegistryID].Value;
                        pnpComponent.PnPClassName = _dictProps[Resources.RegistryControlDataClass].Value;
                        pnpComponent.ExistsInRegistry = ExistsInRegistry(_dictProps[Resources.RegistryID].Value);
                    }
                    else
                    {
                        for (int i = 0; i < _Properties.Count; i++)
                        {
                            if (_Properties[i].Key == Resources.RegistryControlDataClass)
                            {
                                pnpComponent.PnPClassName = _Properties[i].Value;
                            }
                            else if (_Properties[i].Key == Resources.RegistryPartGuid)
                            {
                                pnpComponent.PnPGuid = _Properties[i].Value;
                                pnpComponent.PnPID = GetPnPID(_Properties[i].Value);
                                pnpComponent.PnPClassName = GetClassName(_Properties[i].Value);
                                pnpComponent.ExistsInRegistry = ExistsInRegistry(_Properties[i].Value);
                            }
                        }
                    }


                    // Components without a PnPID are left out and are never written by
                    // WriteToDatabase.
                    if (pnpComponent.PnPID != null)
                    {
                        this.List.Add(pnpComponent);
                    }
                }
                catch (Autodesk.ProcessPower.DataLinks.DLException dlmException)
                {
                    Console.WriteLine(dlmException.Message);
                }
                catch (Autodesk.AutoCAD.Runtime.Exception plantException)
                {
                    DrawingEditor.WriteMessage(Resources.ArxExceptionError + plantException.Message + Environment.NewLine);
                    return;
                }
                catch (System.Exception genericException)
                {
                    DrawingEditor.WriteMessage(Resources.ArxExceptionError + genericException.Message + Environment.NewLine);
                    return;
                }

                Console.WriteLine(currentObject.Handle.ToString());
                Console.WriteLine(currentPpObjectID.dbHandle);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts each collected Component whose ID is not yet in the registry, one statement per
        /// component. The ID checked is PnPID for SQLite and PnPGuid otherwise. A failed write
        /// prints an error naming the class and ID and is not counted. Returns true once the loop
        /// ends, or false if an exception stopped it partway, leaving earlier inserts in place.
        /// </summary>
        internal bool WriteToDatabase()
        {
            bool bWriteToDatabase = false;

            string sFields = "";
            string sValues = "";
            string sValue;

            int iComponents = 0;
            string sAckReconised = "";


            try
            {
                sFields = "";
                sValues = "";
                sValue = Resources.RegistryValueString;

                // The field list and value template differ by backend. The SQLite template takes
                // seven arguments, including a new row GUID and the Windows user name, while the
                // other takes five.
                if (Connection.IsSQLite == true)
                {
                    sFields = Resources.cl_RegistryFieldString;
                    sValue = Resources.cl_RegistryValueString;
                }
                else
                {
                    sFields = Resources.RegistryFieldString;
                    sValue = Resources.RegistryValueString;
                }

                iComponents = 0;

                foreach (Component comp in this)
                {
                    string sID = Connection.IsSQLite ? comp.PnPID : comp.PnPGuid;

                    if (!ExistsInRegistry(sID))
                    {
                        if (Connection.IsSQLite == true)
                        {
                            // Every component value is quote-escaped before formatting.
                            // ToString("B") gives the new GUID in braces with hyphens.
                            sValues += string.Format(sValue,
                                System.Guid.NewGuid().ToString("B"),
                                EscapeSqlValue(comp.PnPClassName),
                                EscapeSqlValue(comp.PnPGuid),
                                EscapeSqlValue(comp.EntityHandle),
                                EscapeSqlValue(comp.PnPID),
                                EscapeSqlValue(comp.ModelID),
                                EscapeSqlValue(System.Environment.UserName));
                        }
                        else
                        {
                            sValues += string.Format(sValue,
                                EscapeSqlValue(comp.PnPClassName),
                                EscapeSqlValue(comp.PnPGuid),
                                EscapeSqlValue(comp.EntityHandle),
                                EscapeSqlValue(comp.PnPID),
                                EscapeSqlValue(comp.ModelID));
                        }

                        // Wraps the single formatted tuple in the open and close resource strings
                        // to form the value part of one insert.
                        sValues = Resources.RegistryValueOpenString + sValues + Resources.RegistryValueCloseString;

                        if (Connection.WriteToDatabase(Resources.RegistryTable, sFields, sValues) == true)
                        {
                            iComponents++;
                        }
                        else
                        {
                            DrawingEditor.WriteMessage(Resources.RegistryErrorAddingComponent
                                + comp.PnPClassName + Resources.RegistryErrorRegisteringComponent + comp.PnPID + Resources.RegistryPleaseTryAgain);
                        }
                        // Reset here so each statement carries only its own component's values.
                        sValues = "";
                    }
                }

                // The singular and plural wording is chosen as in CleanDatabase, and nothing is
                // printed when no component was written.
                sAckReconised = Resources.TableEntriesRegistered + Environment.NewLine;

                if (iComponents == 1)
                {
                    sAckReconised = Resources.TableEntryRegistered + Environment.NewLine;
                }

                if (iComponents > 0)
                {
                    DrawingEditor.WriteMessage(string.Format(sAckReconised, iComponents.ToString()));
                }
                bWriteToDatabase = true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception plantException)
            {
                DrawingEditor.WriteMessage(Resources.ArxException + plantException.Message + Environment.NewLine);
            }
            catch (System.Exception genericException)
            {
                DrawingEditor.WriteMessage(Resources.ArxException + genericException.Message + Environment.NewLine);
            }
            catch
            {
                ;
            }

            return bWriteToDatabase;
        }

        /// <summary>
        /// Both branches send the same query. The registry row is matched by the filter ending with
        /// the escaped argument, and any non-null value from GetValue counts as present. Callers
        /// pass a PnPID in the SQLite path and a part GUID otherwise.
        /// </summary>
        internal bool ExistsInRegistry(string sPnPGuid)
        {
            try
            {
                if (Database.Connection.IsSQLite == true)
                {
                    // The filter prefix comes from resources and opens the quote closed here.
                    return Database.Connection.GetValue(Resources.RegistryTable,
                        Resources.RegistryPartGuid, Resources.RegistryPartQueryFilter + EscapeSqlValue(sPnPGuid) + "'") != null;
                }
                else
                {
                    return Database.Connection.GetValue(Resources.RegistryTable,
                        Resources.RegistryPartGuid, Resources.RegistryPartQueryFilter + EscapeSqlValue(sPnPGuid) + "'") != null;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same filter as ExistsInRegistry and returns the class column of the matching
        /// row, exactly as GetValue gives it.
        /// </summary>
        internal string GetClassName(string sPnPGuid)
        {
            try
            {
                return Database.Connection.GetValue(Resources.RegistryTable,
                    Resources.RegistryControlDataClass, Resources.RegistryPartQueryFilter + EscapeSqlValue(sPnPGuid) + "'");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uses the same filter as ExistsInRegistry and returns the ID column of the matching row.
        /// GetPipingID treats a null result as not registered.
        /// </summary>
        internal string GetPnPID(string sPnPGuid)
        {
            try
            {
                return Database.Connection.GetValue(Resources.RegistryTable,
                    Resources.RegistryID, Resources.RegistryPartQueryFilter + EscapeSqlValue(sPnPGuid) + "'");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside one quoted SQL literal, so it's
        /// becomes it''s. Null passes through as null, which string.Format renders as empty text.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }


    }
}
