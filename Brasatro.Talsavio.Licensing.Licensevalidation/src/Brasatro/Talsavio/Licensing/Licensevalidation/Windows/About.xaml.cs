/*
 * A WPF About window that is built in one of three ways: empty, holding an
 * InternalLicenseValidation reference, or bound to a LicenseObjectViewModel through its
 * DataContext. Clicking the register button raises OnRegistrationClicked, so the window's owner
 * handles registration.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Brasatro.Talsavio.Licensing.Licensevalidation.Events;
using Brasatro.Talsavio.Licensing.Licensevalidation.Windows.ViewModel;
namespace Brasatro.Talsavio.Licensing.Licensevalidation.Windows
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About : Window
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public event AboutWindowHandler OnRegistrationClicked;
        
        private string _OfficeName;
        private string _Organization;
        private string _Version;
        private string _QuestStageExportVersion;
        private string _QuestStageImportVersion;
        private string _LicenseeText;
        private ImageSource _PhotoInfo;
        private InternalLicenseValidation _InternalLicenseValidation;
        public About()
        {
            InitializeComponent();
        }
        public About(InternalLicenseValidation validation)
        {
            this.InternalLicenseValidation = validation;
            InitializeComponent();
        }
        public About(LicenseObjectViewModel viewModel)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML bindings resolve against the
            // supplied view model.
            DataContext = viewModel;
        }

        /// <summary>
        /// Re-raises a property-change notification with this window as the sender, keeping the
        /// original property name.
        /// </summary>
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(e.PropertyName));
        }

        private void registerButton_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call does nothing when no handler is attached.
            OnRegistrationClicked?.Invoke(this, System.EventArgs.Empty);
        }

        public InternalLicenseValidation InternalLicenseValidation
        {
            get { return _InternalLicenseValidation; }
            set { _InternalLicenseValidation = value; }
        }
    }
}
