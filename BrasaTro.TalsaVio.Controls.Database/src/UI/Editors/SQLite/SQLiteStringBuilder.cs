/*
 * Holds SQLite connection settings as typed properties on a subclass of UDLStringBuilder, for
 * editing in a property grid. The attributes sort the properties into Connection, Security and
 * Advanced groups and declare each default value.
 */
using BrasaTro.TalsaVio.Controls.Database.Core;
using System.ComponentModel;

namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors.SQLite
{
    class SQLiteStringBuilder : UDLStringBuilder
    {
        /// <summary>
        /// Each assigned value equals its DefaultValue attribute. UseUTF16Encoding is left out
        /// because a bool already starts false, which matches its attribute.
        /// </summary>
        public SQLiteStringBuilder() : base()
        {
            PageSize = 1020;
            CacheSize = 2000;
            DateTimeFormat = "ISO8601";
            Synchronous = "Normal";
            Version = 3;
            Enlist = true;
        }

        /// <summary>
        /// DataSource and Password get no starting value, so both stay null until set.
        /// </summary>
        [DisplayName("Data Source")]
        [Category("Connection")]
        public string DataSource { get; set; }

        /// <summary>
        /// PasswordPropertyText(true) makes a property grid mask the value as it is typed.
        /// </summary>
        [Category("Security")]
        [PasswordPropertyText(true)]
        public string Password { get; set; }

        [DisplayName("Page Size")]
        [DefaultValue(1020)]
        [Category("Advanced")]
        public int PageSize { get; set; }

        [DisplayName("Cache Size")]
        [DefaultValue(2000)]
        [Category("Advanced")]
        public int CacheSize { get; set; }

        [DefaultValue("ISO8601")]
        [Category("Advanced")]
        public string DateTimeFormat { get; set; }

        [DefaultValue("Normal")]
        [Category("Advanced")]
        public string Synchronous { get; set; }

        [DefaultValue(false)]
        [Category("Advanced")]
        public bool UseUTF16Encoding { get; set; }

        [DisplayName("Automatic Enlistment")]
        [DefaultValue(true)]
        [Category("Advanced")]
        public bool Enlist { get; set; }

        [DefaultValue(3)]
        [Category("Advanced")]
        public int Version { get; set; }
    }
}
