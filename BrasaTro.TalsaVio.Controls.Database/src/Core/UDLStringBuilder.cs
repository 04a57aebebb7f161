namespace BrasaTro.TalsaVio.Controls.Database.Core
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data.Common;
  using System.Globalization;

  /// <summary>
  /// Base of the property-grid connection string models. A property's key is its DisplayName, else its name;
  /// values equal to their [DefaultValue] are left out of ConnectionString.
  /// </summary>
  public abstract class UDLStringBuilder
  {
    private readonly Dictionary<string, string> _aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Lets the keyword alias fill the property whose key is target.
    /// </summary>
    protected void RegisterAlias(string alias, string target)
    {
      _aliases[alias] = target;
    }

    private PropertyDescriptor Find(string key)
    {
      string target;
      if (_aliases.TryGetValue(key, out target))
        key = target;
      foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(this))
      {
        if (p.Name != "ConnectionString" && (string.Equals(p.DisplayName, key, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Name, key, StringComparison.OrdinalIgnoreCase)))
          return p;
      }
      return null;
    }

    /// <summary>
    /// The value under a keyword as text; "" when unset or unknown.
    /// </summary>
    [Browsable(false)]
    public string this[string key]
    {
      get
      {
        PropertyDescriptor p = Find(key);
        return p == null ? "" : Convert.ToString(p.GetValue(this), CultureInfo.InvariantCulture);
      }
      set
      {
        PropertyDescriptor p = Find(key);
        if (p != null)
          p.SetValue(this, string.IsNullOrEmpty(value) && p.PropertyType == typeof(string) ? null : p.Converter.ConvertFromInvariantString(value));
      }
    }

    [Browsable(false)]
    public string ConnectionString
    {
      get
      {
        DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
        foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(this))
        {
          if (p.Name == "ConnectionString")
            continue;
          object value = p.GetValue(this);
          DefaultValueAttribute def = (DefaultValueAttribute)p.Attributes[typeof(DefaultValueAttribute)];
          if (value == null || "".Equals(value) || (def != null && Equals(def.Value, value)))
            continue;
          builder[p.DisplayName] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }
        return builder.ConnectionString;
      }
      set
      {
        DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
        builder.ConnectionString = value;
        foreach (string key in builder.Keys)
          this[key] = Convert.ToString(builder[key], CultureInfo.InvariantCulture);
      }
    }
  }
}
