/*
 * A WPF confirmation dialog for an explode action that shows a message with Yes and No buttons and
 * an optional "no confirmation" option. The constructor stores the message, label and option
 * visibility before the markup is loaded. The buttons end the dialog with a true or false result.
 * The option's check and uncheck events from the embedded drareNor panel are passed on as
 * ConfirmExplodeEventArgs with the matching flag set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm
{
	/// <summary>
	/// Interaction logic for ConfirmExplode.xaml
	/// </summary>
	public partial class ConfirmExplode : Window
	{
		#region Constructors
		/// <summary>
		/// Text and NoConfirmationLabel stay null here, and both visibilities stay Visible, the
		/// enum's default.
		/// </summary>
		public ConfirmExplode()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The values are assigned before InitializeComponent, so they are already set when the
		/// markup is loaded.
		/// </summary>
		public ConfirmExplode(string _sMessage, Boolean _ConfirmVisibility, string _NoConfirmationLabel)
		{
			this.Text                = _sMessage;
			this.NoConfirmationLabel = _NoConfirmationLabel;

			if (_ConfirmVisibility == true)
				this.NoConfirmationVisibility = Visibility.Visible;
			else
				this.NoConfirmationVisibility = Visibility.Collapsed;

			this.InitializeComponent();
		}

		#endregion
		
		#region Public Properties
		/// <summary>
		/// This class never sets it, so it stays at its default, Visible.
		/// </summary>
		public Visibility DoNotShowAgainVisibility { get; set; }

		public Visibility NoConfirmationVisibility { get; set; }

		/// <summary>
		/// This class never writes these; the checkbox state reaches callers only through the
		/// events below.
		/// </summary>
		public Boolean DoNotShowAgain { get; set; }
		public Boolean NoConfirmation { get; set; }
		public string Text { get; set; }
		public string NoConfirmationLabel { get; set; }
		#endregion

		#region Events
		public event Events.ConfirmExplodeEventHandler OnDoNotShowAgainChecked;
		public event Events.ConfirmExplodeEventHandler OnDoNotShowAgainUnchecked;
		public event Events.ConfirmExplodeEventHandler OnNoConfirmChecked;
		public event Events.ConfirmExplodeEventHandler OnNoConfirmUnchecked;

		#endregion

		#region Events methods
		private void btYes_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult on a dialog opened with ShowDialog makes that call return the
			// value.
			this.DialogResult = true;
			this.Close();
		}

		private void btNo_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		private void drareNorExplode_OnNoConfirmChecked(object sender, Controls.Events.drareNorEventArgs e)
		{
			// With no subscriber the event is dropped and no args object is built.
			if (this.OnNoConfirmChecked != null)
			{
				// The drareNor panel raises plain drareNorEventArgs, so its values are copied into a
				// ConfirmExplodeEventArgs; the flag is then written onto it before it is passed on.
				Events.ConfirmExplodeEventArgs args = e as Events.ConfirmExplodeEventArgs ?? new Events.ConfirmExplodeEventArgs(e);
				args.Confirm = true;
				this.OnNoConfirmChecked(this, args);
			}
		}

		/// <summary>
		/// This mirrors the checked handler, but Confirm is set to false.
		/// </summary>
		private void drareNorExplode_OnNoConfirmUnchecked(object sender, Controls.Events.drareNorEventArgs e)
		{
			if (this.OnNoConfirmUnchecked != null)
			{
				Events.ConfirmExplodeEventArgs args = e as Events.ConfirmExplodeEventArgs ?? new Events.ConfirmExplodeEventArgs(e);
				args.Confirm = false;
				this.OnNoConfirmUnchecked(this, args);
			}
		}

		private void drareNorExplode_OnDoNotShowAgainUnchecked(object sender, Controls.Events.drareNorEventArgs e)
		{
			if (this.OnDoNotShowAgainUnchecked != null)
			{
				Events.ConfirmExplodeEventArgs args = e as Events.ConfirmExplodeEventArgs ?? new Events.ConfirmExplodeEventArgs(e);
				args.DoNotShowAgain = false;
				this.OnDoNotShowAgainUnchecked(this, args);
			}
		}

		/// <summary>
		/// DoNotShowAgain is set to true here and to false in the unchecked handler.
		/// </summary>
		private void drareNorExplode_OnDoNotShowAgainChecked(object sender, Controls.Events.drareNorEventArgs e)
		{
			if (this.OnDoNotShowAgainChecked != null)
			{
				Events.ConfirmExplodeEventArgs args = e as Events.ConfirmExplodeEventArgs ?? new Events.ConfirmExplodeEventArgs(e);
				args.DoNotShowAgain = true;
				this.OnDoNotShowAgainChecked(this, args);
			}
		}
		#endregion
	}
}
