namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  /// <summary>
  /// How ConnectionStringDialog.Filters is applied to the providers list.
  /// </summary>
  public enum FilterMode
  {
    ExcludeFilter,
    IncludeFilter
  }
}
