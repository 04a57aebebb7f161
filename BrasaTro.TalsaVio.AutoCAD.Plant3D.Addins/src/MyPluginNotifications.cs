using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins
{
    public partial class MyPlugin
    {
        /// <summary>
        /// Shows a notice on the active drawing's command line, followed by the link it points to.
        /// Without an active drawing there is nowhere to show it.
        /// </summary>
        internal static void DisplayNotification(string sTitle, string sMessage, Uri uriLink)
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (document != null)
            {
                document.Editor.WriteMessage("\n" + sTitle + ": " + sMessage + System.Environment.NewLine + uriLink + System.Environment.NewLine);
            }
        }

        /// <summary>
        /// Kept apart from DocumentActivated so that activation still runs where the palette's WPF
        /// types cannot be loaded (the palette then never exists).
        /// </summary>
        private static void RefreshSQLEditorPalette()
        {
            _paletteSet.RefreshData();
        }

        /// <summary>
        /// Attached to the tracked model's BeginSave. It attaches the save-complete handler that
        /// writes the component data, detaching it first so one save never runs it twice.
        /// </summary>
        private void cmsaP3dNwLink_BeginSave(object sender, DatabaseIOEventArgs e)
        {
            if (_CurrentModel != null)
            {
                _CurrentModel.Database.SaveComplete -= new DatabaseIOEventHandler(vellaLin_SaveComplete);
                _CurrentModel.Database.SaveComplete += new DatabaseIOEventHandler(vellaLin_SaveComplete);
            }
        }
    }
}
