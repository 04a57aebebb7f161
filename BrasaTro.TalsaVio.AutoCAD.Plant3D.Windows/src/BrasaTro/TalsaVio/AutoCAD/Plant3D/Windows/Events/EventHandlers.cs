using System;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Events
{
	/// <summary>
	/// Event delegate to clear the Query Editor Text Editor
	/// </summary>
	public delegate void QueryEditorCommandEventHandler(object sender, System.Windows.RoutedEventArgs e);
	
	/// <summary>
	/// Event to point to Confirm Explode History Items
	/// </summary>
	public delegate void ConfirmExplodeEventHandler(object sender, ConfirmExplodeEventArgs e);
	
	/// <summary>
	/// Event to handle the Automatic Updates
	/// </summary>
	public delegate void AutoUpdateEventHandler(object sender, AutoUpdateEventArgs e);
	
	/// <summary>
	/// Event to point to Project Configuration Status
	/// </summary>
	public delegate void ProjectConfigurationEventHandler(object sender, ProjectConfigurationEventArgs e);
	
	/// <summary>
	/// Event to update Wizard status
	/// </summary>
	public delegate void WizardEventHandler(object sender, WizardEventsArguments EventArgs);
}
