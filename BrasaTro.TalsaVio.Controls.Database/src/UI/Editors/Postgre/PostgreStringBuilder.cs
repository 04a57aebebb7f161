/*
 * Holds PostgreSQL connection settings as typed properties on a subclass of UDLStringBuilder, for
 * editing in a property grid. The constructor gives each setting its starting value and registers
 * two alternative key names. The System.ComponentModel attributes sort the properties into
 * Connection, Security and Advanced groups, rename some for display and declare which value counts
 * as the default.
 */
using BrasaTro.TalsaVio.Controls.Database.Core;
using System.ComponentModel;

namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.Postgre
{
    class PostgreStringBuilder : UDLStringBuilder
    {
        /// <summary>
        /// The base constructor runs before these assignments. A DefaultValue attribute never sets
        /// a value by itself, so each default is written here and must stay equal to its attribute.
        /// </summary>
        public PostgreStringBuilder() : base()
        {
            // Server and Database have no DefaultValue attribute, so a property grid treats these
            // starting values as set by the user rather than as defaults.
            Server = "localhost";
            Port = 5432;
            Database = "postgres";

            Protocol = "automatic";
            Pooling = true;
            MinPoolSize = 1;
            MaxPoolSize = 20;
            Timeout = 15;
            CommandTimeout = 20;
            SSL = false;
            Sslmode = "Disable";
            ConnectionLifetime = 15;
            SyncNotification = false;
            PreloadReader = false;

            // "Data Source" is tied to Server and "Location" to Database, after both properties
            // already hold values.
            RegisterAlias("Data Source", "Server");
            RegisterAlias("Location", "Database");
        }

        [Category("Connection")]
        public string Server { get; set; }

        /// <summary>
        /// 5432 also appears in the constructor; if only one of the two changes, the grid shows the
        /// port as modified on a fresh instance.
        /// </summary>
        [Category("Connection")]
        [DefaultValue(5432)]
        public int Port { get; set; }

        [DefaultValue("automatic")]
        [Category("Advanced")]
        public string Protocol { get; set; }

        [Category("Connection")]
        public string Database { get; set; }

        [DisplayName("User ID")]
        [Category("Security")]
        [PasswordPropertyText(true)]
        public string UserID { get; set; }

        [Category("Security")]
        [PasswordPropertyText]
        public string Password { get; set; }

        [DisplayName("Integrated Security")]
        [Category("Security")]
        [DefaultValue(false)]
        public bool IntegratedSecurity { get; set; }

        [Category("Security")]
        [DefaultValue(false)]
        public bool SSL { get; set; }

        [DefaultValue(true)]
        [Category("Advanced")]
        public bool Pooling { get; set; }

        [DefaultValue(1)]
        [Category("Advanced")]
        public int MinPoolSize { get; set; }

        [DefaultValue(20)]
        [Category("Advanced")]
        public int MaxPoolSize { get; set; }

        [DefaultValue(15)]
        [Category("Advanced")]
        public int Timeout { get; set; }

        [DefaultValue(20)]
        [Category("Advanced")]
        public int CommandTimeout { get; set; }

        /// <summary>
        /// "Disable" agrees with SSL starting as false.
        /// </summary>
        [DefaultValue("Disable")]
        [Category("Advanced")]
        public string Sslmode { get; set; }

        [DefaultValue(15)]
        [Category("Advanced")]
        public int ConnectionLifetime { get; set; }

        [DefaultValue(false)]
        [Category("Advanced")]
        public bool SyncNotification { get; set; }

        /// <summary>
        /// SearchPath and Compatibility get no value in the constructor and no DefaultValue, so
        /// they stay null until set.
        /// </summary>
        [Category("Advanced")]
        public string SearchPath { get; set; }

        [DisplayName("Preload Reader")]
        [DefaultValue(false)]
        [Category("Advanced")]
        public bool PreloadReader { get; set; }

        [Category("Advanced")]
        public string Compatibility { get; set; }
    }
}
