/*
 * Edits Firebird's Data Source, Database, User and Password through FirebirdStringBuilder.
 */
namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.Firebird
{
    internal class FirebirdEditor : UDLEditorBase
    {
        public FirebirdEditor() : base(new FirebirdStringBuilder(), "Data Source", "Database", "User", "Password") { }
    }
}
