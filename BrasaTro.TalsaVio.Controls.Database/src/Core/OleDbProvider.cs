namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  /// <summary>
  /// An OLE DB provider (e.g. Microsoft.Jet.OLEDB.4.0) used under System.Data.OleDb.
  /// </summary>
  public class OleDbProvider
  {
    public OleDbProvider(string invariantName, string description)
    {
      InvariantName = invariantName;
      Description = description;
    }

    public string InvariantName { get; private set; }

    public string Description { get; private set; }

    public override string ToString()
    {
      return Description;
    }
  }
}
