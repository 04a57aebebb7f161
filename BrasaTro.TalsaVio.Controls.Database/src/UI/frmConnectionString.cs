/*
 * Runs a Windows Forms dialog where the user picks a data provider, and for OLE DB also an OLE DB
 * provider, then edits a connection string in an editor control chosen for that provider. Four
 * panels act as pages: provider links (0), OLE DB providers (1), editor (2) and an advanced
 * property grid (3). ShowPage makes one of them visible and moves the command strip below it. On
 * load the form restores the provider and connection string from the parent
 * ConnectionStringDialog, picks the only provider when there is just one, or else shows the
 * provider list. Selecting a provider goes through UpdateProvider to LoadEditor, which hosts the
 * editor returned by CreateEditor and shows page 2. OK can test the connection first, then writes
 * the provider and connection string back to the parent dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BrasaTro.TalsaVio.Controls.Database.Core;
using System.Data.OleDb;
using System.Data.Common;
using System.Data;

namespace BrasaTro.TalsaVio.Controls.Database.UI
{
    public class frmConnectionString : Form
    {
        /// <summary>
        /// Used when an OLE DB provider is needed and none has been chosen yet, or when no Provider
        /// keyword can be read from the stored connection string.
        /// </summary>
        private OleDbProvider defaultOleDbProvider = new OleDbProvider("Microsoft.Jet.OLEDB.4.0", "OleDb provider for Jet 4.0");

        /// <summary>
        /// Filled in Load in the order page0 to page3, so the index given to ShowPage is a position
        /// in this list. ShowPage cannot run before Load has filled it.
        /// </summary>
        private List<Control> pages = new List<Control>();
        /// <summary>
        /// Set after the provider links are built, so returning to page 0 does not add them again.
        /// </summary>
        private bool providersLoaded;
        /// <summary>
        /// Also guards the DoubleClick subscription, so only one handler is ever attached to
        /// oleProvidersList.
        /// </summary>
        private bool oleProvidersLoaded;

        private ConnectionStringDialog _dialog;
        private DbProvider _activeProvider;
        /// <summary>
        /// Only used when _activeProvider is the OleDb provider; in that case LoadEditor requires
        /// it to be non-null.
        /// </summary>
        private OleDbProvider _activeOleProvider;
        /// <summary>
        /// The editor currently hosted in EditorPanel; Test, OK and Advanced read from it.
        /// </summary>
        private IUDLEditor _activeEditor;

        private IContainer components;
        private Panel page0;
        private FlowLayoutPanel providersList;
        private Label label3;
        private Panel page1;
        private ListBox oleProvidersList;
        private Label label1;
        private FlowLayoutPanel page2;
        private GroupBox groupBox1;
        private Label txDataProvider;
        private Button cmdChangeProvider;
        private GroupBox oleProviderTextPanel;
        private Label txOleDbProvider;
        private Button cmdChangeOleDbProvider;
        private Panel EditorPanel;
        private Panel commandsContainer;
        private Button cmdCancel;
        private Button cmdOK;
        private Button cmdTest;
        private Button cmdAdvanced;
        private Panel page3;
        private PropertyGrid advancedPropertiesGrid;
        private Label label2;
        private Button cmdBack;

        /// <summary>
        /// parentDialog supplies the starting provider and connection string and receives the
        /// result when OK is pressed.
        /// </summary>
        public  frmConnectionString(ConnectionStringDialog parentDialog)
        {
            this.InitializeComponent();
            this._dialog = parentDialog;
        }

        private void frmConnectionString_Load(object sender, EventArgs e)
        {
            pages.Add(page0);
            pages.Add(page1);
            pages.Add(page2);
            pages.Add(page3);

            // The provider id must be non-empty and known to the registry before it is restored.
            if (!string.IsNullOrEmpty(_dialog.Provider) && ConnectionStringDialog.Providers[_dialog.Provider] != null)
            {
                if (IsOleDb(_dialog.Provider))
                {
                    OleDbProvider provider;
                    if (!string.IsNullOrEmpty(_dialog.ConnectionString))
                    {
                        // For example, "Provider=X;Data Source=y" yields an OleDbProvider whose
                        // name and description are both "X".
                        provider = ParseOleProvider(_dialog.ConnectionString) ?? defaultOleDbProvider;
                    }
                    else
                    {
                        provider = defaultOleDbProvider;
                    }

                    this._activeOleProvider = provider;
                    this.txOleDbProvider.Text = this._activeOleProvider.Description;
                }

                // The OLE DB provider is set before LoadEditor, because CreateEditor looks up the
                // editor by its InvariantName.
                this._activeProvider = ConnectionStringDialog.Providers[_dialog.Provider];
                this.txDataProvider.Text = this._activeProvider.Description;

                LoadEditor();
                // Applied after LoadEditor, since it is assigned to the newly created
                // _activeEditor.
                SetConnectionString(_dialog.ConnectionString);
            }
            else if (ConnectionStringDialog.Providers.AvailableProviders.Length == 1)
            {
                _activeProvider = ConnectionStringDialog.Providers.AvailableProviders[0];
                this.txDataProvider.Text = this._activeProvider.Description;
                if (IsOleDb(this._activeProvider))
                {
                    this._activeOleProvider = defaultOleDbProvider;
                }
                LoadEditor();
            }
            else
            {
                ShowProvidersList();
            }
        }

        /// <summary>
        /// Throws on an empty or unknown id. An OLE DB provider that is already chosen is kept,
        /// which lets the page 1 handler reuse this method just to rebuild the editor.
        /// </summary>
        private void UpdateProvider(string providerID)
        {
            if (string.IsNullOrEmpty(providerID) || ConnectionStringDialog.Providers[providerID] == null)
            {
                throw new InvalidOperationException("Invalid or null provider");
            }

            this._activeProvider = ConnectionStringDialog.Providers[providerID];

            if (IsOleDb(this._activeProvider))
            {
                // The provider links clear _activeOleProvider before calling, so switching
                // providers there starts OLE DB from the default.
                if (_activeOleProvider == null)
                {
                    this._activeOleProvider = defaultOleDbProvider;
                }
            }

            LoadEditor();
        }

        private void LoadEditor()
        {
            // Both checks ensure CreateEditor never dereferences a null provider.
            if (this._activeProvider == null)
                throw new InvalidOperationException("No current provider");

            if (IsOleDb(this._activeProvider))
            {
                if (this._activeOleProvider == null)
                    throw new InvalidOperationException("No current provider");
            }

            IUDLEditor editor = CreateEditor();
            this.SuspendLayout();

            this.oleProviderTextPanel.Visible = IsOleDb(this._activeProvider);

            // AutoSize is off while the controls are swapped and on again afterwards, so the panel
            // resizes to the new editor.
            this.EditorPanel.AutoSize = false;
            this.EditorPanel.Controls.Clear();
            this._activeEditor = editor;
            this.EditorPanel.Controls.Add((Control)editor);
            this.EditorPanel.AutoSize = true;
            ((Control)editor).Focus();

            this.txDataProvider.Text = this._activeProvider.Description;
            if (this._activeOleProvider != null)
            {
                // Only editors that implement IOleDbEditor receive the OLE DB provider name.
                if (editor is IOleDbEditor)
                {
                    ((IOleDbEditor)editor).SetOleProviderID(this._activeOleProvider.InvariantName);
                }
            }

            // Called after SetOleProviderID, so the editor refreshes with the provider name
            // already set.
            editor.RefreshData();

            this.ResumeLayout();

            ShowPage(2);
        }

        /// <summary>
        /// A null or empty string leaves the editor's current value untouched.
        /// </summary>
        private void SetConnectionString(string connString)
        {
            if (!string.IsNullOrEmpty(connString))
            {
                this._activeEditor.ConnectionString = connString;
            }
        }

        /// <summary>
        /// Lookup order for OLE DB is the editor registered under the OLE DB provider's name, then
        /// "System.Data.OleDb". Other providers use their InvariantName. Both paths fall back to
        /// "generic".
        /// </summary>
        private IUDLEditor CreateEditor()
        {
            IUDLEditor editor = null;

            if (IsOleDb(this._activeProvider))
            {
                // Check if we have an editor for the specific OLE DB provider, this relies on that being set before this function runs
                editor = ConnectionStringDialog.Editors[_activeOleProvider.InvariantName];

                // Try the generic OLE DB editor
                if (editor == null)
                {
                    editor = ConnectionStringDialog.Editors["System.Data.OleDb"];
                }

                // Also refreshes the OLE DB label as a side effect of choosing the editor.
                this.txOleDbProvider.Text = _activeOleProvider.Description;
            }
            else
            {
                editor = ConnectionStringDialog.Editors[_activeProvider.InvariantName];
            }

            // We don't have an editor, use the generic editor
            if (editor == null)
            {
                editor = ConnectionStringDialog.Editors["generic"];
            }

            return editor;
        }

        private void ShowProvidersList()
        {
            if (!providersLoaded)
            {
                foreach (DbProvider prov in ConnectionStringDialog.Providers.AvailableProviders)
                {
                    LinkLabel link = new LinkLabel();
                    link.AutoEllipsis = true;
                    link.AutoSize = true;
                    link.Padding = new Padding(4);
                    link.Text = prov.ToString();
                    link.Tag = prov;
                    // Each link carries its DbProvider in Tag. Clicking it drops the OLE DB choice
                    // before the provider is rebuilt.
                    link.LinkClicked += new LinkLabelLinkClickedEventHandler((object sender, LinkLabelLinkClickedEventArgs e) =>
                    {
                        DbProvider p = (DbProvider)((LinkLabel)sender).Tag;

                        this._activeOleProvider = null;
                        UpdateProvider(p.InvariantName);
                    });

                    this.providersList.Controls.Add(link);
                }

                this.providersLoaded = true;
            }

            ShowPage(0);
        }

        private void ShowOleProvidersList()
        {
            if (!this.oleProvidersLoaded)
            {
                this.Cursor = Cursors.WaitCursor;

                // Sorted, so the providers appear in order of their display text.
                this.oleProvidersList.Sorted = true;
                using (OleDbDataReader reader = OleDbEnumerator.GetRootEnumerator())
                {
                    while (reader.Read())
                    {
                        // Keeps only rows whose fourth column is 1; the name is read from column 0
                        // and the description from column 2.
                        if (reader.GetInt32(3) == 1)
                        {
                            string name = reader.GetString(0);
                            string desc = reader.GetString(2);
                            // Names containing MSDASQL are left out of the list.
                            if (!name.Contains("MSDASQL"))
                            {
                                this.oleProvidersList.Items.Add(
                                    new OleDbProvider(name, desc)
                                );
                            }
                        }
                    }
                }

                // Attached inside the load guard, so one double-click runs a single handler.
                this.oleProvidersList.DoubleClick += new EventHandler((e, ev) =>
                {
                    if (this.oleProvidersList.SelectedItem is OleDbProvider)
                    {
                        OleDbProvider p = (OleDbProvider)this.oleProvidersList.SelectedItem;
                        this._activeOleProvider = p;

                        // Reload editor to use the correct OleDb editor for this provider
                        UpdateProvider(this._activeProvider.InvariantName);
                    }
                });

                this.oleProvidersLoaded = true;
                this.Cursor = Cursors.Default;
            }
            ShowPage(1);
        }

        private void ShowAdvancedProperties()
        {
            // Does nothing when no editor has been loaded yet.
            if (this._activeEditor != null)
            {
                this.advancedPropertiesGrid.SelectedObject = this._activeEditor.GetAdvancedPropertiesObject();
                ShowPage(3);
            }
        }

        private bool IsOleDb(DbProvider provider)
        {
            // Uses an exact, case-sensitive comparison of the invariant name.
            return provider != null && provider.InvariantName.Equals("System.Data.OleDb");
        }

        private bool IsOleDb(string provider)
        {
            // No null check; Load calls this only after checking that the id is not empty.
            return provider.Equals("System.Data.OleDb");
        }

        private OleDbProvider ParseOleProvider(string connString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connString;

            if (builder.ContainsKey("Provider"))
            {
                // The real description is not available here, so the raw provider name is used for
                // both fields.
                return new OleDbProvider(builder["Provider"].ToString(),
                                         builder["Provider"].ToString());
            }
            return null;
        }

        private void cmdTest_Click(object sender, EventArgs e)
        {
            if (this._activeProvider != null && this._activeEditor != null)
            {
                string error;
                // The boolean result is not used; the returned message text is shown either way.
                this._activeProvider.TestConnection(this._activeEditor.ConnectionString, out error);
                MessageBox.Show(error, "Test complete");
            }
        }

        private void cmdAdvanced_Click(object sender, EventArgs e)
        {
            ShowAdvancedProperties();
        }

        private void cmdChangeProvider_Click(object sender, EventArgs e)
        {
            ShowProvidersList();
        }

        private void cmdChangeOleDbProvider_Click(object sender, EventArgs e)
        {
            ShowOleProvidersList();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // When the dialog does not ask for validation, the values are written back without a
            // test.
            if (_dialog.ValidateConnections)
            {
                if (this._activeProvider == null || this._activeEditor == null)
                {
                    MessageBox.Show("Incomplete connection string", "Validation failed");
                    return;
                }
                else
                {
                    string error;
                    if (!this._activeProvider.TestConnection(this._activeEditor.ConnectionString, out error))
                    {
                        MessageBox.Show(error, "Validation failed");
                        return;
                    }
                }
            }

            // Setting DialogResult closes the modal form with OK.
            this._dialog.Provider = this._activeProvider.InvariantName;
            this._dialog.ConnectionString = this._activeEditor.ConnectionString;
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void cmdBack_Click(object sender, EventArgs e)
        {
            ShowPage(2);
        }

        /// <summary>
        /// Hides every page, places the chosen one at (4,0) and puts the command strip 2 pixels
        /// below it, 8 pixels narrower. For page0 (300x300) the strip lands at y=302 with width
        /// 292.
        /// </summary>
        private void ShowPage(int index)
        {
            this.SuspendLayout();
            Control c;
            foreach (Control p in pages)
            {
                p.Visible = false;
            }
            c = pages[index];
            c.Location = new Point(4, 0);
            this.commandsContainer.Location = new Point(4, c.Bottom + 2);
            this.commandsContainer.Width = c.Width - 8;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoSize = true;
            c.Visible = true;
            // Test and OK are enabled only on the editor page (index 2).
            this.cmdTest.Enabled = (index == 2);
            this.cmdOK.Enabled = (index == 2);
            this.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the layout for design time only. The pages start at scattered positions and are
        /// stacked at (4,0) only when ShowPage runs. Page 2 auto-sizes to fit its flow of controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.page0 = new Panel();
            this.providersList = new FlowLayoutPanel();
            this.label3 = new Label();
            this.page1 = new Panel();
            this.oleProvidersList = new ListBox();
            this.label1 = new Label();
            this.page2 = new FlowLayoutPanel();
            this.groupBox1 = new GroupBox();
            this.txDataProvider = new Label();
            this.cmdChangeProvider = new Button();
            this.oleProviderTextPanel = new GroupBox();
            this.txOleDbProvider = new Label();
            this.cmdChangeOleDbProvider = new Button();
            this.EditorPanel = new Panel();
            this.cmdAdvanced = new Button();
            this.commandsContainer = new Panel();
            this.cmdCancel = new Button();
            this.cmdOK = new Button();
            this.cmdTest = new Button();
            this.cmdBack = new Button();
            this.page3 = new Panel();
            this.advancedPropertiesGrid = new PropertyGrid();
            this.label2 = new Label();
            this.page0.SuspendLayout();
            this.page1.SuspendLayout();
            this.page2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.oleProviderTextPanel.SuspendLayout();
            this.commandsContainer.SuspendLayout();
            this.page3.SuspendLayout();
            this.SuspendLayout();

            this.page0.Controls.Add(this.providersList);
            this.page0.Controls.Add(this.label3);
            this.page0.Location = new Point(8, 176);
            this.page0.Name = "page0";
            this.page0.Size = new Size(300, 300);
            this.page0.TabIndex = 10;
            this.page0.Visible = false;

            this.providersList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.providersList.BackColor = SystemColors.ControlLightLight;
            this.providersList.BorderStyle = BorderStyle.Fixed3D;
            this.providersList.Location = new Point(8, 30);
            this.providersList.Name = "providersList";
            this.providersList.Size = new Size(280, 258);
            this.providersList.TabIndex = 2;

            this.label3.Location = new Point(5, 9);
            this.label3.Name = "label3";
            this.label3.Size = new Size(156, 16);
            this.label3.TabIndex = 3;
            this.label3.Text = "Please select the data provider:";

            this.page1.Controls.Add(this.oleProvidersList);
            this.page1.Controls.Add(this.label1);
            this.page1.Location = new Point(320, 360);
            this.page1.Name = "page1";
            this.page1.Size = new Size(300, 300);
            this.page1.TabIndex = 11;
            this.page1.Visible = false;

            this.oleProvidersList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.oleProvidersList.FormattingEnabled = true;
            this.oleProvidersList.IntegralHeight = false;
            this.oleProvidersList.Location = new Point(8, 30);
            this.oleProvidersList.Name = "oleProvidersList";
            this.oleProvidersList.Size = new Size(280, 262);
            this.oleProvidersList.TabIndex = 3;

            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(84, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "OleDb Providers";

            this.page2.AutoSize = true;
            this.page2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.page2.Controls.Add(this.groupBox1);
            this.page2.Controls.Add(this.oleProviderTextPanel);
            this.page2.Controls.Add(this.EditorPanel);
            this.page2.Controls.Add(this.cmdAdvanced);
            this.page2.FlowDirection = FlowDirection.TopDown;
            this.page2.Location = new Point(8, 8);
            this.page2.Name = "page2";
            this.page2.Size = new Size(296, 154);
            this.page2.TabIndex = 12;
            this.page2.WrapContents = false;

            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.txDataProvider);
            this.groupBox1.Controls.Add(this.cmdChangeProvider);
            this.groupBox1.Location = new Point(2, 2);
            this.groupBox1.Margin = new Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(3, 3, 0, 0);
            this.groupBox1.Size = new Size(292, 41);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data Provider";

            this.txDataProvider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txDataProvider.AutoEllipsis = true;
            this.txDataProvider.BackColor = SystemColors.ButtonFace;
            this.txDataProvider.BorderStyle = BorderStyle.Fixed3D;
            this.txDataProvider.ForeColor = Color.Navy;
            this.txDataProvider.Location = new Point(5, 15);
            this.txDataProvider.Margin = new Padding(0, 0, 0, 2);
            this.txDataProvider.Name = "txDataProvider";
            this.txDataProvider.Size = new Size(217, 21);
            this.txDataProvider.TabIndex = 1;
            this.txDataProvider.Text = "Data Provider";
            this.txDataProvider.TextAlign = ContentAlignment.MiddleLeft;

            this.cmdChangeProvider.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdChangeProvider.Location = new Point(228, 15);
            this.cmdChangeProvider.Name = "cmdChangeProvider";
            this.cmdChangeProvider.Size = new Size(61, 23);
            this.cmdChangeProvider.TabIndex = 2;
            this.cmdChangeProvider.Text = "Change";
            this.cmdChangeProvider.UseVisualStyleBackColor = true;
            this.cmdChangeProvider.Click += new EventHandler(this.cmdChangeProvider_Click);

            this.oleProviderTextPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.oleProviderTextPanel.Controls.Add(this.txOleDbProvider);
            this.oleProviderTextPanel.Controls.Add(this.cmdChangeOleDbProvider);
            this.oleProviderTextPanel.Location = new Point(0, 45);
            this.oleProviderTextPanel.Margin = new Padding(0);
            this.oleProviderTextPanel.Name = "oleProviderTextPanel";
            this.oleProviderTextPanel.Padding = new Padding(3, 3, 0, 0);
            this.oleProviderTextPanel.Size = new Size(296, 41);
            this.oleProviderTextPanel.TabIndex = 7;
            this.oleProviderTextPanel.TabStop = false;
            this.oleProviderTextPanel.Text = "OleDb Provider";

            this.txOleDbProvider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txOleDbProvider.AutoEllipsis = true;
            this.txOleDbProvider.BackColor = SystemColors.ButtonFace;
            this.txOleDbProvider.BorderStyle = BorderStyle.Fixed3D;
            this.txOleDbProvider.ForeColor = Color.Navy;
            this.txOleDbProvider.Location = new Point(5, 15);
            this.txOleDbProvider.Margin = new Padding(0);
            this.txOleDbProvider.Name = "txOleDbProvider";
            this.txOleDbProvider.Size = new Size(221, 21);
            this.txOleDbProvider.TabIndex = 3;
            this.txOleDbProvider.Text = "Ole Db Provider";
            this.txOleDbProvider.TextAlign = ContentAlignment.MiddleLeft;

            this.cmdChangeOleDbProvider.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdChangeOleDbProvider.Location = new Point(232, 15);
            this.cmdChangeOleDbProvider.Name = "cmdChangeOleDbProvider";
            this.cmdChangeOleDbProvider.Size = new Size(61, 23);
            this.cmdChangeOleDbProvider.TabIndex = 4;
            this.cmdChangeOleDbProvider.Text = "Change";
            this.cmdChangeOleDbProvider.UseVisualStyleBackColor = true;
            this.cmdChangeOleDbProvider.Click += new EventHandler(this.cmdChangeOleDbProvider_Click);

            this.EditorPanel.BackColor = Color.Transparent;
            this.EditorPanel.Location = new Point(0, 86);
            this.EditorPanel.Margin = new Padding(0);
            this.EditorPanel.Name = "EditorPanel";
            this.EditorPanel.Size = new Size(296, 39);
            this.EditorPanel.TabIndex = 0;

            this.cmdAdvanced.Location = new Point(3, 128);
            this.cmdAdvanced.Name = "cmdAdvanced";
            this.cmdAdvanced.Size = new Size(75, 23);
            this.cmdAdvanced.TabIndex = 13;
            this.cmdAdvanced.Text = "Advanced";
            this.cmdAdvanced.UseVisualStyleBackColor = true;
            this.cmdAdvanced.Click += new EventHandler(this.cmdAdvanced_Click);

            this.commandsContainer.Controls.Add(this.cmdCancel);
            this.commandsContainer.Controls.Add(this.cmdOK);
            this.commandsContainer.Controls.Add(this.cmdTest);
            this.commandsContainer.Location = new Point(8, 480);
            this.commandsContainer.Name = "commandsContainer";
            this.commandsContainer.Size = new Size(290, 28);
            this.commandsContainer.TabIndex = 13;

            this.cmdCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new Point(231, 1);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new Size(60, 23);
            this.cmdCancel.TabIndex = 2;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;

            this.cmdOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdOK.Location = new Point(168, 0);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new Size(60, 23);
            this.cmdOK.TabIndex = 1;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new EventHandler(this.cmdOK_Click);

            this.cmdTest.Location = new Point(3, 1);
            this.cmdTest.Name = "cmdTest";
            this.cmdTest.Size = new Size(99, 23);
            this.cmdTest.TabIndex = 0;
            this.cmdTest.Text = "Test Connection";
            this.cmdTest.UseVisualStyleBackColor = true;
            this.cmdTest.Click += new EventHandler(this.cmdTest_Click);

            this.cmdBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmdBack.Location = new Point(232, 304);
            this.cmdBack.Name = "cmdBack";
            this.cmdBack.Size = new Size(60, 23);
            this.cmdBack.TabIndex = 5;
            this.cmdBack.Text = "<<";
            this.cmdBack.UseVisualStyleBackColor = true;
            this.cmdBack.Click += new EventHandler(this.cmdBack_Click);

            this.page3.Controls.Add(this.advancedPropertiesGrid);
            this.page3.Controls.Add(this.label2);
            this.page3.Controls.Add(this.cmdBack);
            this.page3.Location = new Point(320, 16);
            this.page3.Name = "page3";
            this.page3.Size = new Size(300, 336);
            this.page3.TabIndex = 13;
            this.page3.Visible = false;

            this.advancedPropertiesGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.advancedPropertiesGrid.Location = new Point(8, 30);
            this.advancedPropertiesGrid.Name = "advancedPropertiesGrid";
            this.advancedPropertiesGrid.Size = new Size(280, 266);
            this.advancedPropertiesGrid.TabIndex = 3;

            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 9);
            this.label2.Name = "label2";
            this.label2.Size = new Size(163, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Advanced Connection Properties";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new Size(637, 671);
            this.Controls.Add(this.page3);
            this.Controls.Add(this.page2);
            this.Controls.Add(this.page1);
            this.Controls.Add(this.page0);
            this.Controls.Add(this.commandsContainer);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "frmConnectionString";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Connection String Editors";
            this.Load += new EventHandler(this.frmConnectionString_Load);
            this.page0.ResumeLayout(false);
            this.page1.ResumeLayout(false);
            this.page1.PerformLayout();
            this.page2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.oleProviderTextPanel.ResumeLayout(false);
            this.commandsContainer.ResumeLayout(false);
            this.page3.ResumeLayout(false);
            this.page3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
