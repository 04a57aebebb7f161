/*
 * Backs the SQL editor toggle and two more ribbon buttons whose Ids come from the string table.
 * All three are enabled only in a piping model. CanExecute also sets the SQL editor toggle's
 * checked state from the palette's visibility. Execute sends each button's command text to the
 * active document.
 */
using System;
using System.Windows.Input;
using Autodesk.Windows;
using BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Functions;
using Handlers;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Commands
{
	public class ixvoNiaCommandHandler : ICommand
	{

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{

			bool isPipingModel = DocumentFunctions.IsPipingModel;
			bool canExecute = false;

			RibbonButton btn = (RibbonButton)parameter;

			if (isPipingModel)
			{
				switch (btn.Id)
				{
					case "ixvoNiaSQLEditor":
						canExecute = DocumentFunctions.IsPipingModel;

						// The SQL editor case assumes the button is a RibbonToggleButton.
						RibbonToggleButton tbtn = (RibbonToggleButton)parameter;
						try
						{
							// If reading the palette's visibility throws, the toggle shows
							// unchecked instead of failing.
							tbtn.IsChecked = MyPlugin.IsSQLEditorPaletteVisible;
						}
						catch
						{
							tbtn.IsChecked = false;
						}
						break;
					default:
						// Neither remaining Id has extra conditions, so a piping model is enough
						// to enable it.
						if (btn.Id == StringTable.DecodeString(10092))
						{
							try
							{
								canExecute = DocumentFunctions.IsPipingModel;
							}
							catch
							{
								return false;
							}
						}
						else if (btn.Id == StringTable.DecodeString(10178))
						{
							canExecute = DocumentFunctions.IsPipingModel;
						}
						break;
				}
			}

			return canExecute;

		}

		public void Execute(object parameter)
		{
			// Any exception, such as a failed cast, is swallowed, so a click never throws.
			try
			{
				string id = ((RibbonButton)parameter).Id;
				switch (id)
				{
					case "ixvoNiaSQLEditor":
						// The trailing space submits the command.
						Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute("CMSA_P3DNW_SQLEDIT ", true, false, false);
						break;
					default:
						if (id == StringTable.DecodeString(10092))
						{
							// The command text is also decoded from the string table.
							Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(StringTable.DecodeString(12810), true, false, false);
						}
						else if (id == StringTable.DecodeString(10178))
						{
							Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(StringTable.DecodeString(12845), true, false, false);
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
