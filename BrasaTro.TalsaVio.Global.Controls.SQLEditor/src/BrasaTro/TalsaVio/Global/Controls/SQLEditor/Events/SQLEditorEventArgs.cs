/*
 * Carries the data for an editor event: a table-or-view choice, a filter flag, an object name, an
 * SQL statement and a connection string. Every property can be set and starts at its type's
 * default.
 */
using System;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events
{
    public class SQLEditorEventArgs : EventArgs
    {
        public SQLEditorEventArgs() { }

        public ObjectViewType ViewType { get; set; }

        public bool FilterObjects { get; set; }

        public string DatabaseObjectName { get; set; }

        public string SQLStatement { get; set; }

        public string ConnectionString { get; set; }
    }
}
