namespace BrasaTro.TalsaVio.Controls
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;

	using BrasaTro.TalsaVio.Controls.Events;

	/// <summary>
	/// Asks the user for confirmation
	/// </summary>
	public partial class drareNor : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TalsaVio.Controls.drareNor"/> class.
		/// </summary>
		public drareNor()
		{
			// The properties keep their defaults here. Both visibilities default to Visible, which
			// is the zero value of Visibility, so both boxes show until the host changes them.
			this.InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TalsaVio.Controls.drareNor"/> class.
		/// </summary>
		/// <param name='_sMessage'>
		///  The message to display to the user
		/// </param>
		/// <param name='_ConfirmVisibility'>
		/// Wether the confirm checkbox will be displayed or not
		/// </param>
		/// <param name='_NoConfirmationLabel'>
		/// Text of the No confirmation checkbox
		/// </param>
		public drareNor(
			string _sMessage,
			bool _ConfirmVisibility,
			string _NoConfirmationLabel)
		{
			Text = _sMessage;
			NoConfirmationLabel = _NoConfirmationLabel;

			// Collapsed, unlike Hidden, also removes the box from the layout, so the message is
			// not followed by an empty row.
			if (_ConfirmVisibility) { NoConfirmationVisibility = Visibility.Visible; }
			else { NoConfirmationVisibility = Visibility.Collapsed; }

			// The values are set before InitializeComponent. The properties keep their values in
			// the dependency properties that the XAML bindings read, so later changes reach the
			// panel as well.
			this.InitializeComponent();
		}

		#region Dependency Properties

		/// <summary>
		/// The dependency visibility of the DoNotShowAgain CheckBox
		/// </summary>
		public static readonly DependencyProperty DoNotShowAgainVisibilityProperty =
			DependencyProperty.Register(
			"DoNotShowAgainVisibility",
			typeof(Visibility),
			typeof(drareNor));

		/// <summary>
		/// The visibility of the DoNotShowAgain CheckBox
		/// </summary>
		public Visibility DoNotShowAgainVisibility { get { return (Visibility)this.GetValue(DoNotShowAgainVisibilityProperty); } set { this.SetValue(DoNotShowAgainVisibilityProperty, value); } }

		/// <summary>
		/// The dependency visibility of the No Confirmation CheckBox
		/// </summary>
		public static readonly DependencyProperty NoConfirmationVisibilityProperty =
			DependencyProperty.Register(
			"NoConfirmationVisibility",
			typeof(Visibility),
			typeof(drareNor));


		/// <summary>
		/// The visibility of the No Confirmation CheckBox
		/// </summary>
		public Visibility NoConfirmationVisibility { get { return (Visibility)this.GetValue(NoConfirmationVisibilityProperty); } set { this.SetValue(NoConfirmationVisibilityProperty, value); } }

		/// <summary>
		/// The dependency value indicating if the question will not be asked again
		/// </summary>
		public static readonly DependencyProperty DoNotShowAgainProperty =
			DependencyProperty.Register(
			"DoNotShowAgain",
			typeof(bool),
			typeof(drareNor));

		/// <summary>
		/// a value indicating if the user will be asked the same question in the future
		/// </summary>
		public bool DoNotShowAgain { get { return (bool)this.GetValue(DoNotShowAgainProperty); } set { this.SetValue(DoNotShowAgainProperty, value); } }

		/// <summary>
		/// The dependency checkbox confirmation
		/// </summary>
		public static readonly DependencyProperty NoConfirmationProperty =
			DependencyProperty.Register(
			"NoConfirmation",
			typeof(bool),
			typeof(drareNor));

		/// <summary>
		/// a value indicating if the user has confirmed - User can uncheck this
		/// </summary>
		public bool NoConfirmation { get { return (bool)this.GetValue(NoConfirmationProperty); } set { this.SetValue(NoConfirmationProperty, value); } }

		/// <summary>
		/// The dependency message to the user
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register(
			"Text",
			typeof(string),
			typeof(drareNor));

		/// <summary>
		/// The message to the user
		/// </summary>
		public string Text { get { return (string)this.GetValue(TextProperty); } set { this.SetValue(TextProperty, value); } }

		/// <summary>
		/// The dependency tool tip for the DoNotShowAgain checkbox
		/// </summary>
		public static readonly DependencyProperty DoNotShowAgainToolTipProperty =
			DependencyProperty.Register(
			"DoNotShowAgainToolTip",
			typeof(string),
			typeof(drareNor));

		/// <summary>
		/// The tool tip for the DoNotShowAgain checkbox
		/// </summary>
		public string DoNotShowAgainToolTip { get { return (string)this.GetValue(DoNotShowAgainToolTipProperty); } set { this.SetValue(DoNotShowAgainToolTipProperty, value); } }

		/// <summary>
		/// The dependency label for the DoNotShowAgain checkbox
		/// </summary>
		public static readonly DependencyProperty DoNotShowAgainTextProperty =
			DependencyProperty.Register(
			"DoNotShowAgainText",
			typeof(string),
			typeof(drareNor));

		/// <summary>
		/// Label for the DoNotShowAgain checkbox
		/// </summary>
		public string DoNotShowAgainText { get { return (string)this.GetValue(DoNotShowAgainTextProperty); } set { this.SetValue(DoNotShowAgainTextProperty, value); } }

		/// <summary>
		/// The dependency tool tip for the NoConfirmaton checkbox
		/// </summary>
		public static readonly DependencyProperty NoConfirmationToolTipProperty =
			DependencyProperty.Register(
			"NoConfirmationToolTip",
			typeof(string),
			typeof(drareNor));

		/// <summary>
		/// Tool tip for the NoConfirmation checkbox
		/// </summary>
		public string NoConfirmationToolTip { get { return (string)this.GetValue(NoConfirmationToolTipProperty); } set { this.SetValue(NoConfirmationToolTipProperty, value); } }

		/// <summary>
		/// The dependency label for the NoConfirmation checkbox
		/// </summary>
		public static readonly DependencyProperty NoConfirmationLabelProperty =
			DependencyProperty.Register(
			"NoConfirmationLabel",
			typeof(string),
			typeof(drareNor));

		/// <summary>
		/// Label for the NoConfirmation checkbox
		/// </summary>
		public string NoConfirmationLabel { get { return (string)this.GetValue(NoConfirmationLabelProperty); } set { this.SetValue(NoConfirmationLabelProperty, value); } }
		#endregion

		#region Events
		/// <summary>
		/// Event for the property changed for binding
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Event handler for Do Not ask again checked
		/// </summary>
		public event drareNorEventHandler OnDoNotShowAgainChecked;
		
		/// <summary>
		/// Event handler for Do Not ask again unchecked
		/// </summary>
		public event drareNorEventHandler OnDoNotShowAgainUnchecked;
		
		/// <summary>
		/// Event handler for No confirmation checked
		/// </summary>
		public event drareNorEventHandler OnNoConfirmChecked;

		/// <summary>
		/// Event handler for No confirmation unchecked
		/// </summary>
		public event drareNorEventHandler OnNoConfirmUnchecked;
		#endregion

		/// <summary>
		/// Called if the No confirmation checkbox is checked.
		/// Raises the OnNoConfirmChecked event
		/// </summary>
		private void ckNoConfirmation_Checked(object sender, RoutedEventArgs e)
		{
			// The event args are built only when someone has subscribed. The routed event, source
			// and handled flag are copied from the checkbox event, so handlers see the checkbox as
			// the source, not this panel.
			if (this.OnNoConfirmChecked != null)
			{
				drareNorEventArgs args = new drareNorEventArgs();
				args.RoutedEvent = e.RoutedEvent;
				args.Source = e.Source;
				args.Handled = e.Handled;
				// Confirm carries the new state of the box, true here because the box has just
				// been ticked.
				args.Confirm = true;
				
				this.OnNoConfirmChecked(this, args);
			}
		}

		/// <summary>
		/// Called if the No confirmation checkbox is unchecked
		/// Raises the OnNoConfirmUnchecked event
		/// </summary>
		private void ckNoConfirmation_Unchecked(object sender, RoutedEventArgs e)
		{
			if (this.OnNoConfirmUnchecked != null)
			{
				drareNorEventArgs args = new drareNorEventArgs();
				args.RoutedEvent = e.RoutedEvent;
				args.Source = e.Source;
				args.Handled = e.Handled;
				// This mirrors the checked handler, with Confirm false because the box has just
				// been unticked.
				args.Confirm = false;
				
				this.OnNoConfirmUnchecked(this, args);
			}
		}

		/// <summary>
		/// Called if the DoNotShowAgain checkbox is checked.
		/// Raises the OnDoNotShowAgainChecked event
		/// </summary>
		private void ckDoNotShowAgain_Checked(object sender, RoutedEventArgs e)
		{
			if (this.OnDoNotShowAgainChecked != null)
			{
				drareNorEventArgs args = new drareNorEventArgs();
				args.RoutedEvent = e.RoutedEvent;
				args.Source = e.Source;
				args.Handled = e.Handled;
				// The Do not show again handlers set DoNotShowAgain and leave Confirm false.
				args.DoNotShowAgain = true;
				
				this.OnDoNotShowAgainChecked(this, args);
			}
		}

		/// <summary>
		/// Called if the Do Not Show Again checkbox is unchecked
		/// Raises the OnDoNotShowAgainUnchecked event
		/// </summary>
		private void ckDoNotShowAgain_Unchecked(object sender, RoutedEventArgs e)
		{
			if (this.OnDoNotShowAgainUnchecked != null)
			{
				drareNorEventArgs args = new drareNorEventArgs();
				args.RoutedEvent = e.RoutedEvent;
				args.Source = e.Source;
				args.Handled = e.Handled;
				// DoNotShowAgain is false because the box has just been unticked.
				args.DoNotShowAgain = false;
				
				this.OnDoNotShowAgainUnchecked(this, args);
			}
		}
	}
}
