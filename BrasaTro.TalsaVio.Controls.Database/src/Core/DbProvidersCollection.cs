namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  using System.Collections.Generic;
  using System.Data;
  using System.Data.Common;
  using System.Linq;

  /// <summary>
  /// The providers installed on the machine plus those registered with ConnectionStringDialog.RegisterProvider.
  /// </summary>
  public class DbProvidersCollection
  {
    private readonly List<DbProvider> _providers = new List<DbProvider>();

    public DbProvidersCollection()
    {
      foreach (DataRow row in DbProviderFactories.GetFactoryClasses().Rows)
      {
        Add(new DbProvider(row["InvariantName"].ToString(), row["Description"].ToString(), null));
      }
    }

    /// <summary>
    /// The provider with this invariant name, or null.
    /// </summary>
    public DbProvider this[string invariantName]
    {
      get { return _providers.FirstOrDefault(p => p.InvariantName == invariantName); }
    }

    /// <summary>
    /// Adds a provider; one already held under the same invariant name is replaced.
    /// </summary>
    public void Add(DbProvider provider)
    {
      _providers.RemoveAll(p => p.InvariantName == provider.InvariantName);
      _providers.Add(provider);
    }

    /// <summary>
    /// The providers that ConnectionStringDialog.Filters and FilterMode let through.
    /// </summary>
    public DbProvider[] AvailableProviders
    {
      get
      {
        bool include = ConnectionStringDialog.FilterMode == FilterMode.IncludeFilter;
        return _providers.Where(p => ConnectionStringDialog.Filters.Contains(p.InvariantName) == include).ToArray();
      }
    }
  }
}
