namespace BrasaTro.TalsaVio.Controls.Events
{
	using System.Windows;

	/// <summary>
	/// Raised by <see cref="BrasaTro.TalsaVio.Controls.drareNor"/> when one of its check boxes changes.
	/// </summary>
	public class drareNorEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// The new state of the No Confirmation check box
		/// </summary>
		public bool Confirm { get; set; }

		/// <summary>
		/// The new state of the Do not show again check box
		/// </summary>
		public bool DoNotShowAgain { get; set; }
	}

	/// <summary>
	/// Handles the events of <see cref="BrasaTro.TalsaVio.Controls.drareNor"/>.
	/// </summary>
	public delegate void drareNorEventHandler(object sender, drareNorEventArgs e);
}
