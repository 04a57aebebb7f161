/*
 * Maps provider identifiers to editor control types and creates a new editor each time one is
 * looked up. The constructor fills the map through Add, so built-in entries pass the same type
 * check as later registrations. Add keeps the first type stored for an identifier, so registering
 * a built-in identifier again does not replace its editor. Unknown, null or empty identifiers
 * return null rather than throwing.
 */
namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using BrasaTro.TalsaVio.Controls.Database.UI.Editors;

  /// <summary>
  /// Editors Collection
  /// </summary>
  internal class UDLEditorsCollection
  {
    private Dictionary<string, Type> _editors;
    private Dictionary<string, Type> _oleDbeditors;

    public UDLEditorsCollection()
    {
      _editors = new Dictionary<string, Type>();
      _oleDbeditors = new Dictionary<string, Type>();

      LoadEditors();
    }

    private void LoadEditors()
    {
      // Keys use the default case-sensitive string comparer, so 'system.data.sqlclient' would not
      // find the SqlClient editor.
      Add("generic", typeof(GenericEditor));
      Add("System.Data.SqlClient", typeof(SqlClientEditor));
      Add("SQLOLEDB", typeof(SqlClientEditor));
      Add("SQLNCLI", typeof(SqlClientEditor));
      Add("System.Data.OracleClient", typeof(OracleEditor));
      Add("System.Data.Odbc", typeof(OdbcEditor));
      Add("System.Data.OleDb", typeof(OleDbEditor));
      Add("Microsoft.Jet.OLEDB.4.0", typeof(OleDbAccessEditor));
      Add("Microsoft.Jet.OLEDB.3.51", typeof(OleDbAccessEditor));
      Add("Microsoft.ACE.OLEDB.12.0", typeof(OleDbAccessEditor));
      Add("System.Data.SqlServerCe", typeof(SqlCompactEditor));
      Add("Microsoft.SqlServerCe.Client", typeof(SqlCompactEditor));
      Add("System.Data.SqlServerCe.3.0", typeof(SqlCompactEditor));
      Add("System.Data.SqlServerCe.3.1", typeof(SqlCompactEditor));
      Add("System.Data.SqlServerCe.3.5", typeof(SqlCompactEditor));
      Add("System.Data.SQLite", typeof(UI.Editors.SQLite.SQLiteEditor));
      Add("MySql.Data.MySqlClient", typeof(UI.Editors.MySQL.MySQLEditor));
      Add("MySqlProv", typeof(UI.Editors.MySQL.MySQLEditor));
      Add("System.Data.Postgres", typeof(UI.Editors.Postgre.PostgreEditor));
      Add("Npgsql", typeof(UI.Editors.Postgre.PostgreEditor));
      Add("PostgreSQL", typeof(UI.Editors.Postgre.PostgreEditor));
      Add("PostgreSQL.1", typeof(UI.Editors.Postgre.PostgreEditor));
      Add("PostgreSQL OLE DB Provider", typeof(UI.Editors.Postgre.PostgreEditor));
      Add("FirebirdSql.Data.FirebirdClient", typeof(UI.Editors.Firebird.FirebirdEditor));
    }
   

    internal IUDLEditor this[string providerID]
    {
      get
      {
        if (string.IsNullOrEmpty(providerID) || !_editors.ContainsKey(providerID))
        {
          return null;
        }
        else
        {
          // Each read builds a new control through the type's parameterless constructor, so
          // callers never share an editor instance.
          return Activator.CreateInstance(_editors[providerID]) as IUDLEditor;
        }
      }
    }

    internal void Add(string providerID, Type editorType)
    {
      // The type check runs before the duplicate check, so an invalid type throws even when its
      // identifier is already present.
      if (!editorType.IsSubclassOf(typeof(Control)) || editorType.GetInterface("IUDLEditor") == null)
      {
        throw new ArgumentException("Editors must implement IUDLEditor");
      }
      if (!_editors.ContainsKey(providerID))
      {
        _editors.Add(providerID, editorType);
      }
    }

    public void Clear()
    {
      // Only the main map is emptied; after Clear every lookup returns null until editors are
      // added again.
      _editors.Clear();
    }
  }
}
