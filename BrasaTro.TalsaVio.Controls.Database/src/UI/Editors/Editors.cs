/*
 * Defines one editor per provider family. Each editor passes UDLEditorBase a builder and the
 * keywords that get a labelled text box, and the base class keeps the boxes and the builder in
 * step. GenericEditor instead shows the whole connection string in one multiline box. OdbcEditor
 * adds a Build button that takes its string from OdbcManager.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors
{
    /// <summary>
    /// Any provider: the whole connection string in one box.
    /// </summary>
    internal class GenericEditor : UDLEditorBase
    {
        private readonly TextBox _text = new TextBox { Name = "ConnectionString", Multiline = true, Width = 288, Height = 60 };

        public GenericEditor() : base(new DbConnectionStringBuilder())
        {
            _text.TextChanged += (s, e) =>
            {
                // Assigning a half-typed string can throw ArgumentException; the catch keeps the
                // last accepted string in the builder while the box keeps what was typed.
                try { ((DbConnectionStringBuilder)Builder).ConnectionString = _text.Text; }
                catch (ArgumentException) { }
            };
            AddControl(null, _text);
        }

        /// <summary>
        /// Overridden because _text has no Tag, so the base loop's keyword lookup cannot serve it.
        /// </summary>
        public override void RefreshData()
        {
            _text.Text = ((DbConnectionStringBuilder)Builder).ConnectionString;
        }
    }

    internal class SqlClientEditor : UDLEditorBase
    {
        public SqlClientEditor() : base(new SqlConnectionStringBuilder(), "Data Source", "Initial Catalog", "Integrated Security", "User ID", "Password") { }
    }

    internal class OracleEditor : UDLEditorBase
    {
        public OracleEditor() : base(new DbConnectionStringBuilder(), "Data Source", "User ID", "Password") { }
    }

    /// <summary>
    /// Build opens the ODBC driver's own dialog through OdbcManager.
    /// </summary>
    internal class OdbcEditor : UDLEditorBase
    {
        public OdbcEditor() : base(new OdbcConnectionStringBuilder(), "Dsn", "Driver", "Uid", "Pwd")
        {
            Button build = new Button { Text = "Build..." };
            build.Click += (s, e) =>
            {
                string connectionString = OdbcManager.GetODBCConnectionString(FindForm());
                // An empty result leaves the current string untouched; a non-empty one is applied
                // through ConnectionString, which also refreshes every keyword box.
                if (!string.IsNullOrEmpty(connectionString))
                    ConnectionString = connectionString;
            };
            AddControl(null, build);
        }
    }

    internal class OleDbEditor : UDLEditorBase
    {
        public OleDbEditor() : this("Data Source", "User ID", "Password") { }

        protected OleDbEditor(params string[] keys) : base(new DbConnectionStringBuilder(), keys) { }
    }

    internal class OleDbAccessEditor : OleDbEditor
    {
        public OleDbAccessEditor() : base("Data Source", "Jet OLEDB:Database Password") { }
    }

    internal class SqlCompactEditor : UDLEditorBase
    {
        public SqlCompactEditor() : base(new DbConnectionStringBuilder(), "Data Source", "Password") { }
    }
}
