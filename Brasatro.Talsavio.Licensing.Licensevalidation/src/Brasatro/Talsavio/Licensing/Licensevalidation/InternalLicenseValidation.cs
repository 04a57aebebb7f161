/*
 * Keeps the licence in LicenseLibrary's static License and Host, so every instance reads the same
 * licence, and adds only the last load error. Load sets the host once and checks the licence,
 * turning any failure into a LicensingException plus an error status. RegisterLicense tries a
 * server or a key and returns the new status. The read-only properties derive validity, evaluation
 * and floating details from License, and Dispose clears the shared licence.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;
using LogicNP.CryptoLicensing;

namespace Brasatro.Talsavio.Licensing.Licensevalidation
{
    /// <summary>
    /// The licence state behind InitializeLicense and the About window, kept in LicenseLibrary's
    /// single License. A failed load is reported in Status as "Error: ..." until the next load.
    /// </summary>
    public class InternalLicenseValidation
    {
        private string _Error;

        private static CMSLicenseObject License
        {
            get { return LicenseLibrary.License; }
        }

        public Assembly HostAssembly
        {
            // Before any Load sets a host, the entry assembly is used; that is null when no
            // managed executable started the process.
            get { return LicenseLibrary.Host ?? Assembly.GetEntryAssembly(); }
        }

        public Dictionary<string, string> UserData { get; } = new Dictionary<string, string>();

        public bool Load(Assembly host)
        {
            // The first host wins, so later loads from other assemblies do not change it.
            if (LicenseLibrary.Host == null) LicenseLibrary.Host = host;
            try
            {
                // Cleared before checking so that an earlier failure does not hide a licence that
                // is now valid.
                _Error = null;
                EnsureLicense();
                CryptoLicense lic = License;
                LicenseLibrary.CheckLicense(ref lic);
                return IsLicenseValid;
            }
            catch (Exception ex)
            {
                // Kept so that Status shows the message and IsLicenseValid stays false until the
                // next successful Load, while the caller still gets the exception.
                _Error = "Error: " + ex.Message;
                throw new LicensingException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks the server when one is given, else the key; only a valid licence is saved.
        /// Returns the resulting Status.
        /// </summary>
        public string RegisterLicense(string sLicenseKey, string sLicenseServer)
        {
            EnsureLicense();
            _Error = null;
            try
            {
                // A blank or whitespace server counts as none; a given server is trimmed both for
                // the check and for the save.
                if (!string.IsNullOrWhiteSpace(sLicenseServer))
                {
                    LicenseLibrary.CheckLicenseServer(sLicenseServer.Trim());
                    if (IsLicenseValid) LicenseLibrary.SaveLicenseServer(sLicenseServer.Trim());
                }
                else
                {
                    LicenseLibrary.CheckLicense((sLicenseKey ?? "").Trim());
                    LicenseLibrary.Save();
                    LicenseLibrary.SaveLicenseKey(sLicenseKey.Trim());
                }
            }
            catch (Exception)
            {
                // The refusal reason stays in the licence's status.
            }
            return Status;
        }

        private static void EnsureLicense()
        {
            // Creates the shared licence lazily with LicenseLibrary's validation key, so the check
            // below always has an object to work on.
            if (License == null) LicenseLibrary.License = new CMSLicenseObject(LicenseLibrary.validationKey);
        }

        public bool IsLicenseValid
        {
            // A pending load error overrides whatever the licence reports.
            get { return _Error == null && License != null && License.Status == LicenseStatus.Valid; }
        }

        public bool IsEvaluationLicense
        {
            get { return License != null && License.IsEvaluationLicense(); }
        }

        public bool EvaluationExpired
        {
            get { return License != null && (License.IsEvaluationExpired() || License.Status == LicenseStatus.EvaluationExpired); }
        }

        public string EvaluationLicenseMessage
        {
            get { return License == null ? "" : LicenseLibrary.LicenseType; }
        }

        public bool IsFloatingLicense
        {
            get { return LicenseLibrary.LicenseIsFloating; }
        }

        public string FloatingLicenseMessage
        {
            get { return IsFloatingLicense ? "Floating License - " + LicenseServer : ""; }
        }

        public string LicenseServer
        {
            get { return License?.LicenseServiceURL ?? ""; }
        }

        /// <summary>The status name (LicenseStatus), or "Error: ..." after a failed load.</summary>
        public string Status
        {
            // A load error comes first, then NotValidated when no licence exists, then the
            // licence's own status as an enum name such as "Valid".
            get { return _Error ?? (License == null ? LicenseStatus.NotValidated : License.Status).ToString(); }
        }

        /// <summary>A feature is granted only by a valid licence whose evaluation has not expired.</summary>
        public bool CheckIfFeatureIsValid(ApplicationFeatures feature, bool bShowMessage)
        {
            // An expired evaluation is refused even while the status still reads Valid.
            bool valid = IsLicenseValid && !(IsEvaluationLicense && EvaluationExpired);
            if (!valid && bShowMessage)
                MessageBox.Show("The feature " + feature + " is not licensed." + Environment.NewLine + Status.ToDisplayString());
            return valid;
        }

        public void Dispose()
        {
            LicenseLibrary.License = null;
            _Error = null;
        }
    }
}
