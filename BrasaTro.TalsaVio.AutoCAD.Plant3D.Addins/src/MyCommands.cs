/*
 * Registers the AutoCAD commands and the single LISP function of the Plant 3D add-in, and holds
 * the helper that merges the add-in's ribbon tab into the user's workspaces. The setup,
 * synchronize and nested-component commands run the same guards in the same order: licence
 * validity, evaluation expiry, evaluation notice, feature rights, add-in enabled state and
 * piping-model check. Only when all of them pass does the real work run. Messages go to the active
 * document's command line. The static fields are shared state: _Assy is set by the constructor and
 * read by ShowAbout, and bIsManagingProjects stays true only while the project-management window
 * is open.
 */
using System;
using System.IO;
using System.Data.SQLite;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Reflection;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

using ACWin = Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Customization;

using ACApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Exceptions;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Exceptions;

using BrasaTro.TalsaVio.Global.Controls.SQLEditor;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Interface;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Ribbons;
using System.Xml.Serialization;
using System.IO.Packaging;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.UpdateManagement;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Properties;
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins
{
    /// <summary>
    /// AutoCAD creates an instance of this class before it calls one of its instance command
    /// methods, so the constructor has already run when a command body starts.
    /// </summary>
    public class MyCommands
    {
        /// <summary>
        /// The add-in assembly, captured by the constructor. ShowAbout reads its file-version
        /// attribute, so it depends on the constructor having run first.
        /// </summary>
        internal static System.Reflection.Assembly _Assy;
        /// <summary>
        /// True from just before the project-management window opens until after projects are
        /// reloaded. _ManageProjects clears it on the normal path and in both of its catch blocks.
        /// </summary>
        internal static bool bIsManagingProjects;
        public MyCommands()
        {
            // Both help files are resolved next to the assembly's own file, so the .chm files must
            // be deployed in the same folder as the add-in.
            _Assy = System.Reflection.Assembly.GetExecutingAssembly();
            BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help.HelpProvider.HelpFile = Path.Combine(Path.GetDirectoryName(_Assy.Location), "cmsAcP3dNw.chm");
            BrasaTro.TalsaVio.Global.Controls.SQLEditor.Help.HelpProvider.HelpFile = Path.Combine(Path.GetDirectoryName(_Assy.Location), "cmsSQLEditor.chm");
        }

        /// <summary>
        /// These values come from resources and the app domain once, when the class is first used.
        /// They are not re-read later.
        /// </summary>
        internal static string C_SCMSREGPATHS = Addins.Properties.Resources.C_SWUPDATEPATH;
        /// <summary>
        /// The .cuix file name is joined to C_SMENUPATH by plain concatenation in
        /// LoadMenuToWorkspace. The path is only correct when the base directory ends with a
        /// separator.
        /// </summary>
        internal static string C_SMENUNAME = Addins.Properties.Resources.AppFileName + ".cuix";
        internal static string C_SMENUPATH = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// C_SRIBBONTABID is used both as the tab reference id searched for in each workspace and
        /// as the alias looked up in the add-in's own .cuix file. The two files must agree on it.
        /// </summary>
        internal static string C_SRIBBONTAB = "Brasatro_Menu";
        internal static string C_SRIBBONTABID = "Brasatro_Menu_ID";
        /// <summary>
        /// Menu group that FindTabReference searches, paired with C_SRIBBONTABID, to decide whether
        /// a workspace already holds the tab.
        /// </summary>
        internal static string C_SMENUGROUP = "P3DNW_For_Autodesk_Plant_3D_2015";

        /// <summary>
        /// Attribute arguments are command group, global name, local name, flags, no context-menu
        /// type, help file and help topic. The method runs the configuration wizard for the current
        /// project only after every licence and environment guard passes. Unlike the other guarded
        /// commands, the feature check here applies to evaluation licences as well.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_SETUP", "CMSA_P3DNW_SETUP", CommandFlags.Modal, null, "cmsAcP3dNw.chm", "CONFIGURE_PROJECT")]
        public void SetupProject()
        {
            try
            {
                // An invalid licence ends the command with the contact and exit messages before
                // any other check runs.
                if (!InitializeLicense.IsLicenseValid)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.StartingConfigWizard + System.Environment.NewLine +
                                                                                      Resources.ContactInfo + System.Environment.NewLine +
                                                                                      Resources.ExitingConfigWizard);
                    return;
                }
                else
                {
                    // A valid evaluation licence that has expired also ends the command here. A
                    // valid full licence falls through.
                    if (InitializeLicense.IsEvaluationLicense)
                    {
                        if (InitializeLicense.EvaluationExpired)
                        {
                            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.ExitingWithEvalLicense + System.Environment.NewLine +
                                                                                              Resources.ContactInfo + System.Environment.NewLine +
                                                                                              Resources.ExitingConfigWizard);
                            return;
                        }
                    }
                }

                // Any evaluation licence that reaches this point is unexpired, because expired
                // ones returned above. The inner test therefore always passes, and the notice with
                // the evaluation message is always written.
                if (InitializeLicense.IsEvaluationLicense)
                {
                    if (!InitializeLicense.EvaluationExpired)
                    {
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources._Started_using_an_Evaluation_license + System.Environment.NewLine +
                                                                                          InitializeLicense.EvaluationLicenseMessage);
                    }
                }

                // The project name is appended to the error text so the user can see which
                // project's file could not be reached.
                if (!MyPlugin.IsProjectFileAccessible)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.StartingConfigWizard + System.Environment.NewLine +
                                                                                      Resources.ErrorMessageCouldNotGetProjectItem + System.Environment.NewLine +
                                                                                      DocumentFunctions.ProjectName + "'. Exiting Configuration Wizard.");
                    return;
                }

                // The command is blocked only when neither VIEW_ONLY nor SYNC_DATABASE is granted.
                // Either feature alone is enough to continue.
                if (!InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.VIEW_ONLY, false) && !InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.SYNC_DATABASE, false))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.LicensingInfoRestrictedFeature + System.Environment.NewLine +
                                                                                      Resources.ExitingConfigWizard);
                    return;
                }

                // Checked after the licence steps, so a user outside a piping model still sees the
                // licence messages first.
                if (!(DocumentFunctions.IsPipingModel))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.NotInPlant3DEnvironment);
                    return;
                }

                try
                {
                    // The wizard window is built for the current project name and shown modally.
                    // Execution waits here until it closes.
                    Application.ShowModalWindow(WizardFunctions.RunWizard(DocumentFunctions.ProjectName));
                }
                catch (ConfigurationCancelled)
                {
                    // A cancelled wizard is recorded in MyPlugin.bConfigCanceled for other code to
                    // read, and the user is told the configuration is unfinished.
                    MyPlugin.bConfigCanceled = true;
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.ConfigurationNotFinished + System.Environment.NewLine);
                }
                catch (Exception ex) { Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n{0}", ex.Message); }


            }
            catch (Autodesk.AutoCAD.Runtime.Exception acEx) { Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n{0}", acEx.Message); }
            catch (Exception ex) { Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n{0}", ex.Message); }
        }

        /// <summary>
        /// Synchronizes the drawing's models with the project database after the shared guards.
        /// Evaluation licences skip the feature check, and a suspended add-in ends the command with
        /// a message.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_SYNCDB", "CMSA_P3DNW_SYNCDB", CommandFlags.Modal, null, "cmsAcP3dNw.chm", "SYNCHRONIZE_PROJECT")]
        public void SyncDatabase()
        {
            // Only assigned when the add-in is suspended. Which text is chosen depends on
            // MyPlugin.ShowTemporaryPrompt.
            string sMessage = null;
            try
            {
                if (!InitializeLicense.IsLicenseValid)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.StartingConfigWizard + System.Environment.NewLine +
                                                                                      Resources.ContactInfo + System.Environment.NewLine +
                                                                                      Resources.SynchronizeDatabase);
                    return;
                }
                else
                {
                    if (InitializeLicense.IsEvaluationLicense)
                    {
                        if (InitializeLicense.EvaluationExpired)
                        {
                            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.ExitingWithEvalLicense + System.Environment.NewLine +
                                                                                              Resources.ContactInfo + System.Environment.NewLine +
                                                                                              Resources.SynchronizeDatabase);
                            return;
                        }
                    }
                }

                // Because of the else-if, the feature-rights check below runs only for full
                // licences. An unexpired evaluation licence gets the notice and goes straight on.
                if (InitializeLicense.IsEvaluationLicense)
                {
                    if (!InitializeLicense.EvaluationExpired)
                    {
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources._Started_using_an_Evaluation_license + System.Environment.NewLine +
                                                                                          InitializeLicense.EvaluationLicenseMessage);
                    }
                }
                else if (!InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.VIEW_ONLY, false) && !InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.SYNC_DATABASE, false))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.LicensingInfoRestrictedFeature + System.Environment.NewLine +
                                                                                      Resources.SynchronizeDatabase);
                    return;
                }


                // A suspended add-in stops the command before the piping-model check.
                if (!(MyPlugin.AddinEnabled))
                {
                    // With ShowTemporaryPrompt set, the message adds a line saying it will not be
                    // shown again this session. Otherwise the shorter text is used. Both include
                    // the project name.
                    if (MyPlugin.ShowTemporaryPrompt)
                        sMessage = "Addin has been suspended for this drawing in project '" + DocumentFunctions.ProjectName + "'. Click 'Enable' in the menu (P3DNW for Autodesk Plant 3D 2015 > Enable) to reactivate." + System.Environment.NewLine +
                                    "This message will not appear again during this session (AutoCAD/Plant3D)" + System.Environment.NewLine +
                                    "Enable the addin to synchronize the data." + System.Environment.NewLine +
                                    "Suspend while in TEST mode to ensure calculation stability.";
                    else
                        sMessage = "Addin has been suspended for this drawing in project '" + DocumentFunctions.ProjectName + "'. Click 'Enable' in the menu (P3DNW for Autodesk Plant 3D 2015 > Enable) to reactivate." + System.Environment.NewLine +
                                    "Enable the addin to synchronize the data." + System.Environment.NewLine +
                                    "Suspend while in TEST mode to ensure calculation stability.";
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(sMessage);
                    return;
                }

                if (!(DocumentFunctions.IsPipingModel))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.NotInPlant3DEnvironment);
                    return;
                }

                try
                {
                    // The save counter is reset before the models are synchronized, and the data
                    // is saved only after SyncModels returns. A failure in SyncModels means
                    // SaveData is not called.
                    DocumentFunctions.SaveCount = 0;
                    DocumentFunctions.SyncModels();
                    DocumentFunctions.SaveData(true);
                }
                catch (SQLiteException)
                {
                    // Only SQLite errors are reported here. Any other exception leaves the inner
                    // try and is rethrown by the outer catch.
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Error while synchronizing the database." + System.Environment.NewLine +
                                                                                      "The database could not updated." + System.Environment.NewLine);
                }

            }
            catch (Exception ex)
            {
                // A bare throw passes the exception on to AutoCAD with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Asks Yes or No on the command line and stores the answer in
        /// Settings.Default.ExplodeArrays. It runs the same guards as SyncDatabase, but its
        /// suspended-add-in message is fixed and does not depend on ShowTemporaryPrompt.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_NCCONFIRM", "CMSA_P3DNW_NCCONFIRM", CommandFlags.Modal, null, "cmsAcP3dNw.chm", "NESTED_COMPONENTS_NOTIFICATION")]
        public void ShowConfirmArrayExplode()
        {
            // These are filled in only once every guard has passed.
            PromptKeywordOptions pKeyOpts=null;
            PromptResult pResult=null;
            string sResult=null;

            try
            {
                if (!InitializeLicense.IsLicenseValid)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.StartingConfigWizard + System.Environment.NewLine +
                                                                                      Resources.ContactInfo + System.Environment.NewLine +
                                                                                      Resources.Changing_nested_component_display);
                    return;
                }
                else
                {
                    if (InitializeLicense.IsEvaluationLicense)
                    {
                        if (InitializeLicense.EvaluationExpired)
                        {
                            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.ExitingWithEvalLicense + System.Environment.NewLine +
                                                                                              Resources.ContactInfo + System.Environment.NewLine +
                                                                                              Resources.Changing_nested_component_display);
                            return;
                        }
                    }
                }

                if (InitializeLicense.IsEvaluationLicense)
                {
                    if (!InitializeLicense.EvaluationExpired)
                    {
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources._Started_using_an_Evaluation_license + System.Environment.NewLine +
                                                                                          InitializeLicense.EvaluationLicenseMessage);
                    }
                }
                else if (!InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.VIEW_ONLY, false) && !InitializeLicense.CheckIfFeatureIsValid(ApplicationFeatures.SYNC_DATABASE, false))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.LicensingInfoRestrictedFeature + System.Environment.NewLine +
                                                                                      Resources.Changing_nested_component_display);
                    return;
                }


                if (!(MyPlugin.AddinEnabled))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Addin has been suspended for this drawing. Click 'Enable' in the menu (P3DNW for Autodesk Plant 3D 2015 > Enable) to reactivate." + System.Environment.NewLine +
                    "This message will not appear again during this session (AutoCAD/Plant3D)" + System.Environment.NewLine +
                    "Enable the addin to change the nested component display setting.");
                    return;
                }
                if (!(DocumentFunctions.IsPipingModel))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.NotInPlant3DEnvironment);
                    return;
                }

                // The prompt text comes from the AskConfirmReusePowerPoint resource.
                pKeyOpts = new PromptKeywordOptions(Addins.Properties.Resources.AskConfirmReusePowerPoint);
                pKeyOpts.Keywords.Add("Yes");
                pKeyOpts.Keywords.Add("No");
                // Turning off arbitrary input limits a typed answer to the two keywords. AllowNone
                // lets the user press Enter to accept the default.
                pKeyOpts.AllowArbitraryInput = false;
                pKeyOpts.AllowNone = true;
                // The default keyword is the current setting: "No" while confirmation is off,
                // "Yes" otherwise.
                pKeyOpts.Keywords.Default = Settings.Default.ExplodeArrays == ExplodeArrayEnum.NeverConfirm ? "No" : "Yes";

                // Any status other than OK, such as a cancel, leaves the stored setting as it was.
                pResult = Application.DocumentManager.MdiActiveDocument.Editor.GetKeywords(pKeyOpts);
                if (pResult.Status == PromptStatus.OK)
                {
                    sResult = pResult.StringResult;
                    // An empty string result is replaced by the default keyword. For example, with
                    // the setting at NeverConfirm the default is "No", so Enter stores
                    // NeverConfirm again.
                    if (string.IsNullOrEmpty(pResult.StringResult))
                    {
                        sResult = pKeyOpts.Keywords.Default;
                    }

                    // sResult is always one of the keywords added above: "Yes" confirms, "No"
                    // turns confirmation off.
                    Settings.Default.ExplodeArrays = sResult == "Yes" ? ExplodeArrayEnum.AlwaysConfirm : ExplodeArrayEnum.NeverConfirm;
                    // Saving persists the user setting so the choice carries over to later
                    // sessions.
                    Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Opens the main help file from the directory of MyPlugin._fiAssembly, not from the _Assy
        /// path set in the constructor.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_HELP", "CMSA_P3DNW_HELP", CommandFlags.Modal)]
        public void ShowHelp()
        {
            try
            {
                // Passing null as the parent control opens the help viewer without an owner
                // window.
                System.Windows.Forms.Help.ShowHelp(null, MyPlugin._fiAssembly.DirectoryName + @"\cmsAcP3dNw.chm");
            }
            catch(System.Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Asks UpdateNotify for a newer version of the host assembly. If one exists, the command
        /// prints both versions and opens the update page.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_CHECKUPDATE", "CMSA_P3DNW_CHECKUPDATE", CommandFlags.Modal)]
        public void CheckUpdate()
        {
            try
            {
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(System.Environment.NewLine + "Checking for updates..." + System.Environment.NewLine +
                                                                                  "This may take a few moments..." + System.Environment.NewLine);
                
                // UpdateAvailable and CurrentVersion are read right after this call returns, so
                // they reflect the check just made.
                UpdateNotify.CheckForUpdate(true, InitializeLicense.HostAssembly);

                if (UpdateNotify.UpdateAvailable)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(InitializeLicense.HostAssembly.GetName().Name + System.Environment.NewLine +
                                                                                      "Update is available. New Verion = " + UpdateNotify.CurrentVersion.ToString() + System.Environment.NewLine +
                                                                                      "Current Version = " + InitializeLicense.HostAssembly.GetName().Version.ToString() + "." + System.Environment.NewLine);

                    // Process.Start with a web address opens it in the system's default browser.
                    System.Diagnostics.Process.Start(@"http://www.updates.example/site/P3DNW_Updates.html"); 
                }
                else
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("No updates available." + System.Environment.NewLine);
                }

            }
            catch (System.Exception ex)
            {
                throw;
            }

        }
        private void UpdateNotify_OnUpdateAvailable(object sender, AutoUpdateEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Errors from _ShowSQLEditor go to the console, not the command line, so the AutoCAD user
        /// sees nothing when the editor fails to open.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_SQLEDIT", "CMSA_P3DNW_SQLEDIT", CommandFlags.Modal, null, "cmsSQLEditor.chm", "The_Query_Pane")]
        public void ShowSQLEditor()
        {
            try
            {
                _ShowSQLEditor();
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            catch { }
        }


        /// <summary>
        /// Fills the static About fields on InitializeLicense and then shows its About window
        /// modally. The fields are set before ShowAboutWindow is called.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_ABOUT", "CMSA_P3DNW_ABOUT", CommandFlags.Modal)]
        public void ShowAbout()
        {
            try
            {

                bool isModal = InitializeLicense.Load();

                InitializeLicense.Caption = "About P3DNW for Autodesk Plant 3D 2015 ";
                InitializeLicense.Copyright = "Copyright ©2018 BrasaTro LLC ";
                InitializeLicense.EndUserAgreement = Addins.Properties.Resources.ELUA;
                InitializeLicense.Image = Addins.Properties.Resources.Application;
                InitializeLicense.WindowTitle = "P3DNW for Autodesk Plant 3D 2015 About";

                // Indexing [0] needs the assembly to carry an AssemblyFileVersionAttribute.
                // Without one, this line throws and the outer catch rethrows.
                var assemblyFileVersion = (AssemblyFileVersionAttribute)_Assy.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0];

                // An empty version string shows "Version unknown" instead.
                InitializeLicense.Version = !(string.IsNullOrEmpty(assemblyFileVersion.Version)) ? assemblyFileVersion.Version : "Version unknown";

                Application.ShowModalWindow(InitializeLicense.ShowAboutWindow());
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Shows the registration window modally. Once it closes, registration events are switched
        /// off.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_REGISTER", "CMSA_P3DNW_REGISTER", CommandFlags.Modal, null, "cmsAcP3dNw.chm", "REGISTRATION_SCREEN")]
        public void Register()
        {
            try
            {
                try
                {
                    // Any error from showing the window or disabling the events is absorbed by the
                    // empty catch, so the command ends without a message.
                    bool? bResult = Application.ShowModalWindow(InitializeLicense.ShowRegisterWindow(true));
                    InitializeLicense.DisableRegistrationEvents();
                }
                catch
                { }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens the add-in management menu for the current project. It stops first if the drawing
        /// is not a piping model or the project has no configuration entry.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_MANAGE", "CMSA_P3DNW_MANAGE", CommandFlags.Modal, null, "cmsAcP3dNw.chm", "MANAGE_ADDIN")]
        public void Manage()
        {
            try
            {
                // A project that is not set up ends the command after this message.
                if (DocumentFunctions.IsPipingModel)
                {
                    // A null entry for the project name in MyPlugin.Projects.ProjectList is
                    // treated as a project that has not been set up.
                    if (MyPlugin.Projects.ProjectList[DocumentFunctions.ProjectName] == null)
                    {
                        Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Project '" + DocumentFunctions.ProjectName + "' has not been setup. Setup the project on the 'Configuration Table Tab'." + System.Environment.NewLine +
                                                                                          "Please run command again." + System.Environment.NewLine);
                        return;
                    }
                }
                // This check is reached for a configured piping model and for any non-piping
                // drawing. Only the latter returns here.
                if (!(DocumentFunctions.IsPipingModel))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.NotInPlant3DEnvironment);
                    return;
                }
                // The licence notification is shown before ixvoNiaMenu.ManageAddin runs.
                MyPlugin.DisplayLicenseNotification();
                BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Menus.ixvoNiaMenu.ManageAddin();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Shows the licence notification, then hands off to _ManageProjects. For a piping model,
        /// _ManageProjects shows the notification again.
        /// </summary>
        [CommandMethod("CMSA_PLANT", "CMSA_P3DNW_PROJECTS", "CMSA_P3DNW_PROJECTS", CommandFlags.Modal, null, "cmsAcP3dNw.chm", "PROJECT_LIST")]
        public void ManageProjects()
        {
            try
            {
                MyPlugin.DisplayLicenseNotification();
                _ManageProjects();
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Called from LISP as (CMSA_P3DNW_ADDINENABLED). With no arguments it returns the string
        /// "1" when the add-in is enabled and "0" otherwise.
        /// </summary>
        [LispFunction("CMSA_P3DNW_ADDINENABLED")]
        public object AddinEnabled(ResultBuffer argBuffer)
        {
            try
            {
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                // If arguments are passed, this empty ResultBuffer is what gets returned.
                object rb = new ResultBuffer();

                try
                {
                    //Test presence of argument passed into function
                    if (argBuffer == null)
                    {
                        // The value reflects MyPlugin.AddinEnabled at the moment of the call.
                        if (MyPlugin.AddinEnabled)
                        {
                            rb = "1";
                        }
                        else
                        {
                            rb = "0";
                        }
                    }

                    return rb;
                }
                catch (LispException lispEx)
                {
                    // Each error type is written to the command line and null is returned, which a
                    // LISP caller receives as nil.
                    ed.WriteMessage("\n{0}", lispEx.Message);
                    return null;
                }
                catch (Autodesk.AutoCAD.Runtime.Exception acEx)
                {
                    ed.WriteMessage("\n{0}", acEx.Message);
                    return null;
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage("\n{0}", ex.Message);
                    return null;
                }
            }
            catch (System.Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens the main customization file named by the MENUNAME system variable. For each
        /// workspace that lacks the add-in's ribbon tab, it copies the tab from the add-in's own
        /// .cuix file into that workspace.
        /// </summary>
        internal static void LoadMenuToWorkspace()
        {
            try
            {
                string sMainMenuFile = Application.GetSystemVariable("MENUNAME").ToString();

                // MENUNAME holds the main customization file path, so the workspaces edited here
                // are the user's main ones.
                Autodesk.AutoCAD.Customization.CustomizationSection oMainCuiSection = new CustomizationSection((string)Application.GetSystemVariable("MENUNAME"));

                PartialCuiFileCollection col = oMainCuiSection.PartialCuiFiles;

                foreach (Workspace workSpace in oMainCuiSection.Workspaces)
                {
                    // A workspace that already references the tab is skipped, so repeated calls do
                    // not add it twice.
                    if (workSpace.WorkspaceRibbonRoot.FindTabReference(C_SMENUGROUP, C_SRIBBONTABID) == null)
                    {
                        // The add-in's .cuix file is reopened for each workspace that needs the
                        // tab. The lookup is by alias, using C_SRIBBONTABID.
                        RibbonTabSource addedTabSource = new CustomizationSection(C_SMENUPATH + C_SMENUNAME).MenuGroup.RibbonRoot.FindTabWithAlias(C_SRIBBONTABID);
                        oMainCuiSection.MergeOrAddTabToWorkspace(workSpace, addedTabSource);


                        // The main file is saved and all menus reloaded right after each merge
                        // that changed it. With three workspaces missing the tab, this can happen
                        // three times.
                        if (oMainCuiSection.IsModified)
                        {
                            oMainCuiSection.Save();
                            Autodesk.AutoCAD.ApplicationServices.Application.ReloadAllMenus();

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens the SQL editor on the current document's connection string and places it in a
        /// palette. Any exception in the outer block ends the method without a message.
        /// </summary>
        internal static void _ShowSQLEditor()
        {
            int iHost = 0;
            SQLEditor oSQLEditor;
            try
            {
                // The licence is loaded and the notification shown before the editor is built.
                InitializeLicense.Load();
                MyPlugin.DisplayLicenseNotification();

                // TILEMODE is 1 in model space and 0 on a paper-space layout, so the editor's
                // second argument is true only on a layout.
                iHost = Convert.ToInt32(Application.GetSystemVariable("TILEMODE"));
                oSQLEditor = new SQLEditor(DocumentFunctions.ConnectionString, (iHost == 0));
                
                try
                {
                    // The shared Connection string is aligned with the document's before the
                    // palette is created. Errors here go to the console and do not stop the
                    // palette.
                    if (Connection.ConnectionString != DocumentFunctions.ConnectionString)
                        Connection.ConnectionString = DocumentFunctions.ConnectionString;
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {

                    System.Console.WriteLine(ex.Message);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }

                // The palette is created last, after the editor and the connection string are
                // ready.
                MyPlugin.CreateSQLEditorPalette(oSQLEditor);
                
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the project-management window modally in a piping model, then reloads the project
        /// list. The database connection string is put back to the value it had before the window
        /// opened.
        /// </summary>
        internal static void _ManageProjects()
        {
            try
            {
                if (!(DocumentFunctions.IsPipingModel))
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Resources.NotInPlant3DEnvironment);
                    return;
                }
                MyPlugin.DisplayLicenseNotification();
                string sCurCon = null;
                try
                {
                    // The flag is set before the window opens, so code running while it is open
                    // can see that projects are being managed.
                    bIsManagingProjects = true;
                    // Saved before the window opens. Whatever connection string the window leaves
                    // behind is replaced by this value afterwards.
                    sCurCon = Database.Connection.ConnectionString;
                    Application.ShowModalWindow(WizardFunctions.ManageProjects());
                    // The project list is reloaded before the connection string is restored.
                    MyPlugin.Projects.Load();

                    Database.Connection.ConnectionString = sCurCon;
                    bIsManagingProjects = false;
                }
                catch (Autodesk.AutoCAD.Runtime.Exception ex)
                {
                    // The error is shown, and the flag and the connection are put back as on a
                    // normal close.
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n{0}", ex.Message);
                    // sCurCon is still null when reading the connection string itself failed. In
                    // that case there is nothing to restore.
                    if (sCurCon != null) { Database.Connection.ConnectionString = sCurCon; }
                    bIsManagingProjects = false;
                }
                catch (Exception ex)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n{0}", ex.Message);
                    if (sCurCon != null) { Database.Connection.ConnectionString = sCurCon; }
                    bIsManagingProjects = false;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
