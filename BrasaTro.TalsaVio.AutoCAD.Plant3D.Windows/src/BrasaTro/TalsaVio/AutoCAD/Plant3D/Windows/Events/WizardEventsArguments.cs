/*
 * Holds a set of text values and one yes/no flag, and passes them to event handlers as an
 * EventArgs object. Nothing is filled in at construction. The code that raises the event sets the
 * properties, and the handlers read them back. No property checks or changes what it is given, so
 * any two properties can be set in any order.
 */
using System;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events
{
    public class WizardEventsArguments : EventArgs
    {
        #region Constructors

        /// <summary>
        /// The constructor sets nothing, so every string property starts as null until the code
        /// raising the event assigns it. Handlers should allow for null.
        /// </summary>
        public WizardEventsArguments() { }

        #endregion Constructors


        #region Private Variables

        /// <summary>
        /// Each property reads and writes exactly one of these fields without trimming or
        /// validation. Empty or malformed text reaches handlers unchanged.
        /// </summary>
        private string companyName;
        private string companyContactName;
        private string companyContactEmail;
        private string evaluationProject;
        private string licenseKey;
        private string licenseServer;
        private string licenseSettingsFile;
        private string licenseProjectFile;
        /// <summary>
        /// This is kept as text and never parsed here. A non-numeric entry is stored as given, and
        /// any conversion to a number is left to the reader.
        /// </summary>
        private string numberOfUsers;
        private string serverName;
        /// <summary>
        /// A bool field defaults to false, so an unset flag reads as not secure.
        /// </summary>
        private bool isServerSecure;
        #endregion


        #region Properties

        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string CompanyContactName
        {
            get { return companyContactName; }
            set { companyContactName = value; }
        }

        public string CompanyContactEmail
        {
            get { return companyContactEmail; }
            set { companyContactEmail = value; }
        }

        public string EvaluationProject
        {
            get { return evaluationProject; }
            set { evaluationProject = value; }
        }

        public string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }

        public string LicenseServer
        {
            get { return licenseServer; }
            set { licenseServer = value; }
        }

        public string LicenseSettingsFile
        {
            get { return licenseSettingsFile; }
            set { licenseSettingsFile = value; }
        }

        public string LicenseProjectFile
        {
            get { return licenseProjectFile; }
            set { licenseProjectFile = value; }
        }

        public string NumberOfUsers
        {
            get { return numberOfUsers; }
            set { numberOfUsers = value; }
        }

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        public bool IsServerSecure
        {
            get { return isServerSecure; }
            set { isServerSecure = value; }
        }

        #endregion
    }
}
