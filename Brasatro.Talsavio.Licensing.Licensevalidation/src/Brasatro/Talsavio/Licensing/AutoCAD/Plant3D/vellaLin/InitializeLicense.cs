/*
 * Serves as a static front end to one shared InternalLicenseValidation. Load checks the licence
 * and fixes the host assembly, and the status properties and CheckIfFeatureIsValid then read that
 * same state. It also builds the About and Registration windows from the branding properties. Each
 * handler attached to those windows is paired with an unsubscribe action in one delegate, so
 * DisableRegistrationEvents or Dispose can detach them together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Brasatro.Talsavio.Licensing.Licensevalidation;
using Brasatro.Talsavio.Licensing.Licensevalidation.Windows;
using Brasatro.Talsavio.Licensing.Licensevalidation.Windows.ViewModel;
using LogicNP.CryptoLicensing;

namespace Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin
{
    /// <summary>
    /// The licence check every add-in command, the Admin program and the project windows use,
    /// with the About and registration windows.
    /// </summary>
    public static class InitializeLicense
    {
        /// <summary>
        /// Shared by all callers; the status members below only forward to it.
        /// </summary>
        private static readonly InternalLicenseValidation _Validation = new InternalLicenseValidation();
        // Removes the registration handlers; no WPF-typed field, so the licence check loads without WPF.
        private static Action _DisableEvents;

        /// <summary>
        /// Branding is copied into the About view model when ShowAboutWindow runs, so set it before
        /// that call.
        /// </summary>
        public static string Caption { get; set; }
        public static string Copyright { get; set; }
        public static string EndUserAgreement { get; set; }
        public static System.Drawing.Image Image { get; set; }
        public static string WindowTitle { get; set; }
        public static string Version { get; set; }

        /// <summary>The first caller's assembly becomes the HostAssembly.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Load()
        {
            // NoInlining keeps Load as its own frame, so GetCallingAssembly returns the caller's
            // assembly rather than one that this call was inlined into.
            return _Validation.Load(Assembly.GetCallingAssembly());
        }

        public static bool IsLicenseValid { get { return _Validation.IsLicenseValid; } }
        public static bool IsEvaluationLicense { get { return _Validation.IsEvaluationLicense; } }
        public static bool EvaluationExpired { get { return _Validation.EvaluationExpired; } }
        public static string EvaluationLicenseMessage { get { return _Validation.EvaluationLicenseMessage; } }
        public static bool IsFloatingLicense { get { return _Validation.IsFloatingLicense; } }
        public static string FloatingLicenseMessage { get { return _Validation.FloatingLicenseMessage; } }
        public static string LicenseServer { get { return _Validation.LicenseServer; } }
        public static Dictionary<string, string> UserData { get { return _Validation.UserData; } }
        public static string Status { get { return _Validation.Status; } }
        public static Assembly HostAssembly { get { return _Validation.HostAssembly; } }

        public static bool CheckIfFeatureIsValid(ApplicationFeatures feature, bool bShowMessage)
        {
            return _Validation.CheckIfFeatureIsValid(feature, bShowMessage);
        }

        public static Window ShowAboutWindow()
        {
            var viewModel = new LicenseObjectViewModel(_Validation)
            {
                Caption = Caption,
                Copyright = Copyright,
                EndUserAgreement = EndUserAgreement,
                Image = ToImageSource(Image),
                Version = Version
            };
            var about = new About(viewModel);
            if (!string.IsNullOrEmpty(WindowTitle)) about.Title = WindowTitle;
            about.OnRegistrationClicked += About_OnRegistrationClicked;
            // The lambda captures the window, so the static delegate keeps it reachable until the
            // handlers are cleared.
            _DisableEvents += () => about.OnRegistrationClicked -= About_OnRegistrationClicked;
            return about;
        }

        /// <summary>With bEnableRegistration the window's Register button checks what the user entered.</summary>
        public static Window ShowRegisterWindow(bool bEnableRegistration)
        {
            // ToDisplayString turns a status name into readable text and shows an "Error: ..."
            // status unchanged.
            var registration = new Registration { MachineCode = LicenseLibrary.MachineCode, StatusText = Status.ToDisplayString() };
            // Without registration, no OnRegister handler is attached here and the window only
            // shows the machine code and status.
            if (bEnableRegistration)
            {
                registration.OnRegister += Registration_OnRegister;
                _DisableEvents += () => registration.OnRegister -= Registration_OnRegister;
            }
            return registration;
        }

        public static void DisableRegistrationEvents()
        {
            // Runs every recorded unsubscribe and then drops them, so a second call does nothing.
            _DisableEvents?.Invoke();
            _DisableEvents = null;
        }

        public static void Dispose()
        {
            DisableRegistrationEvents();
            _Validation.Dispose();
        }

        private static void About_OnRegistrationClicked(object sender, EventArgs e)
        {
            var window = ShowRegisterWindow(true);
            // The About window that raised the event becomes the owner of the modal dialog; after
            // the dialog closes, the About view model is refreshed to show the new status.
            window.Owner = sender as Window;
            window.ShowDialog();
            ((sender as Window)?.DataContext as LicenseObjectViewModel)?.Refresh();
        }

        private static void Registration_OnRegister(object sender, EventArgs e)
        {
            var window = (Registration)sender;
            // RegisterLicense returns the new Status, which replaces the window's text; only a
            // valid licence sets DialogResult to true.
            window.StatusText = _Validation.RegisterLicense(window.LicenseKey, window.LicenseServer).ToDisplayString();
            if (_Validation.IsLicenseValid) window.DialogResult = true;
        }

        private static ImageSource ToImageSource(System.Drawing.Image image)
        {
            if (image == null) return null;
            var stream = new MemoryStream();
            image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            // Rewound because Save leaves the position at the end of the written PNG.
            stream.Position = 0;
            // OnLoad decodes the whole image during Create, so the bitmap does not read from the
            // stream afterwards.
            return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }
    }

    public static class LicenseStatusText
    {
        /// <summary>A status name reads as LicenseLibrary.StatusToString gives it; other text (errors) stays as it is.</summary>
        public static string ToDisplayString(this string status)
        {
            LicenseStatus value;
            return Enum.TryParse(status, out value) ? LicenseLibrary.StatusToString(value) : status;
        }
    }
}
