namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  using System;
  using System.Data;
  using System.Data.Common;
  using System.Reflection;

  /// <summary>
  /// A data provider: its invariant name, description and factory.
  /// </summary>
  public class DbProvider
  {
    private readonly Type _factoryType;

    /// <param name="factoryType">The DbProviderFactory type, or null to look the factory up by invariant name</param>
    public DbProvider(string invariantName, string description, Type factoryType)
    {
      InvariantName = invariantName;
      Description = description;
      _factoryType = factoryType;
    }

    public string InvariantName { get; private set; }

    public string Description { get; private set; }

    public override string ToString()
    {
      return string.IsNullOrEmpty(Description) ? InvariantName : Description;
    }

    public DbProviderFactory GetFactory()
    {
      if (_factoryType == null)
      {
        return DbProviderFactories.GetFactory(InvariantName);
      }
      FieldInfo instance = _factoryType.GetField("Instance", BindingFlags.Public | BindingFlags.Static);
      return instance != null ? (DbProviderFactory)instance.GetValue(null) : (DbProviderFactory)Activator.CreateInstance(_factoryType);
    }

    public IDbConnection GetConnection()
    {
      DbProviderFactory factory = GetFactory();
      return factory == null ? null : factory.CreateConnection();
    }

    /// <summary>
    /// Opens and closes a connection; error holds the outcome to show the user.
    /// </summary>
    public bool TestConnection(string connectionString, out string error)
    {
      try
      {
        using (IDbConnection cnn = GetConnection())
        {
          cnn.ConnectionString = connectionString;
          cnn.Open();
        }
        error = "Test connection succeeded.";
        return true;
      }
      catch (Exception ex)
      {
        error = ex.Message;
        return false;
      }
    }
  }
}
