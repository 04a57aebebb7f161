/*
 * A WPF sign-in dialog takes a user name and password, writes them into a caller-supplied
 * SqlConnectionStringBuilder and checks them by opening a connection. If the connection opens, it
 * sets DialogResult to true and closes; otherwise it shows the server's error text and stays open.
 * The caller must set SqlConnectionBuilder before OK is clicked.
 */
using BrasaTro.TalsaVio.Controls.Database.Security;
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Data.SqlClient;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace BrasaTro.TalsaVio.Controls.Database.UI
{
    /// <summary>
    /// Interaction logic for SignIn.xaml
    /// </summary>
    public partial class SignIn : Window
    {
        /// <summary>
        /// btOK_Click reads and changes this builder, so afterwards the caller's builder holds the
        /// entered credentials.
        /// </summary>
        public SqlConnectionStringBuilder SqlConnectionBuilder { get; set; }

        public string UserID
        {
            get
            {
                return tbUsrName.Text;
            }
            set
            {
                tbUsrName.Text = value;
            }
        }

        /// <summary>
        /// Reads and writes go through the Security helpers, converting between the password box's
        /// plain string and a SecureString.
        /// </summary>
        public SecureString Password
        {
            get
            {
                return Security.Security.ConvertToSecureString(this.tbPassword.Password);
            }
            set
            {
                tbPassword.Password = Security.Security.ConvertToUnsecureString(value);
            }
        }
        public SignIn()
        {
            InitializeComponent();
        }

      
        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            bool mbSucceeded = false;
            SqlConnection conn = null;
            try
            {
                // A user ID already set in the builder is kept, and the text box fills it only
                // when it is null or empty; the password is always replaced.
                if (string.IsNullOrEmpty((SqlConnectionBuilder.UserID)))
                {
                    SqlConnectionBuilder.UserID = tbUsrName.Text;
                }
                SqlConnectionBuilder.Password = tbPassword.Password;

                // The connection is opened only to test the credentials and is closed again in the
                // finally block.
                conn = new SqlConnection(SqlConnectionBuilder.ConnectionString);
                conn.Open();
                mbSucceeded = true;
            }
            catch (SqlException ex)
            {
                // Errors are sorted by message text, so this depends on the server's wording; any
                // other SqlException is shown in the error label like a failed login.
                if (ex.Message.StartsWith("Login"))
                {
                    mbSucceeded = false;
                    lbError.Content = ex.Message;
                }
                else if (ex.Message.Contains("server was not found"))
                {
                    // In this case the label is not updated, and the dialog stays open after the
                    // message box.
                    MessageBox.Show("Cannot connect to Server.  Please check your network connection or Server." + Environment.NewLine + "Please contact your IT Team", "Database Connection", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    lbError.Content = ex.Message;
                }
            }
            finally
            {
                conn.Close();
            }

            // Only a successful Open closes the window; after any failure the user can edit the
            // fields and try again.
            if (mbSucceeded)
            {
                DialogResult = true;
                this.Close();
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to false makes ShowDialog return false to the caller.
            DialogResult = false;
            Close();
        }
    }
}
