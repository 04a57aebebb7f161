/*
 * Backs the ribbon's add-in on/off toggle and a second button whose Id comes from the string
 * table. Both methods cast the parameter to a RibbonButton and switch on its Id. CanExecute
 * enables a button only in a piping model, and it also sets the toggle's text and checked state
 * from MyPlugin.AddinEnabled. Execute flips that flag, or sends the projects command to the active
 * drawing.
 */
using System;
using System.Windows.Input;
using Autodesk.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Database;
using Handlers;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Commands
{
	public class ixvoNiaAddinCommandHandler : ICommand
	{

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{

			bool isPipingModel = DocumentFunctions.IsPipingModel;
			bool canExecute = false;

			// The cast throws if the parameter is not a RibbonButton, so this handler must only be
			// bound to ribbon buttons.
			RibbonButton btn = (RibbonButton)parameter;

			if (isPipingModel)
			{
				switch (btn.Id)
				{
					case "ixvoNia_ADDIN_OPENCLOSE":
						try
						{
							// Any exception while looking up the current project or checking for
							// the table disables the toggle.
							canExecute = MyPlugin.Projects.ProjectList[DocumentFunctions.ProjectName] != null && Connection.TableExists("PIPINGREQUIREMENTSPECS");
						}
						catch
						{
							return false;
						}
						// If the user is already managing projects then they shouldn't be allowed to toggle the add-in on and off until they are finished.
						if (MyCommands.bIsManagingProjects) { return false; }

						// The toggle case assumes the button is a RibbonToggleButton as well.
						RibbonToggleButton tbtn = (RibbonToggleButton)parameter;
						// When the toggle cannot run, it always shows Off, whatever AddinEnabled
						// holds.
						if (!canExecute)
						{
							tbtn.Text = "Add-in: Off";
							tbtn.IsChecked = false;
						}
						else
						{
							if (MyPlugin.AddinEnabled)
							{
								tbtn.Text = "Add-in: On";
								tbtn.IsChecked = true;
							}
							else
							{
								tbtn.Text = "Add-in: Off";
								tbtn.IsChecked = false;
							}
						}
						break;
					default:
						// This Id is not a literal, so it is compared with an entry decoded from
						// the string table.
						if (btn.Id == StringTable.DecodeString(9770))
						{
							canExecute = DocumentFunctions.IsPipingModel && MyPlugin.IsProjectFileAccessible;
						}
						break;
				}
			}

			return canExecute;

		}

		public void Execute(object parameter)
		{
			// Any exception, such as a failed cast, is swallowed, so a click never throws to the
			// ribbon.
			try
			{
				string id = ((RibbonButton)parameter).Id;
				switch (id)
				{
					case "ixvoNia_ADDIN_OPENCLOSE":
						RibbonToggleButton tbtn = (RibbonToggleButton)parameter;
						// A checked button is read as the add-in being on, so this click switches
						// it off.
						if (tbtn.IsChecked)
						{
							MyPlugin.AddinEnabled = false;
							tbtn.Text = "Add-in: Off";
						}
						else
						{
							MyPlugin.AddinEnabled = true;
							tbtn.Text = "Add-in: On";
						}
						break;
					default:
						if (id == StringTable.DecodeString(9770))
						{
							// The trailing space submits the command line.
							Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CMSA_P3DNW_PROJECTS ", true, false, false);
						}
						break;
				}
			}
			catch
			{
			}
		}
	}
}
