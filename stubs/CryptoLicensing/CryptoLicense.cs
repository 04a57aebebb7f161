// Stand-in for the LogicNP CryptoLicensing library, which no package registry serves.
// It is a licence-server stand-in and it always refuses: no key, stored licence or service
// activation ever gives the status Valid, and activation and service calls fail.
// Only the members that this repository calls are here.
using System;

namespace LogicNP.CryptoLicensing
{
    /// <summary>Where a licence is stored.</summary>
    public enum LicenseStorageMode
    {
        None,
        ToRegistry,
        ToFile
    }

    /// <summary>The outcome of validating a licence.</summary>
    public enum LicenseStatus
    {
        NotValidated,
        Valid,
        Invalid,
        ActivationFailed,
        CryptoLicensingModuleTampered,
        CumulativeRunTimeExceeded,
        DateRollbackDetected,
        Deactivated,
        DebuggerDetected,
        DomainInvalid,
        EvaluationExpired,
        EvaluationTampered,
        ExecutionsExceeded,
        Expired,
        GenericFailure,
        HostAssemblyDifferent,
        InstancesExceeded,
        LocalTimeInvalid,
        MachineCodeInvalid,
        RemoteSessionDetected,
        RunTimeExceeded,
        SerialCodeInvalid,
        ServiceNotificationFailed,
        SignatureInvalid,
        StrongNameVerificationFailed,
        UniqueUsageDaysExceeded,
        UsageDaysExceeded,
        UsageModeInvalid
    }

    /// <summary>A licence that never validates.</summary>
    public class CryptoLicense
    {
        private string licenseCode;

        /// <summary>The validation key is not used: no key makes a licence valid here.</summary>
        public CryptoLicense(string validationKey)
        {
            Status = LicenseStatus.NotValidated;
        }

        public LicenseStorageMode StorageMode { get; set; }

        public string AssemblyStoragePath { get; set; }

        public string LicenseServiceURL { get; set; }

        public LicenseStatus Status { get; private set; }

        public bool ActivationsAreFloating { get { return false; } }

        public int MaxUsageDays { get { return 0; } }

        public int CurrentUsageDays { get { return 0; } }

        /// <summary>Setting a code validates it; the stand-in has no key that passes.</summary>
        public string LicenseCode
        {
            get { return licenseCode; }
            set
            {
                licenseCode = value;
                Status = string.IsNullOrEmpty(value) ? LicenseStatus.NotValidated : LicenseStatus.SignatureInvalid;
            }
        }

        public string GetLocalMachineCodeAsString()
        {
            return Convert.ToBase64String(GetLocalMachineCode());
        }

        public virtual byte[] GetLocalMachineCode()
        {
            return System.Text.Encoding.UTF8.GetBytes(Environment.MachineName);
        }

        /// <summary>No licence is stored by the stand-in.</summary>
        public bool Load()
        {
            Status = LicenseStatus.Invalid;
            return false;
        }

        public bool Save()
        {
            return false;
        }

        public void DeactivateLocally()
        {
            Status = LicenseStatus.Deactivated;
        }

        /// <summary>There is no licence service to reach.</summary>
        public bool EnableInLicenseService()
        {
            Status = LicenseStatus.ServiceNotificationFailed;
            return false;
        }

        public bool IsEvaluationLicense()
        {
            return false;
        }

        public bool IsEvaluationExpired()
        {
            return false;
        }

        public Exception GetStatusException(LicenseStatus status)
        {
            return new Exception("The licence is not valid: " + status);
        }
    }
}
