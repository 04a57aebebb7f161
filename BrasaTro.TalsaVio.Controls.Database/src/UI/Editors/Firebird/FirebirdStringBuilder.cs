/*
 * Holds Firebird connection settings as typed properties on a UDLStringBuilder, and the
 * constructor sets each value to match its DefaultValue attribute.
 */
namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.Firebird
{
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using BrasaTro.TalsaVio.Controls.Database.Core;

  internal class FirebirdStringBuilder : UDLStringBuilder
  {
    /// <summary>
    /// Each value set here matches its [DefaultValue] attribute below; change both together. The
    /// hex defaults are 0x0bea = 3050, 0x2000 = 8192 and 0x0f = 15.
    /// </summary>
    public FirebirdStringBuilder()
    {
      this.Dialect = 3;
      this.Port = 3050;
      this.Charset = "NONE";
      this.PacketSize = 8192;
      this.ConnectionLifetime = 0;
      this.ConnectionTimeout = 15;
      this.MinPoolSize = 0;
      this.MaxPoolSize = 100;
      this.Pooling = true;
      this.FetchSize = 200;
      this.ServerType = 0;
      this.RecordsAffected = true;
      // Pairs the key 'Server' with 'Data Source', the display name that DataSource carries below.
      base.RegisterAlias("Server", "Data Source");
    }

    /// <summary>
    /// Database, User, Password, Role and DataSource have no default and start as null.
    /// </summary>
    public string Database { get; set; }
    public string User { get; set; }
    /// <summary>
    /// Kept as a plain string, unlike the SecureString values produced in the Security class.
    /// </summary>
    public string Password { get; set; }

    [DefaultValue(3)]
    public int Dialect { get; set; }

    [DisplayName("Data Source")]
    public string DataSource { get; set; }

    [DefaultValue(0x0bea)]
    public int Port { get; set; }

    [DefaultValue("NONE")]
    public string Charset { get; set; }
    public string Role { get; set; }

    [DefaultValue(0x2000)]
    [DisplayName("Packet Size")]
    public int PacketSize { get; set; }

    [DefaultValue(0)]
    [DisplayName("Connection Lifetime")]
    public int ConnectionLifetime { get; set; }

    [DefaultValue(0x0f)]
    [DisplayName("Connection Timeout")]
    public int ConnectionTimeout { get; set; }

    [DefaultValue(0)]
    public int MinPoolSize { get; set; }

    [DefaultValue(100)]
    public int MaxPoolSize { get; set; }

    [DefaultValue(true)]
    public bool Pooling { get; set; }

    [DefaultValue(200)]
    [DisplayName("Fetch Size")]
    public int FetchSize { get; set; }

    [DefaultValue(0)]
    public int ServerType { get; set; }

    [DisplayName("Records Affected")]
    [DefaultValue(true)]
    public bool RecordsAffected { get; set; }

    /// <summary>
    /// Has no DefaultValue attribute and is not set in the constructor, so it starts as false.
    /// </summary>
    [DisplayName("Context Connection")]
    public bool ContextConnection { get; set; }
  }
}
