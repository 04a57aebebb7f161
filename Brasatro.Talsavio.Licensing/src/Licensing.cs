/*
 * Wraps a CryptoLicensing license object behind static helpers that host applications call to
 * load, check, save, activate and release a license, and to request new license codes from a web
 * service. CMSLicenseObject takes its machine code from the computer's network domain name when
 * one can be read, and otherwise uses the library's own machine code. LicenseLibrary keeps a
 * single shared CMSLicenseObject in its static License field, and most of its members read or
 * write that field. License must therefore be assigned before LicenseFilePath, the CheckLicense
 * overloads, SetLicense or LicenseType are used. Each status check also copies the license's
 * floating-activation setting into LicenseIsFloating.
 */
using System;
using System.Diagnostics;
using System.Text;
using Brasatro.Talsavio.Licensing.Settings;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Windows.Input;
using LogicNP.CryptoLicensing;
using System.Management;
using System.Reflection;
using System.Net.NetworkInformation;


namespace Brasatro.Talsavio.Licensing
{
    /// <summary>
    /// Signature for handlers that receive the user, company, profile and license code details
    /// carried by GenerateLicenseEventArgs.
    /// </summary>
    public delegate void OnGenerateLicenseEvent(object sender, GenerateLicenseEventArgs e);

    /// <summary>
    /// License object whose machine code is the UTF-8 bytes of the DNS domain name, so machines in
    /// the same domain report the same code. A machine with no domain name, or one where the lookup
    /// throws, gets the library's default code.
    /// </summary>
    public class CMSLicenseObject : CryptoLicense
    {
        /// <summary>
        /// Hands the validation key unchanged to the base CryptoLicense constructor.
        /// </summary>
        public CMSLicenseObject(string validationKey) : base(validationKey) { }

        public string LicenseCodeBindingString { get; set; }

        /// <summary>
        /// Uses the same domain-first rule as GetLocalMachineCode but returns text. For example,
        /// domain "corp.local" gives "Y29ycC5sb2NhbA==". LicenseLibrary.MachineCode calls this
        /// through a CMSLicenseObject reference, so this version is the one that runs there.
        /// </summary>
        public string GetLocalMachineCodeAsString()
        {
            byte[] bytLmc = null;
            try
            {
                // Any exception while reading the domain is treated the same as having no domain.
                bytLmc = GetDomainID();
            }
            catch
            {
                bytLmc = null;
            }
            if (bytLmc == null || bytLmc.Length == 0)
            {
                // No usable domain, so defer to the library's own machine code string.
                return base.GetLocalMachineCodeAsString();
            }
            else
            {
                // Base64 of the domain bytes, the form the library gives its own machine code in.
                return Convert.ToBase64String(bytLmc);
            }
        }

        /// <summary>
        /// Replaces the library's machine-code source. It follows the same rule as the string form,
        /// so both report the same domain bytes whenever a domain name is found.
        /// </summary>
        public override byte[] GetLocalMachineCode()
        {
            byte[] LicenseKey = null;
            try
            {
                LicenseKey = GetDomainID();
            }
            catch
            {
                LicenseKey = null;
            }

            if (LicenseKey == null || LicenseKey.Length == 0)
            {
                LicenseKey = base.GetLocalMachineCode();
            }

            return LicenseKey;
        }

