/*
 * Edits Server, Port, Database, User ID and Password through a generic DbConnectionStringBuilder.
 */
using System.Data.Common;

namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.MySQL
{
    internal class MySQLEditor : UDLEditorBase
    {
        public MySQLEditor() : base(new DbConnectionStringBuilder(), "Server", "Port", "Database", "User ID", "Password") { }
    }
}
