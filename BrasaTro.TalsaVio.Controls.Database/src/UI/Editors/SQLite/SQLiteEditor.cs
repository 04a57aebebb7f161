/*
 * Edits a Data Source and Password through SQLiteStringBuilder.
 */
namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.SQLite
{
    internal class SQLiteEditor : UDLEditorBase
    {
        public SQLiteEditor() : base(new SQLiteStringBuilder(), "Data Source", "Password") { }
    }
}
