/*
 * Holds a named connection string with optional file contents. The two-argument constructor sets
 * the name and connection string and leaves FileContents null.
 */
namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Recent
{
    public class WorkspaceObject
    {
        public WorkspaceObject()
        {
        }

        public WorkspaceObject(string sConnectionString, string sName)
        {
            this.ConnectionString = sConnectionString;
            this.Name = sName;
        }

        public string ConnectionString { get; set; }
        public string Name { get; set; }
        public string FileContents { get; set; }
    }
}
