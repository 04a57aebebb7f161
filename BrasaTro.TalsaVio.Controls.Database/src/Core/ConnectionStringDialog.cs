namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  using BrasaTro.TalsaVio.Controls.Database.UI;
  using BrasaTro.TalsaVio.Controls.Database.UI.Editors;
  using System;
  using System.Data;
  using System.Data.Common;
  using System.Windows.Forms;
  using System.Collections.Generic;


  /// <summary>
  /// Filters, providers and editors are static, so they are shared by every dialog in the process.
  /// Reset does not clear them.
  /// </summary>
  public class ConnectionStringDialog : CommonDialog
  {
    private static List<string> filters;
    private static DbProvidersCollection _providers;
    private static UDLEditorsCollection _editors;

    /// <summary>
    /// Creates a new ConnectionStringDialog
    /// </summary>
    public ConnectionStringDialog()
    {
      // Starts with an empty provider and connection string, with validation on.
      Reset();
    }

    /// <summary>
    /// Gets or sets if the connections to a database will be validated
    /// </summary>
    public bool ValidateConnections { get; set; }

    /// <summary>
    /// Gets or sets a provider
    /// </summary>
    public string Provider { get; set; }

    /// <summary>
    /// Gets or sets a connection string
    /// </summary>
    public string ConnectionString { get; set; }

    /// <summary>
    /// Get a provider factory, if a provider was selected
    /// </summary>
    /// <returns>DbProvider factory</returns>
    public DbProviderFactory GetFactory()
    {
      // return the factory
      if (!string.IsNullOrEmpty(Provider))
      {
        // Returns null when no provider is set or when the lookup yields null.
        DbProvider dp = Providers[Provider];
        if (dp != null)
        {
          return dp.GetFactory();
        }
      }

      return null;
    }

    /// <summary>
    /// Get a database connection
    /// </summary>
    /// <returns>Gets a connection to a database </returns>
    public IDbConnection GetConnection()
    {
      // return a connection
      if (!string.IsNullOrEmpty(Provider))
      {
        DbProvider dp = Providers[Provider];
        if (dp != null)
        {
          IDbConnection cnn = dp.GetConnection();
          if (cnn != null)
          {
            // The connection is returned unopened; the caller opens and disposes it.
            cnn.ConnectionString = ConnectionString;
            return cnn;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Shows the dialog
    /// </summary>
    /// <param name="hwndOwner">Owner window</param>
    /// <returns>true if the dialog was closed with OK, otherwise false</returns>
    protected override bool RunDialog(IntPtr hwndOwner)
    {
      frmConnectionString frm = new frmConnectionString(this);
      // Only OK counts as acceptance. Cancel or closing the form returns false.
      if (frm.ShowDialog() == DialogResult.OK)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Resets to its original values
    /// </summary>
    public override void Reset()
    {
      Provider = "";
      ConnectionString = "";
      ValidateConnections = true;
    }

    /// <summary>
    /// Collection of filters to exclude or include a provider
    /// </summary>
    public static List<string> Filters
    {
      get
      {
        // initialize the collection
        if (filters == null)
        {
          // Created on first access and kept for the whole process.
          filters = new List<string>();
        }

        return filters;
      }
    }

    /// <summary>
    /// The filter mode: Exclude providers listend on Filters (ExcludeFilter) or include all the providers listed on Filters (IncludeFilter)
    /// </summary>
    public static FilterMode FilterMode { get; set; }

    /// <summary>
    /// Get a readonly collection of avaliable providers
    /// </summary>
    internal static DbProvidersCollection Providers
    {
      get
      {
        // initialize the collection
        if (_providers == null)
        {
          // Created on first access. Providers registered before any dialog opens go into this
          // same collection.
          _providers = new DbProvidersCollection();
        }

        return _providers;
      }
    }

    /// <summary>
    /// Get a readonly collection of avaliable Editors
    /// </summary>
    internal static UDLEditorsCollection Editors
    {
      get
      {
        // initialize the collection
        if (_editors == null)
        {
          _editors = new UDLEditorsCollection();
        }

        return _editors;
      }
    }

    /// <summary>
    /// Registers an IUDLEditor to a providerID
    /// </summary>
    /// <param name="editorType">A type that inherits from System.Windows.Forms.Control and implements IUDLEditor</param>
    /// <param name="providerInvariantName">The providerID, usualy the invariant name </param>
    public static void RegisterEditor(Type editorType, string providerInvariantName)
    {
      // Throws ArgumentException unless editorType derives from Control and implements IUDLEditor.
      // An ID that is already mapped, including a built-in one, is silently ignored, so the first
      // registration wins.
      Editors.Add(providerInvariantName, editorType);
    }

    /// <summary>
    /// Register a provider 
    /// </summary>
    /// <param name="providerType">The provider DbProividerFactory type</param>
    /// <param name="invariantName">The provider invariant name</param>
    /// <param name="description">The provider description</param>
    public static void RegisterProvider(Type providerType, string invariantName, string description)
    {
      DbProvider provider = new DbProvider(invariantName, description, providerType);
      Providers.Add(provider);
    }
  }
}
