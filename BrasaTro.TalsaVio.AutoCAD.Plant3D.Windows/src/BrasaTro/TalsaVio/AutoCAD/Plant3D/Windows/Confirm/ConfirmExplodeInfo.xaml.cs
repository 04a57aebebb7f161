/*
 * Shows a modal confirmation dialog with a message, an OK/No choice and optional do-not-show-again
 * and no-confirmation options. Constructors fill plain properties before InitializeComponent
 * builds the XAML content, so the values are in place when that content is created. Check and
 * uncheck notifications from a control in the XAML reach the private handlers. Those handlers
 * rebuild each notification as a ConfirmExplodeEventArgs with a fixed flag and re-raise it from
 * the window through the four public events. The OK and No buttons end the dialog through
 * DialogResult.
 */
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events;
using BrasaTro.TalsaVio.Controls.Events;
using System.Windows;
using System.Windows.Controls;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm
{
    /// <summary>
    /// Interaction logic for ConfirmExplodeInfo.xaml
    /// </summary>
    public partial class ConfirmExplodeInfo : Window
    {
        /// <summary>
        /// Each of these is raised with this window as sender, only when its matching handler below
        /// runs and at least one subscriber is attached.
        /// </summary>
        public event ConfirmExplodeEventHandler OnDoNotShowAgainChecked;
        public event ConfirmExplodeEventHandler OnDoNotShowAgainUnchecked;
        public event ConfirmExplodeEventHandler OnNoConfirmChecked;
        public event ConfirmExplodeEventHandler OnNoConfirmUnchecked;

        /// <summary>
        /// Leaves every property at its default: the strings are null and both visibilities are
        /// Visible, because Visible is the zero value of Visibility.
        /// </summary>
        public ConfirmExplodeInfo()
        {
            InitializeComponent();
        }
        public ConfirmExplodeInfo(string _sMessage)
        {
            // This and the next two constructors always collapse the no-confirmation option; here
            // DoNotShowAgainToolTip and DoNotShowAgainText stay null.
            this.Text = _sMessage;
            this.NoConfirmationVisibility = Visibility.Collapsed;
            InitializeComponent();
        }
        public ConfirmExplodeInfo(string _sMessage, string _DoNotShowAgainToolTip, string _DoNotShowAgainText)
        {
            this.Text = _sMessage;
            this.DoNotShowAgainToolTip = _DoNotShowAgainToolTip;
            this.DoNotShowAgainText = _DoNotShowAgainText;
            this.NoConfirmationVisibility = Visibility.Collapsed;
            InitializeComponent();
        }
        /// <summary>
        /// Same as the three-string constructor, except DoNotShowAgainText stays null.
        /// </summary>
        public ConfirmExplodeInfo(string _sMessage, string _DoNotShowAgainToolTip)
        {
            this.Text = _sMessage;
            this.DoNotShowAgainToolTip = _DoNotShowAgainToolTip;
            this.NoConfirmationVisibility = Visibility.Collapsed;
            InitializeComponent();
        }
        public ConfirmExplodeInfo(string _sMessage, bool _ConfirmVisibility, string _NoConfirmationLabel)
        {
            this.Text = _sMessage;
            this.NoConfirmationLabel = _NoConfirmationLabel;
            // true gives Visible and false gives Collapsed; the label is stored either way.
            if (_ConfirmVisibility)
                this.NoConfirmationVisibility = Visibility.Visible;
            else
                this.NoConfirmationVisibility = Visibility.Collapsed;
            // Comes last so every property already holds its value when the XAML content is built.
            InitializeComponent();
        }

        /// <summary>
        /// No constructor sets this, so it stays Visible unless a caller assigns it.
        /// </summary>
        private Visibility _DoNotShowAgainVisibility;
        private Visibility _NoConfirmationVisibility;

        private bool _DoNotShowAgain;
        private bool _NoConfirmation;
        private string _Text;
        private string _NoConfirmationLabel;
        private string _DoNotShowAgainToolTip;
        private string _DoNotShowAgainText;

        /// <summary>
        /// These properties raise no change notification, so a value assigned after
        /// InitializeComponent is not pushed to anything that read it earlier.
        /// </summary>
        public Visibility NoConfirmationVisibility
        {
            get { return _NoConfirmationVisibility; }
            set { _NoConfirmationVisibility = value; }
        }
        public Visibility DoNotShowAgainVisibility
        {
            get { return _DoNotShowAgainVisibility; }
            set { _DoNotShowAgainVisibility = value; }
        }
        public bool DoNotShowAgain
        {
            get { return _DoNotShowAgain; }
            set { _DoNotShowAgain = value; }
        }
        public bool NoConfirmation
        {
            get { return _NoConfirmation; }
            set { _NoConfirmation = value; }
        }
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        public string NoConfirmationLabel
        {
            get { return _NoConfirmationLabel; }
            set { _NoConfirmationLabel = value; }
        }
        public string DoNotShowAgainToolTip
        {
            get { return _DoNotShowAgainToolTip; }
            set { _DoNotShowAgainToolTip = value; }
        }
        public string DoNotShowAgainText
        {
            get { return _DoNotShowAgainText; }
            set { _DoNotShowAgainText = value; }
        }

        #region Events...

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            // Makes ShowDialog return true, which needs the window to have been opened with
            // ShowDialog.
            this.DialogResult = true;
            this.Close();
        }
        private void btNo_Click(object sender, RoutedEventArgs e)
        {
            // Makes ShowDialog return false.
            this.DialogResult = false;
            this.Close();
        }
        private void drareNorExplodeInfo_OnNoConfirmChecked(object sender, drareNorEventArgs e)
        {
            // With no subscriber the notification is dropped and no args object is built.
            if (OnNoConfirmChecked != null)
            {
                ConfirmExplodeEventArgs _args = new ConfirmExplodeEventArgs();
                // Copies the routed event, source and handled state from the incoming args, but
                // the sender becomes this window rather than the original control.
                _args.RoutedEvent = e.RoutedEvent;
                _args.Source = e.Source;
                _args.Handled = e.Handled;

                // The flag is fixed per handler: true here and false in the unchecked handler. The
                // window's NoConfirmation property is not changed.
                _args.Confirm = true;

                OnNoConfirmChecked(this, _args);
            }
        }
        private void drareNorExplodeInfo_OnNoConfirmUnchecked(object sender, drareNorEventArgs e)
        {
            if (OnNoConfirmUnchecked != null)
            {
                ConfirmExplodeEventArgs _args = new ConfirmExplodeEventArgs();
                _args.RoutedEvent = e.RoutedEvent;
                _args.Source = e.Source;
                _args.Handled = e.Handled;

                _args.Confirm = false;

                OnNoConfirmUnchecked(this, _args);
            }
        }
        private void drareNorExplodeInfo_OnDoNotShowAgainUnchecked(object sender, drareNorEventArgs e)
        {
            if (OnDoNotShowAgainUnchecked != null)
            {
                ConfirmExplodeEventArgs _args = new ConfirmExplodeEventArgs();
                _args.RoutedEvent = e.RoutedEvent;
                _args.Source = e.Source;
                _args.Handled = e.Handled;

                // The flag is fixed per handler: false here and true in the checked handler. The
                // window's DoNotShowAgain property is not changed.
                _args.DoNotShowAgain = false;

                OnDoNotShowAgainUnchecked(this, _args);
            }
        }
        private void drareNorExplodeInfo_OnDoNotShowAgainChecked(object sender, drareNorEventArgs e)
        {
            if (OnDoNotShowAgainChecked != null)
            {
                ConfirmExplodeEventArgs _args = new ConfirmExplodeEventArgs();
                _args.RoutedEvent = e.RoutedEvent;
                _args.Source = e.Source;
                _args.Handled = e.Handled;

                _args.DoNotShowAgain = true;

                OnDoNotShowAgainChecked(this, _args);
            }
        }
        #endregion
    }

}