        /// <summary>
        /// Walks the WMI Win32_Processor instances and returns the UTF-8 bytes of the first
        /// non-empty ProcessorId. Returns null when no instance has one.
        /// </summary>
        internal static byte[] GetCPUId()
        {
            ManagementClass mac = new ManagementClass("Win32_Processor");
            foreach (ManagementObject mo in mac.GetInstances())
            {
                string CpuId = mo.Properties["ProcessorId"].Value.ToString();
                if (CpuId != null && CpuId.Length > 0)
                {
                    return Encoding.UTF8.GetBytes(CpuId);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the UTF-8 bytes of the DNS domain name reported by IPGlobalProperties, or null
        /// when that name is null or empty.
        /// </summary>
        internal static byte[] GetDomainID()
        {
            string s = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            if (s != null && s.Length > 0)
            {
                return Encoding.UTF8.GetBytes(s);
            }
            return null;
        }
    }

    /// <summary>
    /// Payload for OnGenerateLicenseEvent describing who a generated license belongs to.
    /// </summary>
    public class GenerateLicenseEventArgs : EventArgs
    {
        /// <summary>
        /// The users name associated with the license
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Users email address
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Users company
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Associated profile
        /// </summary>
        public string Profile { get; set; }

        /// <summary>
        /// Complete license code associated with the user.
        /// </summary>
        public string LicenseCode { get; set; }
    }

    /// <summary>
    /// Library to share with all applications
    /// </summary>
    public class LicenseLibrary
    {

        /// <summary>
        /// The base string to be used for the license servers
        /// {0} is the profile extension.
        /// </summary>
        private static string sLicenseServerFormat = "{0}/CMSScriptEditor/Service.asmx";

        /// <summary>
        /// Validation key used for all license interactions
        /// This key is sent to each license that is generated.
        /// This controls the encryption which is tied to the
        /// application.
        /// </summary>
        public static string validationKey = @"VALIDATION_KEY_PLACEHOLDER";

        public static string LicenseConfigPath { get; set; }

        /// <summary>
        /// Cached copy of License.ActivationsAreFloating. Every CheckLicense overload,
        /// CheckLicenseServer, SetLicense and GetStatus refresh it, so it can go stale if License
        /// changes by another path.
        /// </summary>
        public static bool LicenseIsFloating = false;

        /// <summary>
        /// The shared license every helper operates on. Callers assign it directly, or
        /// CheckLicense(ref) replaces it through GetStatus.
        /// </summary>
        public static CMSLicenseObject License;

        public static string ServerType { get; set; }

        /// <summary>
        /// Machine code of the shared license as text. Returns an empty string whenever the call
        /// throws, including when License is still null.
        /// </summary>
        public static string MachineCode
        {
            get
            {
                try
                {
                    return License.GetLocalMachineCodeAsString();
                }
                catch
                {
                    return "";
                }
            }
        }

        public static string LicenseFile { get; set; }

        private static string _LicenseFilePath;
        /// <summary>
        /// Setting this value is treated as choosing a directory: the shared license switches to
        /// file storage and the directory is created if it is missing.
        /// </summary>
        public static string LicenseFilePath
        {
            get
            {
                return _LicenseFilePath;
            }
            set
            {
                // Runs before the directory step, so a null License throws before any directory is
                // created.
                License.StorageMode = LicenseStorageMode.ToFile;
                if (!Directory.Exists(value))
                {
                    Directory.CreateDirectory(value);
                }
                _LicenseFilePath = value;
            }
        }

        public static string Server { get; set; }

        /// <summary>
        /// Returns the library's save result, or false if saving throws.
        /// </summary>
        public static bool Save()
        {
            try
            {
                return License.Save();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copied onto License by CheckLicense(ref) just before it loads.
        /// </summary>
        public static string AssemblyStoragePath;

        public static Assembly Host { get; set; }

        public static void SaveLicenseKey(string sLicKey)
        {
        }

        public static void SaveLicenseServer(string sLicServer)
        {
        }

        /// <summary>
        /// Calls DeactivateLocally on the shared license. Returns true unless that call throws.
        /// </summary>
        public static bool ReleaseLicense()
        {
            try
            {
                License.DeactivateLocally();
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the current License and adopts the caller's object only when LicenseFilePath does
        /// not name an existing file. In either case it returns the shared License with the
        /// floating flag refreshed. Load runs on the old License before GetStatus swaps in
        /// _License. That cast throws InvalidCastException if the caller passes a plain
        /// CryptoLicense.
        /// </summary>
        public static CMSLicenseObject CheckLicense(ref CryptoLicense _License)
        {
            if (!File.Exists(LicenseFilePath))
            {
                License.AssemblyStoragePath = AssemblyStoragePath;
                License.Load();
                LicenseLibrary.GetStatus(ref _License);
            }
            LicenseIsFloating = License.ActivationsAreFloating;
            return License;
        }

        /// <summary>
        /// Assigns the code, then reads Status. Any status other than Valid is thrown as a plain
        /// Exception whose message is the status name.
        /// </summary>
        public static CMSLicenseObject CheckLicense(string sLicenseKey, string sLicenseServer)
        {
            License.LicenseCode = sLicenseKey;
            LicenseIsFloating = License.ActivationsAreFloating;
            if (License.Status != LicenseStatus.Valid) throw new Exception(License.Status.ToString());

            return License;
        }

        /// <summary>
        /// Same as the overload above, except a non-Valid status is thrown as the exception the
        /// library builds with GetStatusException.
        /// </summary>
        public static CMSLicenseObject CheckLicense(string sLicenseKey)
        {
            License.LicenseCode = sLicenseKey;
            LicenseIsFloating = License.ActivationsAreFloating;
            if (License.Status != LicenseStatus.Valid) throw License.GetStatusException(License.Status);
            return License;
        }

        /// <summary>
        /// Points the license at the given service URL and enables it there. On Valid it shows a
        /// message box, clears the license code and saves, so the saved license has an empty code.
        /// The floating flag is refreshed whatever the outcome.
        /// </summary>
        public static CMSLicenseObject CheckLicenseServer(string sLicenseServer)
        {
            License.LicenseServiceURL = sLicenseServer;
            License.EnableInLicenseService();
            if (License.Status == LicenseStatus.Valid)
            {
                MessageBox.Show("License is valid");
                License.LicenseCode = "";
                License.Save();
            }
            LicenseIsFloating = License.ActivationsAreFloating;
            return License;
        }

        /// <summary>
        /// Like CheckLicense(string), but returns License even when the status is not Valid,
        /// leaving that check to the caller.
        /// </summary>
        public static CMSLicenseObject SetLicense(string sLicenseKey)
        {
            License.LicenseCode = sLicenseKey;
            LicenseIsFloating = License.ActivationsAreFloating;
            if (License.Status != LicenseStatus.Valid)
            {
            }
            return License;
        }

        /// <summary>
        /// Replaces the shared License with the caller's object, so later static calls act on that
        /// instance.
        /// </summary>
        private static void GetStatus(ref CryptoLicense _License)
        {
            License = (CMSLicenseObject)_License;
            if (License.Status != LicenseStatus.Valid)
            {
            }
            LicenseIsFloating = License.ActivationsAreFloating;
        }

        /// <summary>
        /// Returns the library's result of enabling the license in the license service at whatever
        /// LicenseServiceURL is already set.
        /// </summary>
        public static bool ActivateFloatingLicense()
        {
            return License.EnableInLicenseService();
        }

        public static string Register(ref CryptoLicense _License)
        {
            return "";
        }

        /// <summary>
        /// Status text for display. For example, MaxUsageDays 30 and CurrentUsageDays 12 give
        /// "Evaluation License - 18 Days Remaining." Any status other than Valid returns "Invalid
        /// License" first, and an empty string is returned when no other branch applies.
        /// </summary>
        public static string LicenseType
        {
            get
            {
                if (License.Status != LicenseStatus.Valid)
                {
                    return "Invalid License";
                }
                if (License.Status == LicenseStatus.Valid && License.IsEvaluationLicense())
                {
                    return "Evaluation License - " + (License.MaxUsageDays - License.CurrentUsageDays).ToString() + " Days Remaining.";
                }
                else if (License.IsEvaluationExpired())
                {
                    return "Evaluation License Expired";
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Maps each listed status to "License Status &lt;words&gt;", for example
        /// DateRollbackDetected gives "License Status Date Rollback Detected".
        /// </summary>
        public static string StatusToString(LicenseStatus _LicStatus)
        {
            string sStatus = "License Status {0}";
            switch (_LicStatus)
            {
                case LicenseStatus.ActivationFailed:
                    return string.Format(sStatus, "Activation Failed");

                case LicenseStatus.CryptoLicensingModuleTampered:
                    return string.Format(sStatus, "CryptoLicensing Module Tampered");

                case LicenseStatus.CumulativeRunTimeExceeded:
                    return string.Format(sStatus, "Cumulative RunTime Exceeded");

                case LicenseStatus.DateRollbackDetected:
                    return string.Format(sStatus, "Date Rollback Detected");

                case LicenseStatus.Deactivated:
                    return string.Format(sStatus, "License Deactivated");

                case LicenseStatus.DebuggerDetected:
                    return string.Format(sStatus, "Debugger Detected");

                case LicenseStatus.DomainInvalid:
                    return string.Format(sStatus, "Domain Invalid");

                case LicenseStatus.EvaluationExpired:
                    return string.Format(sStatus, "Evaluation Expired");

                case LicenseStatus.EvaluationTampered:
                    return string.Format(sStatus, "Evaluation Tampered");

                case LicenseStatus.ExecutionsExceeded:
                    return string.Format(sStatus, "Executions Exceeded");

                case LicenseStatus.Expired:
                    return string.Format(sStatus, "Expired");

                case LicenseStatus.GenericFailure:
                    return string.Format(sStatus, "Generic Failure");

                case LicenseStatus.HostAssemblyDifferent:
                    return string.Format(sStatus, "HostAssemblyDifferent");

                case LicenseStatus.InstancesExceeded:
                    return string.Format(sStatus, "Instances Exceeded");

                case LicenseStatus.Invalid:
                    return string.Format(sStatus, "Invalid");

                case LicenseStatus.LocalTimeInvalid:
                    return string.Format(sStatus, "Local Time Invalid");

                case LicenseStatus.MachineCodeInvalid:
                    return string.Format(sStatus, "Machine Code Invalid");

                case LicenseStatus.NotValidated:
                    return string.Format(sStatus, "Not Validated");

                case LicenseStatus.RemoteSessionDetected:
                    return string.Format(sStatus, "Remote Session Detected");

                case LicenseStatus.RunTimeExceeded:
                    return string.Format(sStatus, "Run Time Exceeded");

                case LicenseStatus.SerialCodeInvalid:
                    return string.Format(sStatus, "Serial Code Invalid");

                case LicenseStatus.ServiceNotificationFailed:
                    return string.Format(sStatus, "Service Notification Failed");

                case LicenseStatus.SignatureInvalid:
                    return string.Format(sStatus, "Signature Invalid");

                case LicenseStatus.StrongNameVerificationFailed:
                    return string.Format(sStatus, "Strong Name Verification Failed");

                case LicenseStatus.UniqueUsageDaysExceeded:
                    return string.Format(sStatus, "Unique Usage Days Exceeded");

                case LicenseStatus.UsageDaysExceeded:
                    return string.Format(sStatus, "Usage Days Exceeded");

                case LicenseStatus.UsageModeInvalid:
                    return string.Format(sStatus, "Usage Mode Invalid");

                case LicenseStatus.Valid:
                    return string.Format(sStatus, "Valid");
            }
            // Any status not listed above falls back to the bare enum name, without the prefix.
            return _LicStatus.ToString();
        }

        /// <summary>
        /// Opens the address with Process.Start under a WPF app-starting cursor. Failures are
        /// swallowed, and the finally block restores the normal cursor either way.
        /// </summary>
        public static void ShowRegistration(string sWebAddress)
        {
            try
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.AppStarting;
                Process.Start(sWebAddress);
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same source as CMSLicenseObject.GetDomainID, returned as text with no empty check.
        /// </summary>
        internal static string DomainName
        {
            get
            {
                return IPGlobalProperties.GetIPGlobalProperties().DomainName;
            }
        }

        public static string GenerateLicense()
        {
            return "";
        }

        /// <summary>
        /// Requests a new license code by POSTing a fixed body to the server URL with userdata and
        /// numberofusers appended as query parameters. Returns the first line of the reply, or an
        /// empty string if the request throws. The URL and any error message are written to
        /// GenerateLicense.Log in the folder named by the TEMP variable.
        /// </summary>
        public static string GenerateLicense(string sLicenseServer, string sUserData, string sNumberOfUsers, Boolean bSaveDomain)
        {
            string Response = "";
            // The StreamWriter replaces any existing log, so the file only ever holds the latest
            // call.
            using (var writer = new StreamWriter(Environment.GetEnvironmentVariable("TEMP") + "\\GenerateLicense.Log"))
            {
                // Values are appended as given, with no escaping, and joined with "&". The server
                // string must therefore already contain its query string, for example one ending
                // in "?key=1" gets "&userdata=...&numberofusers=..." after it.
                string sUrl = sLicenseServer + "&userdata=" + sUserData + "&numberofusers=" + sNumberOfUsers;
                writer.WriteLine(sUrl);
                WebRequest request = WebRequest.Create(sUrl);
                // Set the Method property of the request to POST.
                request.Method = "POST";
                // Create POST data and convert it to a byte array.
                string postData = "This is a test that posts this string to a Web server.";
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/x-www-form-urlencoded";
                // Set the ContentLength property of the WebRequest.
                request.ContentLength = byteArray.Length;
                // Only the network exchange is guarded; building the request and opening the log
                // can still throw to the caller.
                try
                {
                    // Get the request stream.
                    Stream dataStream = request.GetRequestStream();
                    // Write the data to the request stream.
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    // Close the Stream object.
                    dataStream.Close();
                    // Get the response.
                    WebResponse response = request.GetResponse();
                    // Display the status.
                    Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                    // Get the stream containing content returned by the server.
                    dataStream = response.GetResponseStream();
                    // Open the stream using a StreamReader for easy access.
                    StreamReader reader = new StreamReader(dataStream);
                    // Read the content.
                    Response = reader.ReadLine();

                    // Response now holds only the first line of the body, or null if the body was
                    // empty, and that null is what the method returns.
                    Console.WriteLine(Response);
                    // Clean up the streams.
                    reader.Close();
                    dataStream.Close();
                    response.Close();
                }
                catch (Exception e)
                {
                    // The error is logged and echoed to the console, not rethrown, so the caller
                    // just sees an empty result.
                    writer.WriteLine(e.Message);
                    Console.WriteLine(e.Message);
                }
            }

            return Response;
        }

        /// <summary>
        /// Same exchange as the overload above, with sServerName sent as machinecode. There is no
        /// try block and no log, so network and HTTP errors reach the caller.
        /// </summary>
        public static string GenerateLicense(string sLicenseServer, string sUserData, string sNumberOfUsers, string sServerName)
        {
            // The cast throws InvalidCastException when the URL scheme yields a non-HTTP request,
            // such as a file URI.
            var webRequest = (HttpWebRequest)WebRequest.Create(sLicenseServer + "&userdata=" + sUserData + "&numberofusers=" + sNumberOfUsers + "&machinecode=" + sServerName);
            // Set the Method property of the request to POST.
            webRequest.Method = "POST";
            // Create POST data and convert it to a byte array.
            string postData = "This is a test that posts this string to a Web server.";
            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            // Set the ContentType property of the WebRequest.
            webRequest.ContentType = "application/x-www-form-urlencoded";
            // Set the ContentLength property of the WebRequest.
            webRequest.ContentLength = byteArray.Length;
            // Get the request stream.
            Stream dataStream = webRequest.GetRequestStream();
            // Write the data to the request stream.
            dataStream.Write(byteArray, 0, byteArray.Length);
            // Close the Stream object.
            dataStream.Close();
            // Get the response.
            WebResponse response = webRequest.GetResponse();
            // Display the status.
            Console.WriteLine(((HttpWebResponse)response).StatusDescription);
            // Get the stream containing content returned by the server.
            dataStream = response.GetResponseStream();
            // Open the stream using a StreamReader for easy access.
            StreamReader reader = new StreamReader(dataStream);
            // Read the content.
            string responseFromServer = reader.ReadLine();
            // Null when the response body is empty.
            Console.WriteLine(responseFromServer);
            // Clean up the streams.
            reader.Close();
            dataStream.Close();
            response.Close();

            return responseFromServer;
        }
    }

}
