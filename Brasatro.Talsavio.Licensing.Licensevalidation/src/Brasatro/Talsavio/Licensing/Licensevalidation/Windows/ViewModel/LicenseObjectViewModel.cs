/*
 * Feeds the About window's bindings with plain About fields plus licence details taken from an
 * InternalLicenseValidation and the licence library. The licence properties are worked out anew on
 * every read, so a binding shows a new licence state only after Refresh raises PropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Media;
using Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin;

namespace Brasatro.Talsavio.Licensing.Licensevalidation.Windows.ViewModel
{
    /// <summary>What the About window shows: the About fields and the licence state.</summary>
    public class LicenseObjectViewModel : INotifyPropertyChanged
    {
        private readonly InternalLicenseValidation _Validation;

        public event PropertyChangedEventHandler PropertyChanged;

        public LicenseObjectViewModel(InternalLicenseValidation validation)
        {
            _Validation = validation;
        }

        /// <summary>
        /// These plain properties raise no change notification, so a binding shows a later change
        /// only after Refresh.
        /// </summary>
        public string Caption { get; set; }
        public string Copyright { get; set; }
        public string EndUserAgreement { get; set; }
        public ImageSource Image { get; set; }
        public string Version { get; set; }

        public string LicenseType
        {
            // A floating licence shows the floating message; every other licence shows the
            // evaluation message.
            get { return _Validation.IsFloatingLicense ? _Validation.FloatingLicenseMessage : _Validation.EvaluationLicenseMessage; }
        }

        public string Status
        {
            get { return _Validation.Status.ToDisplayString(); }
        }

        public string LicenseServer
        {
            get { return _Validation.LicenseServer; }
        }

        public string MachineCode
        {
            get { return LicenseLibrary.MachineCode; }
        }

        /// <summary>Re-reads the licence state after a registration.</summary>
        public void Refresh()
        {
            // An empty property name tells WPF that every property changed, so all bound values,
            // computed or plain, are read again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
