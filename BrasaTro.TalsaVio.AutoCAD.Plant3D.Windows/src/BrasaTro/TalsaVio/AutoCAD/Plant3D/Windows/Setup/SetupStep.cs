namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup
{
	/// <summary>
	/// Has the appropriate states of the Wizard
	/// </summary>
	public enum SetupStep : int
	{
		/// <summary>
		/// The Wizard has No State Designation
		/// </summary>
		None = 0,

		/// <summary>
		/// The Wizard is on the Welcome Step (External to this Wizard)
		/// </summary>
		Welcome = 1,

		/// <summary>
		/// The Wizard is on the Options Step (External to this Wizard)
		/// </summary>
		Options,

		/// <summary>
		/// The Wizard is on the Select Project (External to this Wizard)
		/// </summary>
		SelectProject,

		/// <summary>
		/// The Wizard is determining the Navisworks Data Tools Settings (External Application)
		/// </summary>
		NavisworksDataTools,

		/// <summary>
		/// The Wizard is Confirming the Table Name
		/// </summary>
		CreateTable,

		/// <summary>
		/// The Wizard is confirming a Custom View
		/// </summary>
		CreateCustomView,

		/// <summary>
		/// The Wizard is confirming a Navisworks View
		/// </summary>
		CreateNavisworksView,

		/// <summary>
		/// The Wizard is determining if the Process should Finish
		/// </summary>
		Finish,

		/// <summary>
		/// The Results of the Wizard
		/// </summary>
		Results
	}

	/// <summary>
	/// The Possible navigation commands of the Wizard
	/// </summary>
	public enum NavigationDirection : int
	{
		/// <summary>
		/// No designated Navigation Command
		/// </summary>
		None = 0,

		/// <summary>
		/// Move to the First Page of the Wizard
		/// </summary>
		First,

		/// <summary>
		/// Move to the Previous Page of the Wizard
		/// </summary>
		Previous,

		/// <summary>
		/// Move to the Next Page of the Wizard
		/// </summary>
		Next,

		/// <summary>
		/// Move to the Last Page of the Wizard
		/// </summary>
		Last,

		/// <summary>
		/// Finish the Wizard
		/// </summary>
		Finish,

		/// <summary>
		/// Move to the Help Page of the Wizard
		/// </summary>
		Help,

		/// <summary>
		/// Exit/Cancel the Wizard
		/// </summary>
		Cancel
	}
}
