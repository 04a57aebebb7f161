namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  /// <summary>
  /// A connection string editor; implemented by System.Windows.Forms.Control types.
  /// </summary>
  public interface IUDLEditor
  {
    string ConnectionString { get; set; }

    void RefreshData();

    object GetAdvancedPropertiesObject();
  }

  /// <summary>
  /// An editor that is told which OLE DB provider it edits.
  /// </summary>
  public interface IOleDbEditor
  {
    void SetOleProviderID(string providerID);
  }
}
