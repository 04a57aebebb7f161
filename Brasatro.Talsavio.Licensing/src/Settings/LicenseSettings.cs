/*
 * Plain settings holder for license and evaluation options, marked [Serializable]. The
 * configuration file path is only stored here, never read. EvaluationKey falls back to
 * DefaultEvaluationKey whenever its own value is null or empty.
 */
using System;


namespace Brasatro.Talsavio.Licensing.Settings
{
    [Serializable]
    public class LicenseSettings
    {
        private bool bIsInitializing = false;

        public LicenseSettings()
        {
        }

        /// <summary>
        /// Only records the path; nothing is loaded from it here.
        /// </summary>
        public LicenseSettings(string sConfigFile)
        {
            _sConfigurationFile = sConfigFile;
        }

        private string _sConfigurationFile;

        public string ConfigurationFile
        {
            get
            {
                return _sConfigurationFile;
            }
            set
            {
                _sConfigurationFile = value;
            }

        }

        public string LicenseKey { get; set; }

        public string LicenseServer { get; set; }

        public bool IsLicenseServerSecure { get; set; }

        /// <summary>
        /// If the stored key is null or empty, DefaultEvaluationKey is returned instead, and that
        /// can itself be null when it was never set.
        /// </summary>
        public string EvaluationKey{
            get
            {
                if (string.IsNullOrEmpty(_sEvaluationKey))
                {
                    return DefaultEvaluationKey;
                }
                return _sEvaluationKey;
            }
            set
            {
                _sEvaluationKey = value;
            }
        }

        public string EvaluationServer { get; set; }

        public string CompanyName { get; set; }

        public string CompanyContactName { get; set; }

        public string CompanyContactEmail { get; set; }
        
        public string EvaluationProject { get; set; }

        public string DefaultEvaluationKey { get; set; }

        private string _sDefaultEvaluationKey;

        private string _sEvaluationKey;

        /// <summary>
        /// Held as a short, so the count is limited to the range -32768 to 32767.
        /// </summary>
        public short NumberOfUsers { get; set; }

    }
}
