/*
 * Edits Server, Port, Database, User ID and Password through PostgreStringBuilder.
 */
namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.Postgre
{
    internal class PostgreEditor : UDLEditorBase
    {
        public PostgreEditor() : base(new PostgreStringBuilder(), "Server", "Port", "Database", "User ID", "Password") { }
    }
}
