using System;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using BrasaTro.TalsaVio.Controls.Database.Core;

namespace BrasaTro.TalsaVio.Controls.Database.UI.Editors
{
    /// <summary>
    /// A plain editor: one labelled text box per connection string keyword, over a
    /// DbConnectionStringBuilder or a UDLStringBuilder that the advanced page edits in full.
    /// Under System.Data.OleDb the OLE DB provider is put in front as Provider=.
    /// </summary>
    internal class UDLEditorBase : UserControl, IUDLEditor, IOleDbEditor
    {
        protected readonly object Builder;
        private string _oleProviderID;
        private int _nextTop = 3;

        protected UDLEditorBase(object builder, params string[] keys)
        {
            Builder = builder;
            foreach (string key in keys)
            {
                TextBox box = new TextBox { Name = key, Width = 170, Tag = key };
                if (key.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0 || key == "Pwd")
                    box.UseSystemPasswordChar = true;
                box.TextChanged += (s, e) =>
                {
                    // A half-typed value that the builder refuses stays in the box only.
                    try { SetValue(key, box.Text); }
                    catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex.InnerException is FormatException) { }
                };
                AddControl(new Label { Text = key + ":", AutoSize = true, Top = _nextTop + 3 }, box);
            }
            // Picks up what the advanced page changed when the editor page is shown again.
            VisibleChanged += (s, e) => { if (Visible) RefreshData(); };
        }

        /// <summary>
        /// Adds a row: the label (if any) on the left, the control on the right.
        /// </summary>
        protected void AddControl(Control label, Control control)
        {
            if (label != null)
                Controls.Add(label);
            control.Location = new Point(label == null ? 3 : 120, _nextTop);
            Controls.Add(control);
            _nextTop += control.Height + 4;
            Size = new Size(296, _nextTop);
        }

        public void SetOleProviderID(string providerID)
        {
            _oleProviderID = providerID;
        }

        protected string GetValue(string key)
        {
            DbConnectionStringBuilder b = Builder as DbConnectionStringBuilder;
            object value;
            if (b == null)
                return ((UDLStringBuilder)Builder)[key];
            return b.TryGetValue(key, out value) ? Convert.ToString(value) : "";
        }

        protected void SetValue(string key, string value)
        {
            DbConnectionStringBuilder b = Builder as DbConnectionStringBuilder;
            if (b == null)
                ((UDLStringBuilder)Builder)[key] = value;
            else if (string.IsNullOrEmpty(value))
                b.Remove(key);
            else
                b[key] = value;
        }

        public virtual string ConnectionString
        {
            get
            {
                DbConnectionStringBuilder b = Builder as DbConnectionStringBuilder;
                string s = b != null ? b.ConnectionString : ((UDLStringBuilder)Builder).ConnectionString;
                return _oleProviderID == null ? s : "Provider=" + _oleProviderID + ";" + s;
            }
            set
            {
                if (_oleProviderID != null)
                {
                    DbConnectionStringBuilder ole = new DbConnectionStringBuilder();
                    ole.ConnectionString = value;
                    ole.Remove("Provider");
                    value = ole.ConnectionString;
                }
                DbConnectionStringBuilder b = Builder as DbConnectionStringBuilder;
                if (b != null)
                    b.ConnectionString = value;
                else
                    ((UDLStringBuilder)Builder).ConnectionString = value;
                RefreshData();
            }
        }

        public virtual void RefreshData()
        {
            foreach (Control c in Controls)
            {
                if (c is TextBox && c.Text != GetValue((string)c.Tag))
                    c.Text = GetValue((string)c.Tag);
            }
        }

        public object GetAdvancedPropertiesObject()
        {
            return Builder;
        }
    }
}
