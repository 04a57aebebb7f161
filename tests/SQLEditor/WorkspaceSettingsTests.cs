/*
 * Checks that the SQL editor's workspace collection and object view type survive a round trip
 * through the user settings.
 */
using System.Linq;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Properties;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Recent;
using Xunit;

namespace BrasaTro.Tests.SQLEditor
{
    public class WorkspaceSettingsTests
    {
        // The editor's open tabs and view type are saved as user settings on unload and read back on the next load.
        [Fact]
        public void WorkspaceAndViewTypeComeBackAfterSave()
        {
            // One workspace entry holding a connection string, a tab name and the tab's text.
            var oWorkspace = new WorkspaceObjectCollection();
            oWorkspace.Add(new WorkspaceObject("Data Source=project.dcf", "Untitled1") { FileContents = "select * from P3dLineGroup" });
            Settings.Default.Workspace = oWorkspace;
            Settings.Default.DatabaseObjectViewType = ObjectViewType.Views;
            Settings.Default.Save();

            // A new Settings instance reads the saved values back instead of reusing what Default
            // holds in memory.
            var oRestored = new Settings();
            // Single also checks that the save kept exactly one entry and added no others.
            WorkspaceObject item = oRestored.Workspace.Single();

            Assert.Equal("Data Source=project.dcf", item.ConnectionString);
            Assert.Equal("Untitled1", item.Name);
            Assert.Equal("select * from P3dLineGroup", item.FileContents);
            Assert.Equal(ObjectViewType.Views, oRestored.DatabaseObjectViewType);
        }
    }
}
