/*
 * Builds the add-in's project-management and setup-wizard forms and fills them from the current
 * document and the license state. ManageProjects and RunWizard both hand MyPlugin.Projects to the
 * form they create. RunWizard also copies DocumentFunctions' connection string into the Database
 * Connection class, and it keeps the wizard it builds in a static field. Callers receive the
 * configured forms and show them themselves.
 */
using System;

using Autodesk.AutoCAD.Windows;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Help;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Exceptions;

using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions
{
    internal static class WizardFunctions
    {
        /// <summary>
        /// RunWizard sets this to true. Nothing in this class sets it back to false.
        /// </summary>
        internal static bool WizardActive { get; set; }

        private static SetupWizard _SetupWizard;

        internal static string DrawingFile { get; set; }

        internal static ManageProjects ManageProjects()
        {
            ManageProjects _Manage = new ManageProjects(BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.MyPlugin.Projects);

            // Derives the SQL editor help path by swapping the file name inside the main help
            // path, so both files must sit in the same folder. If the path lacks that name, it is
            // left unchanged.
            _Manage.SQLEditorHelpFile = HelpProvider.HelpFile.Replace("acP3dNwHelp.chm", "cmsgSQLEditor.chm");

            // Only an evaluation license that has not expired adds text to the title. A full
            // license or an expired evaluation leaves the title as the form set it.
            if (InitializeLicense.IsEvaluationLicense)
            {
                if (!InitializeLicense.EvaluationExpired)
                {
                    _Manage.Title = _Manage.Title + " - Evaluation Version" + System.Environment.NewLine + InitializeLicense.EvaluationLicenseMessage;
                }
            }

            return _Manage;
        }

        internal static SetupWizard RunWizard(string sProjectName)
        {
            try
            {
                WizardActive = true;
                // Set before the wizard is constructed, so the shared connection already points at
                // the current document's connection string.
                BrasaTro.TalsaVio.AutoCAD.Plant3D.Database.Connection.ConnectionString = DocumentFunctions.ConnectionString;

                _SetupWizard = new SetupWizard(BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.MyPlugin.Projects, DocumentFunctions.ProjectName, DocumentFunctions.Plant3DProjectFile, true);

                // The checks run in order, so an invalid license is reported even when it is also
                // an evaluation license. An expired evaluation clears IsLicenseValid without
                // changing the title.
                if (!InitializeLicense.IsLicenseValid)
                {
                    _SetupWizard.Title = _SetupWizard.Title + " - Warning: You do not have a valid license to connect to SQL Database.";
                    _SetupWizard.LicenseMessage = "No Valid License for gartaLia." + System.Environment.NewLine + "Please contact software supplier.";
                    _SetupWizard.IsLicenseValid = false;
                }
                else if (InitializeLicense.IsEvaluationLicense)
                {
                    if (InitializeLicense.EvaluationExpired)
                    {
                        _SetupWizard.LicenseMessage = "The evaluation license has expired." + System.Environment.NewLine + "Please contact software supplier.";
                        _SetupWizard.IsLicenseValid = false;
                    }
                    else
                    {
                        _SetupWizard.Title = _SetupWizard.Title + "  " + System.Environment.NewLine + InitializeLicense.EvaluationLicenseMessage;
                        _SetupWizard.LicenseMessage = "This is an evaluation license." + System.Environment.NewLine + InitializeLicense.EvaluationLicenseMessage;
                        _SetupWizard.IsLicenseValid = true;
                    }
                }
                else if (InitializeLicense.IsFloatingLicense || InitializeLicense.IsLicenseValid)
                {
                    _SetupWizard.IsLicenseValid = true;
                }

                try
                {
                    // Copied after the license state is set, so the wizard opens with the current
                    // document's project file, server and database filled in.
                    _SetupWizard.ProjectPipingFile = DocumentFunctions.Plant3DProjectFile;
                    _SetupWizard.Plant3DDatabaseServer = DocumentFunctions.ServerName;
                    _SetupWizard.SelectedPlant3DDatabase = DocumentFunctions.DatabaseName;

                    // Kept off the taskbar. The returned form is shown by the caller.
                    _SetupWizard.ShowInTaskbar = false;
                    return _SetupWizard;
                }
                catch (System.Data.SQLite.SQLiteException SQL)
                {
                    throw;
                }
            }
            catch (ConfigurationCancelled UserClosed)
            {
                throw UserClosed;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception acEx)
            {
                throw acEx;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return default;
        }


        /// <summary>
        /// Creates a new SelectQueries on each call. No instance is cached.
        /// </summary>
        internal static SelectQueries SelectQueries()
        {
            return new SelectQueries();
        }
    }
}
