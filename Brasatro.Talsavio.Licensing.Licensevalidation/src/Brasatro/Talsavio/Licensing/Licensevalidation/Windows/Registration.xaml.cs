/*
 * A WPF window that shows the machine code and a status line and exposes what the user typed as
 * the licence key and the licence server. Clicking the register button only raises OnRegister, so
 * the licence check itself is done by whoever subscribes and then reads LicenseKey and
 * LicenseServer back from the window.
 */
using System;
using System.Windows;
using Brasatro.Talsavio.Licensing.Licensevalidation.Events;

namespace Brasatro.Talsavio.Licensing.Licensevalidation.Windows
{
    /// <summary>Takes a licence key or a licence server; OnRegister asks for the check.</summary>
    public partial class Registration : Window
    {
        public event AboutWindowHandler OnRegister;

        public Registration()
        {
            InitializeComponent();
        }

        public string LicenseKey { get { return licenseKeyBox.Text; } }
        public string LicenseServer { get { return licenseServerBox.Text; } }
        public string MachineCode { set { machineCodeBox.Text = value; } }
        public string StatusText { set { statusText.Text = value; } }

        private void registerButton_Click(object sender, RoutedEventArgs e)
        {
            // The window passes itself as sender so a handler can read the typed values from it;
            // with no subscriber the click does nothing.
            OnRegister?.Invoke(this, EventArgs.Empty);
        }
    }
}
