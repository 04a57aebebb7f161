/*
 * A WPF user control that hosts SQL query tabs in an AvalonDock document pane (tbcResults) next to
 * a list of database object names (lvQueryList). It does no data access of its own: it raises
 * SQLEditor events with SQLEditorEventArgs to list objects, load an object's definition, run SQL
 * and connect. The host answers by setting DataObjectList, TableDefinition, DatabaseObjectView or
 * QueryResultsView, each of which acts on the selected tab. Each tab is a LayoutDocument whose
 * Content is a norlaVan control and whose ContentId holds the connection string used for that
 * tab's requests. The connection string, view type and open-tab workspace are kept in application
 * settings; tabs are saved on Unloaded and rebuilt on Loaded. Several methods detach the list's
 * SelectionChanged handler while they change the selection, so that clearing it does not open a
 * tab.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using Xceed.Wpf.AvalonDock.Layout;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Recent;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Interface;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Commands;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.FileSystem;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor
{
    /// <summary>
    /// Interaction logic for SQLEditor.xaml
    /// </summary>
    public partial class SQLEditor : UserControl, INotifyPropertyChanged, INotifyPropertyChanging, IPaletteSet 
    {  
        #region Private Member Variables
        /// <summary>
        /// Backing field for UseDarkTheme. The parameterless constructor never assigns
        /// UseDarkTheme, so this default alone swaps in no theme dictionary.
        /// </summary>
        private Boolean bIsDarkTheme = true;
        /// <summary>
        /// Created eagerly; ManageComments still recreates it if the field is ever null.
        /// </summary>
        private SQLCommentsCommandHandler _ManageComments = new SQLCommentsCommandHandler();
        /// <summary>
        /// Both constructors give these dictionaries their Source URIs before InitializeComponent.
        /// UseDarkTheme later assigns one of them as this control's Resources, and AddNewTab hands
        /// that same instance to each new tab.
        /// </summary>
        private ResourceDictionary rdDarkTheme = new ResourceDictionary();
        private ResourceDictionary rdLightTheme = new ResourceDictionary();
        /// <summary>
        /// Owner object set through PaletteSet and reached late-bound in Close and ClosePaletteSet;
        /// while it is null, both methods do nothing.
        /// </summary>
        object _owner;

        #endregion

        #region Event Types
        /// <summary>
        /// Each request event is raised only when a handler is attached; with no subscriber, the
        /// request simply has no effect.
        /// </summary>
        public event SQLEditorEventHandler OnDatabaseObjectListRequested;
        public event SQLEditorEventHandler OnSelectQueryRequested;
        public event SQLEditorEventHandler OnDatabaseDefinitionRequested;
        public event SQLEditorEventHandler OnDatabaseConnectionRequested;
        /// <summary>
        /// OnClosing fires from cmdClose_Executed after every tab has been closed; OnClosed fires
        /// from cmsQueryEditor_Unloaded after the workspace is saved.
        /// </summary>
        public event SQLEditorEventHandler OnClosing;
        public event SQLEditorEventHandler OnClosed;
        /// <summary>
        /// These are raised from the matching CanExecuteChanged handlers below, which cast the
        /// incoming EventArgs to CanExecuteRoutedEventArgs; any other EventArgs type makes that
        /// cast throw InvalidCastException.
        /// </summary>
        public event CanExecuteRoutedEventHandler OnExportReport_CanExecuteChanged;
        public event CanExecuteRoutedEventHandler OnEditLineComment_CanExecuteChanged;
        public event CanExecuteRoutedEventHandler OnExecuteSQLCommand_CanExecuteChanged;
        #endregion Event Types 

        #region Event Handlers
        #region SQLEditor Control Event Handlers
        #endregion SQLEditor Control Event Handlers 
        #endregion Event Handlers 

        #region Property Events

        /// <summary>
        /// Raised by hand for ToolbarVisibility, DataObjectList, IsDirty, MessageTabHeader and
        /// RowIndex. When nothing is subscribed, several callers refresh lvQueryList's ItemsSource
        /// binding directly instead.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        #endregion Property Events 

        #region Public Static Properties
        public static RoutedCommand ExecuteSQLStatement = new RoutedCommand("ExecuteSQLStatement", typeof(SQLEditor));
        #endregion Public Static Properties

        #region Constructors
        /// <summary>
        /// Loads the theme URIs, builds the visual tree, and then sets ConnectionString. That
        /// setter saves the string to settings and raises OnDatabaseObjectListRequested before the
        /// initial tab ldInit and the theme are set up.
        /// </summary>
        public SQLEditor(String sConnectionString, Boolean bUseDarkTheme)
        {
            rdDarkTheme.Source = new Uri("/norlaVan;component/Themes/DarkTheme.xaml", UriKind.RelativeOrAbsolute);
            rdLightTheme.Source = new Uri("/norlaVan;component/Themes/LightTheme.xaml", UriKind.RelativeOrAbsolute);

            // Must run before ConnectionString is assigned, because that setter reads ckFilter and
            // may use lvQueryList's binding, and both are created here.
            InitializeComponent();

            ConnectionString = sConnectionString;
            // ldInit is the tab present at start. Its ContentId is the connection that ExecuteSql
            // and list requests use while it is selected.
            ldInit.ContentId = sConnectionString;
            // Applied last, so the theme swap works on the already-built element tree.
            UseDarkTheme = bUseDarkTheme;
        }

        /// <summary>
        /// Leaves the connection string and theme untouched. Any exception from InitializeComponent
        /// is swallowed, which can leave the named parts null.
        /// </summary>
        public SQLEditor()
        {
            rdDarkTheme.Source = new Uri("/norlaVan;component/Themes/DarkTheme.xaml", UriKind.RelativeOrAbsolute);
            rdLightTheme.Source = new Uri("/norlaVan;component/Themes/LightTheme.xaml", UriKind.RelativeOrAbsolute);

            try
            {
                InitializeComponent();
            }
            catch
            {
            }
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Reads through ActiveEditorControl, which is null when no tab is selected, so this getter
        /// throws NullReferenceException in that case.
        /// </summary>
        public Boolean IsDirty
        {
            get { return ActiveEditorControl.IsDirty; }

        }

        /// <summary>
        /// These three getters report the toolbar buttons' current IsEnabled; no separate flag is
        /// stored.
        /// </summary>
        public Boolean IsExecuteSQLEnabled
        {
            get { return mniExecuteButton.IsEnabled; }
        }

        public Boolean IsEditCommentEnabled
        {
            get { return mniCommentButton.IsEnabled; }
        }

        public Boolean IsExportResultsEnabled
        {
            get { return mniExportButton.IsEnabled; }
        }

        /// <summary>
        /// Replaces this control's whole Resources with one dictionary, then re-resolves Style from
        /// the key "SyvoliaSQLControlStyle" so the new dictionary's style applies. Tabs created
        /// earlier keep the dictionary they were given. Exceptions are swallowed, so a failed swap
        /// leaves the field changed but the look unchanged.
        /// </summary>
        public Boolean UseDarkTheme
        {
            get { return bIsDarkTheme; }
            set
            {
                try
                {
                    // Stored before the swap, so UseDarkTheme reports the requested value even if
                    // the swap throws.
                    bIsDarkTheme = value;

                    if (value)
                    {
                        this.Resources = rdDarkTheme;
                    }
                    else
                    {
                        this.Resources = rdLightTheme;
                    }
                    // SetResourceReference makes Style a dynamic resource lookup, so it follows
                    // whichever dictionary is current.
                    this.SetResourceReference(FrameworkElement.StyleProperty, "SyvoliaSQLControlStyle");
                    this.UpdateLayout();
                }
                catch
                {
                    
                }
            }
        }

        #region CloseVisibility property
        /// <summary>
        /// Written only through the setter, which also pushes the value to btClose. The getter
        /// returns the last value set, not btClose's actual visibility if something else changes
        /// it.
        /// </summary>
        private Visibility _CloseVisibility;
        public Visibility CloseVisibility
        {
            get { return _CloseVisibility; }
            set
            {
                _CloseVisibility = value;
                btClose.Visibility = value;
            }
        }
        #endregion CloseVisibility property

        /// <summary>
        /// Set true by cmdClose_Executed and false on Loaded. While it is true, the comment and
        /// execute CanExecuteChanged handlers return early and do not touch ActiveEditorControl as
        /// tabs are being closed.
        /// </summary>
        public bool IsClosing { get; set; }

        /// <summary>
        /// With the selection cleared, AddNewTab takes its blank-editor branch instead of
        /// requesting an object definition. The handler is detached meanwhile so the clearing
        /// itself does not try to open a tab.
        /// </summary>
        public void AddNewTab()
        {
            lvQueryList.SelectionChanged -= new SelectionChangedEventHandler(lvQueryList_SelectionChanged);
            lvQueryList.SelectedItem = null;
            // The new tab gets the first free "UntitledN" title.
            AddNewTab("Untitled" + GetNextUntitledID().ToString());
            lvQueryList.SelectionChanged += new SelectionChangedEventHandler(lvQueryList_SelectionChanged);
        }

        /// <summary>
        /// Rebuilds a saved tab on Loaded. If a tab with this title is already open, it is only
        /// activated, and sEditorContents and sConnectionString are ignored. Otherwise the new tab
        /// goes to position 0, becomes active, and uses the given connection as its ContentId.
        /// Every exception is swallowed, so a failure part-way can leave a partly set-up tab.
        /// </summary>
        public void AddNewTab(String sTitle, String sEditorContents, String sConnectionString)
        {
            try
            {
                // Titles act as tab identity: a duplicate title never creates a second tab.
                int iIndex = GetTabIndex(sTitle);

                if (iIndex >= 0)
                {
                    tbcResults.Children[iIndex].IsActive = true;
                    return;
                }

                norlaVan control = new norlaVan();
                // Shares this control's current theme dictionary instance with the new tab.
                control.Resources = this.Resources;
                control.ViewName = sTitle;
                control.HorizontalAlignment = HorizontalAlignment.Stretch;
                control.VerticalAlignment = VerticalAlignment.Stretch;
                // Subscribed once per tab; of these four, only OnExecuteQueryRun does any work,
                // routing to ExecuteSql.
                control.OnCommentChanged += new QueryEditorCommandEventHandler(_QueryEditorControl_OnCommentChanged);
                control.CanCommentChangedRun += new QueryEditorCommandEventHandler(_QueryEditorControl_CanCommentChangedRun);
                control.OnExecuteQueryRun += new QueryEditorCommandEventHandler(_QueryEditorControl_OnExecuteQueryRun);
                control.CanExecuteQueryRun += new QueryEditorCommandEventHandler(_QueryEditorControl_CanExecuteQueryRun);
                // Sets the restored text here; with no list item selected it is set again below in
                // place of clearing the editor, so restored contents survive.
                control.sqlEditor.Document.Text = sEditorContents;

                LayoutDocument tbData = new LayoutDocument();
                tbData.Closing += new EventHandler<System.ComponentModel.CancelEventArgs>(Document_Closing);
                tbData.Title = control.ViewName;
                tbData.Content = control;
                // Inserted at the front, so the newest tab is always index 0; it is activated just
                // below. ContentId is set after insertion.
                tbcResults.Children.Insert(0, tbData);
                tbData.ContentId = sConnectionString;

                // Activation makes this tab the SelectedContent that ActiveEditorControl returns,
                // so a host answer to RefreshData writes into it.
                tbcResults.Children[0].IsActive = true;

                // If a list item is still selected, RefreshData asks the host for the definition
                // of the object named sTitle. The restored text stays unless the host overwrites
                // it through TableDefinition.
                if (lvQueryList.SelectedItem == null)
                {
                    control.Editor.Text = sEditorContents;

                    control.ViewDataSource = new DataView();
                }
                else
                {
                    RefreshData(sTitle);
                }

                // Clearing undo after the text is filled stops Undo from emptying the new tab back
                // to blank.
                control.Editor.Document.UndoStack.ClearAll();

                // The results area starts on the View tab, with an empty results grid and no
                // message.
                control.SetResultsTab(SelectedResultsTab.View);
                control.ResultsDataSource = new DataView();
                control.ResultsMessage = String.Empty;
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Opens or activates a tab titled sTitle, using the control's current ConnectionString as
        /// the tab's connection. When lvQueryList has a selected item, the title is treated as a
        /// database object name and its definition is requested; otherwise the editor starts blank.
        /// Unlike the restore overload, this one sets CanClose to true.
        /// </summary>
        public void AddNewTab(String sTitle)
        {
            try
            {
                int iIndex = GetTabIndex(sTitle);

                if (iIndex >= 0)
                {
                    tbcResults.Children[iIndex].IsActive = true;
                    return;
                }
                
                norlaVan control = new norlaVan();
                control.Resources = this.Resources;
                control.ViewName = sTitle;
                control.HorizontalAlignment = HorizontalAlignment.Stretch;
                control.VerticalAlignment = VerticalAlignment.Stretch;
                control.OnCommentChanged += new QueryEditorCommandEventHandler(_QueryEditorControl_OnCommentChanged);
                control.CanCommentChangedRun += new QueryEditorCommandEventHandler(_QueryEditorControl_CanCommentChangedRun);
                control.OnExecuteQueryRun += new QueryEditorCommandEventHandler(_QueryEditorControl_OnExecuteQueryRun);
                control.CanExecuteQueryRun += new QueryEditorCommandEventHandler(_QueryEditorControl_CanExecuteQueryRun);
                
                LayoutDocument tbData = new LayoutDocument();
                tbData.Closing += new EventHandler<System.ComponentModel.CancelEventArgs>(Document_Closing);
                tbData.Title = control.ViewName;
                tbData.Content = control;
                tbData.CanClose = true;
                tbcResults.Children.Insert(0, tbData);
                // ConnectionString is read from settings now, so the tab keeps the connection that
                // was current when it opened, even if the setting changes later.
                tbData.ContentId = this.ConnectionString;

                tbcResults.Children[0].IsActive = true;

                if (lvQueryList.SelectedItem == null)
                {
                    control.Editor.Text = String.Empty;

                    control.ViewDataSource = new DataView();
                }
                else
                {
                    // On this path sTitle is the list entry's text and is passed on as
                    // DatabaseObjectName.
                    RefreshData(sTitle);
                }

                control.Editor.Document.UndoStack.ClearAll();

                control.SetResultsTab(SelectedResultsTab.View);
                control.ResultsDataSource = new DataView();
                control.ResultsMessage = String.Empty;
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Linear scan by exact, case-sensitive title, returning the first matching index or -1.
        /// Because new tabs are inserted at 0, a lower index means a more recently opened tab.
        /// </summary>
        private int GetTabIndex(string sTabHeader)
        {
            int iReturn = -1;
            
            for(int i = 0;i < tbcResults.Children.Count;i++)
            {
                LayoutContent item = tbcResults.Children[i];
                if (item.Title == sTabHeader)
                {
                    iReturn = i;
                    break;
                }
            }

            return iReturn;
        }

        /// <summary>
        /// Returns the lowest N for which no open tab is titled "UntitledN": with "Untitled1" and
        /// "Untitled3" open this returns 2.
        /// </summary>
        private int GetNextUntitledID()
        {
            // Counting starts at 1, so with no tabs open the first new tab is Untitled1.
            int iReturn = 1;

            for (int i = 0; i < tbcResults.Children.Count; i++)
            {
                // Each pass moves past a taken title; a free one stays, so after one pass per
                // tab the number is free.
                if (GetTabIndex("Untitled" + iReturn.ToString()) >= 0)
                {
                    iReturn++; 
                }
            }

            return iReturn;
        }

        /// <summary>
        /// Clears the list selection with its handler detached so that AddNewTab opens a blank tab,
        /// then fills that tab with the file's text. If a tab with the file's name already exists,
        /// AddNewTab only activates it, and the following lines then overwrite that tab's text and
        /// file name.
        /// </summary>
        public void OpenFile()
        {
            lvQueryList.SelectionChanged -= new SelectionChangedEventHandler(lvQueryList_SelectionChanged);
            lvQueryList.SelectedItem = null;
            string sContents = FileBrowser.OpenFile();
            AddNewTab(System.IO.Path.GetFileName(FileBrowser.OpenFileName));
            // ActiveEditor here is the tab AddNewTab has just activated.
            this.ActiveEditor.Text = sContents;
            this.ActiveEditor.Document.FileName = FileBrowser.OpenFileName;
            lvQueryList.SelectionChanged += new SelectionChangedEventHandler(lvQueryList_SelectionChanged);
            // The tab title stays as the bare file name, while the tooltip shows the full path.
            tbcResults.Children[tbcResults.SelectedContentIndex].ToolTip = FileBrowser.OpenFileName;
        }

        /// <summary>
        /// Only raises OnDatabaseDefinitionRequested, carrying the filter flag, view type and
        /// object name; it does not touch the editor itself. ckFilter must hold true or false,
        /// because reading Value on a null IsChecked throws.
        /// </summary>
        private void RefreshData(String sTitle)
        {
            var args = new SQLEditorEventArgs();
            args.FilterObjects = ckFilter.IsChecked.Value;
            args.ViewType = ViewType;
            args.DatabaseObjectName = sTitle;

            if (OnDatabaseDefinitionRequested != null)
            {
                OnDatabaseDefinitionRequested(this, args);
            }
        }

        /// <summary>
        /// If the document has no file name, the overload without a path is used; otherwise the
        /// text is saved to the document's own path. Afterwards the tab's title and tooltip are
        /// taken from FileBrowser.SaveSQLFileName.
        /// </summary>
        public void SaveFile()
        {
            
            if (String.IsNullOrEmpty(this.ActiveEditor.Document.FileName))
                 FileBrowser.SaveSQLFile(this.ActiveEditor.Text);
            else
                FileBrowser.SaveSQLFile(this.ActiveEditor.Text, this.ActiveEditor.Document.FileName);

            tbcResults.Children[tbcResults.SelectedContentIndex].Title = System.IO.Path.GetFileName(FileBrowser.SaveSQLFileName);
            tbcResults.Children[tbcResults.SelectedContentIndex].ToolTip = FileBrowser.SaveSQLFileName;
        }

        void _QueryEditorControl_CanExecuteQueryRun(object sender, RoutedEventArgs e)
        {
        }

        void _QueryEditorControl_CanCommentChangedRun(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// ExecuteSql reads the selected tab, not sender.
        /// </summary>
        void _QueryEditorControl_OnExecuteQueryRun(object sender, RoutedEventArgs e)
        {
            this.ExecuteSql();
        }

        void _QueryEditorControl_OnCommentChanged(object sender, RoutedEventArgs e)
        {
        }

        #region TableDefinition property
    
        /// <summary>
        /// The getter returns the selected tab's whole text. The setter replaces it, with every
        /// case-sensitive "TABLE" substring turned into "VIEW": "CREATE TABLE t" becomes "CREATE
        /// VIEW t", and "MYTABLES" becomes "MYVIEWS". Setting null throws NullReferenceException.
        /// </summary>
        public string TableDefinition
        {
            get 
            {
                return ActiveEditor.Text;
            }
            set 
            { 
                ActiveEditor.Text = value.Replace("TABLE","VIEW");
            }
        }

        #endregion TableDefinition property
        #region DatabaseObjectView property
    
        /// <summary>
        /// Data the host writes here lands in the selected tab's object view grid.
        /// </summary>
        public DataView DatabaseObjectView
        {
            get 
            {
                return ActiveEditorControl.ViewDataSource;
            }
            set 
            {
                ActiveEditorControl.ViewDataSource = value;
            }
        }

        #endregion DatabaseObjectView property
        #region QueryResultsView property
    
        /// <summary>
        /// The host writes query results here after OnSelectQueryRequested; they go to the selected
        /// tab.
        /// </summary>
        public DataView QueryResultsView
        {
            get 
            {
                return ActiveEditorControl.ResultsDataSource;
            }
            set 
            {
                ActiveEditorControl.ResultsDataSource = value;
            }
        }

        #endregion QueryResultsView property
        #region ViewType property
    
        /// <summary>
        /// Stored in application settings, so the value persists across sessions and is shared by
        /// every instance of this control. Setting it saves immediately and re-requests the object
        /// list for the selected tab's connection.
        /// </summary>
        public ObjectViewType ViewType
        {
            get 
            {
                return Properties.Settings.Default.DatabaseObjectViewType;
            }
            set 
            {
                Properties.Settings.Default.DatabaseObjectViewType = value;
                Properties.Settings.Default.Save();

                // Needs a selected tab; if SelectedContent is null, this line throws.
                RequestDataBaseObjectsList(tbcResults.SelectedContent.ContentId);
            }
        }

        #endregion ViewType property

        #region IsSqlEditorLineCommented
        /// <summary>
        /// Any exception, including having no selected tab, reads as "not commented".
        /// </summary>
        public bool IsLineCommented
        {
            get
            {
                try
                {
                    return ActiveEditorControl.IsLineCommented;
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion 

        #region IsSqlEditorFocused property

        public bool IsSqlEditorFocused
        {
            get;
            set;
        }


        #endregion IsSqlEditorFocused property

        #region ActiveControl property
    
        /// <summary>
        /// Set to lvQueryList when the list gets focus.
        /// </summary>
        public Object ActiveControl
        {
            get;
            set;
        }

        #endregion ActiveControl property
        #region ActiveEditorControl property
    
        /// <summary>
        /// Returns null rather than throwing when no tab is selected or its content is not a
        /// norlaVan; callers that dereference it without checking will then throw.
        /// </summary>
        public norlaVan ActiveEditorControl
        {
            get 
            {
                try
                {
                    return (norlaVan)tbcResults.SelectedContent.Content;
                }
                catch
                {
                    return null;
                }
            }
            
        }

        #endregion ActiveEditorControl property
        #region ActiveEditor property
    
        /// <summary>
        /// Null whenever ActiveEditorControl is null, because the resulting NullReferenceException
        /// is caught here.
        /// </summary>
        public ICSharpCode.AvalonEdit.TextEditor ActiveEditor
        {
            get 
            {
                try
                {
                    return ActiveEditorControl.Editor;
                }
                catch
                {
                    return null;
                }
            }
            
        }

        #endregion ActiveEditor property
        #region ManageComments property
        /// <summary>
        /// Recreates the handler if the field was cleared, so this property never returns null.
        /// </summary>
        public SQLCommentsCommandHandler ManageComments
        {
            get
            {
                if (_ManageComments == null)
                    _ManageComments = new SQLCommentsCommandHandler();

                return _ManageComments;
            }
        }
        #endregion ManageComments property


        #region ExecuteSQLCommand command handler

        private void ExecuteSQLCommand_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            ExecuteSql();
        }

        #endregion ExecuteSQLCommand command handler

        #region cmdExecute command handler
        private void _ExecuteSqlStatement_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            mniExecuteSelection_Click(sender, e);
        }
        #endregion cmdExecute command handler

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Raises OnDatabaseObjectListRequested so the host can reload DataObjectList for the given
        /// connection, then announces DataObjectList. With no PropertyChanged subscriber, it
        /// refreshes lvQueryList's ItemsSource binding directly; GetBindingExpression returns null
        /// when that property has no binding, and the call on it would then throw.
        /// </summary>
        private void RequestDataBaseObjectsList(String sConnectionString)
        {
            var args = new SQLEditorEventArgs();
            args.ViewType = ViewType;
            args.FilterObjects = ckFilter.IsChecked.Value;
            args.ConnectionString = sConnectionString;

            if (OnDatabaseObjectListRequested != null)
            {
                OnDatabaseObjectListRequested(this, args);
            }

            // Announced again after the event returns, so bound views re-read the list even if the
            // host changed the existing List in place instead of assigning a new one.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("DataObjectList"));
            else
                lvQueryList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
              
        }


        #region ToolbarVisibility property
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        private Visibility _ToolbarVisibility;
        public Visibility ToolbarVisibility
        {
            get 
            {
                return _ToolbarVisibility;
            }
            set 
            {
                _ToolbarVisibility = value;
                if (PropertyChanged != null)
                    PropertyChanged(this,new PropertyChangedEventArgs("ToolbarVisibility"));
            }
        }

        #endregion ToolbarVisibility property

        #region RowCountVisibility property

        /// <summary>
        /// Collapsed only when both RowIndex and RowCount are negative: (-1, -1) collapses, while
        /// (-1, 0) and (3, -1) stay visible. Both values are read from the selected tab, so this
        /// throws when no tab is selected.
        /// </summary>
        public Visibility RowCountVisibility 
        {
            get 
            {
                if (RowIndex < 0)
                    if (RowCount < 0)
                        return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        #endregion RowCountVisibility property

        #region RowIndex property
    
        public int RowIndex
        {
            get 
            {
                return ActiveEditorControl.ViewRowIndex;
            }
        }

        #endregion RowIndex property

        #region RowCount property
    
        public int RowCount
        {
            get 
            {
                return ActiveEditorControl.ViewRowCount;
            }
        }

        #endregion RowCount property

        #region ConnectionString property

        /// <summary>
        /// Backed by the application setting; a null or empty setting reads as String.Empty.
        /// </summary>
        public String ConnectionString
        {
            get 
            {
                if (!String.IsNullOrEmpty(BrasaTro.TalsaVio.Global.Controls.SQLEditor.Properties.Settings.Default.ConnectionString))
                    return BrasaTro.TalsaVio.Global.Controls.SQLEditor.Properties.Settings.Default.ConnectionString;
                else
                    return String.Empty;
            }

            set 
            {
                // Saved to disk at once, then the object list is requested for the new string even
                // if it did not change.
                BrasaTro.TalsaVio.Global.Controls.SQLEditor.Properties.Settings.Default.ConnectionString = value;
                BrasaTro.TalsaVio.Global.Controls.SQLEditor.Properties.Settings.Default.Save();

                RequestDataBaseObjectsList(value);
            }
        }

        #endregion ConnectionString property

        #region DataObjectList property
        /// <summary>
        /// Filled by the host in answer to OnDatabaseObjectListRequested, and null until then.
        /// </summary>
        private List<String> _DataObjectList = null;
        public List<String> DataObjectList
        {
            get
            {
                return _DataObjectList;
            }
            set
            {
                // Uses the same notify-or-refresh-the-binding fallback as
                // RequestDataBaseObjectsList.
                _DataObjectList = value;

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DataObjectList"));
                else
                    lvQueryList.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();

            }
        }
        #endregion DataObjectList property

        /// <summary>
        /// Walks backwards so each removal does not shift the indices still to be visited. Every
        /// tab except the start tab ldInit is removed; the cast throws if a child is not a
        /// LayoutDocument.
        /// </summary>
        public void CloseAllButUntitled()
        {
            for (int i = tbcResults.Children.Count - 1; i >= 0; i--)
            {
                LayoutDocument item = (LayoutDocument)tbcResults.Children[i];

                if (!item.Equals(ldInit))
                {
                    tbcResults.Children.Remove(item);
                }
            }
        }
        
        /// <summary>
        /// Resets the pane to the single start tab for a new connection: other tabs are removed,
        /// ldInit is activated with sConnectionString as its ContentId, and the object list is
        /// requested. Only the tab's ContentId is set here; the ConnectionString setting is not
        /// assigned by this method.
        /// </summary>
        public void Refresh(String sConnectionString)
        {
            CloseAllButUntitled();
            ldInit.IsActive = true;
            ldInit.ContentId = sConnectionString;

            // Once activated, ldInit is the selected content, so this passes sConnectionString.
            RequestDataBaseObjectsList(tbcResults.SelectedContent.ContentId);
        }
        #endregion Methods

        #region UI Event Handlers

        #region UI Event Handlers - Query Editor Menu
        #region UI Event Handlers - Query Editor Menu - File Menu
        #region UI Event Handlers - Query Editor Menu - File Menu - New menu option



        #endregion UI Event Handlers - Query Editor Menu - File Menu - New menu option

        #region UI Event Handlers - Query Editor Menu - File Menu - Open menu option
    

        #endregion UI Event Handlers - Query Editor Menu - File Menu - Open menu option
        #region UI Event Handlers - Query Editor Menu - File Menu - Save menu option
   

        #endregion UI Event Handlers - Query Editor Menu - File Menu - Save menu option
        #region UI Event Handlers - Query Editor Menu - File Menu - Save As Menu Option


        #endregion UI Event Handlers - Query Editor Menu - File Menu - Save As Menu Option
        #region UI Event Handlers - Query Editor Menu - File Menu - Close menu option
    

        #endregion UI Event Handlers - Query Editor Menu - File Menu - Close menu option
        #endregion UI Event Handlers - Query Editor Menu - File Menu
        #region UI Event Handlers - Query Editor Menu - Edit Menu
        #region UI Event Handlers - Query Editor Menu - Edit Menu - Undo menu option


        #endregion UI Event Handlers - Query Editor Menu - Edit Menu - Undo menu option
        #region UI Event Handlers - Query Editor Menu - Edit Menu - Redo menu option


        #endregion UI Event Handlers - Query Editor Menu - Edit Menu - Redo menu option
        #region UI Event Handlers - Query Editor Menu - Edit Menu - Copy menu option


        #endregion UI Event Handlers - Query Editor Menu - Edit Menu - Copy menu option
        #region UI Event Handlers - Query Editor Menu - Edit Menu - Cut menu option


        #endregion UI Event Handlers - Query Editor Menu - Edit Menu - Cut menu option
        #region UI Event Handlers - Query Editor Menu - Edit Menu - Paste menu option


        #endregion UI Event Handlers - Query Editor Menu - Edit Menu - Paste menu option

        #region UI Event Handlers - Query Editor Menu - Edit Menu - Find menu option


        #endregion UI Event Handlers - Query Editor Menu - Edit Menu - Find menu option
        #endregion UI Event Handlers - Query Editor Menu - Edit Menu
        #region UI Event Handlers - Query Editor Menu - Query Menu
        #region UI Event Handlers - Query Editor Menu - Query Menu - Add/Remove comments
        /// <summary>
        /// Throws NullReferenceException when no tab is selected.
        /// </summary>
        public void AddRemoveComments()
        {
            this.ActiveEditorControl.AddRemoveComments();
        }

        #endregion UI Event Handlers - Query Editor Menu - Query Menu - Add/Remove comments
        #region UI Event Handlers - Query Editor Menu - Query Menu - Export file


        /// <summary>
        /// Whatever FileBrowser.SaveResultsFile returns is passed straight to the tab's export.
        /// Unlike ExportResultsCommandHandler_OnCommandExecuted, this method does not catch errors.
        /// </summary>
        public void ExportFile()
        {
            this.ActiveEditorControl.ExportToFile(FileBrowser.SaveResultsFile());
        }
        #endregion UI Event Handlers - Query Editor Menu - Query Menu - Export file
        #region UI Event Handlers - Query Editor Menu - Query Menu - Execute Menu Item
        /// <summary>
        /// Runs the selected text if there is any, otherwise the whole editor text, on the selected
        /// tab's connection (its ContentId). The SQL reaches the host only through
        /// OnSelectQueryRequested. Afterwards, a case-insensitive substring test for "create" or
        /// "drop" triggers a DataObjectList announcement; "DROP TABLE x" and "-- created by" both
        /// match.
        /// </summary>
        public void ExecuteSql()
        {
            String strSQLStatement = String.IsNullOrEmpty(ActiveEditor.SelectedText) ? ActiveEditor.Text : ActiveEditor.SelectedText;
           
            var args = new SQLEditorEventArgs();
            args.SQLStatement = strSQLStatement;
            args.ConnectionString = tbcResults.SelectedContent.ContentId;

            if (OnSelectQueryRequested != null)
            {
                OnSelectQueryRequested(this, args);
            }

            // Detached while DataObjectList is announced, so a rebinding that changes the list
            // selection does not open a tab.
            lvQueryList.SelectionChanged -= new SelectionChangedEventHandler(lvQueryList_SelectionChanged);

            if (strSQLStatement.ToLower().Contains("create") || strSQLStatement.ToLower().Contains("drop"))
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DataObjectList"));
            }

            lvQueryList.SelectionChanged += new SelectionChangedEventHandler(lvQueryList_SelectionChanged);
        }
        #endregion UI Event Handlers - Query Editor Menu - Query Menu - Execute Menu Item
        #endregion UI Event Handlers - Query Editor Menu - Query Menu
        #endregion UI Event Handlers - Query Editor Menu

        #region UI Event Handlers - Listview Events
        private void lvQueryList_GotFocus(object sender, RoutedEventArgs e)
        {
            ActiveControl = lvQueryList;
            ResetMenuItems(sender);
        }

        #endregion UI Event Handlers - Listview Events

        #region UI Event Handlers - Query Editor Events

        private void sqlEditor_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion UI Event Handlers - Query Editor Events

        #region UI Event Handlers - Custom Grid Control Event
        private void dgcView_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void dgcResults_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion UI Event Handlers - Custom Grid Control Event

        #region UI Event Handlers - SQL Messages Event Handlers
        private void rtbMessages_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion UI Event Handlers - SQL Messages Event Handlers

        #region UI Event Handlers - Reset Menu Items

        private void ResetMenuItems(object sender)
        {
        }

        #endregion UI Event Handlers - Reset Menu Items

        #endregion UI Event Handlers 

        #region Save & Close handlers

        /// <summary>
        /// Shared by every tab; it inspects the tab being closed (the sender), selected or not:
        /// its title, file name and dirty flag.
        /// </summary>
        private void Document_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Casts assume a LayoutContent sender holding a norlaVan; anything else throws
            // InvalidCastException.
            LayoutContent item = (LayoutContent)sender;
            norlaVan itemControl = (norlaVan)item.Content;

            // Case-insensitive prefix test: both "Untitled2" and "untitledNotes.sql" count as new.
            bool bNewFile = item.Title.ToLower().StartsWith("untitled");

            // Tabs that have no file name and are not untitled, such as those opened by object
            // name from the list, close without a prompt whether dirty or not.
            if (String.IsNullOrEmpty(itemControl.Editor.Document.FileName) && !bNewFile)
                return;

            // Only dirty tabs prompt. The close goes ahead whichever answer is given, because this
            // method never sets e.Cancel.
            if (itemControl.IsDirty)
            {
                String strMessage = "This file is untitled, would you like to save before closing?";

                if (!bNewFile)
                    strMessage = "Would you like to save '" + itemControl.Editor.Document.FileName + "' before closing?";

                // Yes is the default button.
                if (System.Windows.MessageBox.Show(strMessage, "SQL Editor", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // Untitled text goes through the overload without a path; a tab with a file
                    // name is saved back to that path.
                    if (String.IsNullOrEmpty(itemControl.Editor.Document.FileName))
                        FileBrowser.SaveSQLFile(itemControl.Editor.Text);
                    else
                        FileBrowser.SaveSQLFile(itemControl.Editor.Text, itemControl.Editor.Document.FileName);
                }
            }
        }

        #endregion Save & Close handlers

        #region Command Binding Event Handlers

        #region ConnectToDatabase command handler

        /// <summary>
        /// Asks the host to connect, passing empty args, then saves settings and announces
        /// DataObjectList so the list rebinds to whatever the host loaded. Settings are saved even
        /// when no handler is attached.
        /// </summary>
        private void ConnectToDatabase_OnCommandExecuted(object sender, SQLEditorEventArgs e)
        {
            if (OnDatabaseConnectionRequested != null)
            {
                OnDatabaseConnectionRequested(this, new SQLEditorEventArgs());
            }

            Properties.Settings.Default.Save();
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("DataObjectList"));
        }

        #endregion ConnectToDatabase command handler

        #region ExportResults command handler

        /// <summary>
        /// An export error is shown in the selected tab's message area and that tab is switched to
        /// it, instead of the exception propagating.
        /// </summary>
        private void ExportResultsCommandHandler_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                this.ActiveEditorControl.ExportToFile(FileBrowser.SaveResultsFile());
            }
            catch (Exception ex)
            {
                this.ActiveEditorControl.ResultsMessage = ex.Message;
                this.ActiveEditorControl.SetResultsTab(SelectedResultsTab.ResultsMessage);
            }
        }
        #endregion ExportResults command handler

        #region SQLCommentsCommand commant handler
        private void cmdCommentLine_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            this.ActiveEditorControl.AddRemoveComments();
        }

        /// <summary>
        /// Copies the toolbar comment button's state into the selected tab's own menu item: its
        /// checked state follows IsLineCommented and its enabled state follows the button. The
        /// Click handler is removed and then re-added only when enabled, so it is attached at most
        /// once and never on a disabled item.
        /// </summary>
        private void cmdCommentLine_OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (IsClosing)
                return;

            mniCommentButton.IsChecked = this.ActiveEditorControl.IsLineCommented;
            this.ActiveEditorControl.LineCommentMenuItem.IsEnabled = mniCommentButton.IsEnabled;
            this.ActiveEditorControl.LineCommentMenuItem.IsChecked = mniCommentButton.IsChecked.Value;
            // Removing a handler that is not attached has no effect, so this is harmless the first
            // time.
            this.ActiveEditorControl.LineCommentMenuItem.Click -= new RoutedEventHandler(cmdCommentLine_OnCommandExecuted);

            if (mniCommentButton.IsEnabled)
                this.ActiveEditorControl.LineCommentMenuItem.Click += new RoutedEventHandler(cmdCommentLine_OnCommandExecuted);

            if (OnEditLineComment_CanExecuteChanged != null)
                OnEditLineComment_CanExecuteChanged(this, (CanExecuteRoutedEventArgs)e);
        }
        #endregion SQLCommentsCommand command handler

        /// <summary>
        /// When the sender tab becomes selected and its connection differs from the saved one, the
        /// saved ConnectionString switches to it. That setter already requests the object list, so
        /// the explicit call that follows makes a second request for the same connection.
        /// </summary>
        private void ldInit_IsSelectedChanged(object sender, EventArgs e)
        {
            LayoutDocument item = (LayoutDocument)sender;

            if (item.IsSelected)
            {
                if (ConnectionString != item.ContentId)
                {
                    ConnectionString = item.ContentId;
                    RequestDataBaseObjectsList(item.ContentId);
                }
            }
        }


        #region cmdNew command handler
        /// <summary>
        /// New is always available.
        /// </summary>
        private void cmdNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cmdNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AddNewTab();
        }
        #endregion cmdNew command handler
        #region cmdOpen command handler
        private void cmdOpen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cmdOpen_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OpenFile();
        }
        #endregion cmdOpen command handler
        #region cmdSave command handler
        /// <summary>
        /// Save is enabled only when a tab is selected and that tab is dirty.
        /// </summary>
        private void cmdSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ActiveEditorControl != null && ActiveEditorControl.IsDirty;
        }

        private void cmdSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            SaveFile();
        }
        #endregion cmdSave command handler

        #region cmdSaveAs command handler
        /// <summary>
        /// Always uses the overload without a path, so the target comes from FileBrowser even when
        /// the document already has a file name.
        /// </summary>
        private void cmdSaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FileBrowser.SaveSQLFile(this.ActiveEditor.Text);

            tbcResults.Children[tbcResults.SelectedContentIndex].Title = System.IO.Path.GetFileName(FileBrowser.SaveSQLFileName);
            tbcResults.Children[tbcResults.SelectedContentIndex].ToolTip = FileBrowser.SaveSQLFileName;
        }
        #endregion cmdSaveAs command handler
        #region cmdFind command handler
        private void cmdFind_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }
        #endregion cmdFind command handler

        #region cmdClose command handler

        /// <summary>
        /// Marks the control as closing, then closes tabs from last to first, selecting each one
        /// first so it is the selected content while it closes. OnClosing is raised afterwards.
        /// IsClosing stays true until the next Loaded.
        /// </summary>
        private void cmdClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            IsClosing = true;

            for (int i = (tbcResults.Children.Count - 1); i >= 0; i--)
            {
                LayoutContent item = tbcResults.Children[i];
                tbcResults.SelectedContentIndex = i;
                item.Close();
            }

            if (this.OnClosing != null)
            { 
                this.OnClosing(this,new SQLEditorEventArgs());
            }
        }
        #endregion cmdClose command handler

        #region cmsQueryEditor command handler

        /// <summary>
        /// Saves every open tab's connection, title and text into the Workspace setting so the tabs
        /// can be reopened on the next load; every tab must hold a norlaVan or the cast throws.
        /// </summary>
        private void cmsQueryEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            WorkspaceObjectCollection oWorkspace = new WorkspaceObjectCollection();            
            for (int i = 0; i < tbcResults.Children.Count; i++)
            {
                LayoutDocument item = (LayoutDocument)tbcResults.Children[i];
                norlaVan itemControl =(norlaVan)item.Content;

                // ContentId and Title are the pair AddNewTab uses on reload. Because the title
                // also identifies a tab, two saved tabs with the same title reopen as one.
                WorkspaceObject wrkObj = new WorkspaceObject(item.ContentId, item.Title);
                // Read from sqlEditor.Document, the same member the restore overload writes first.
                wrkObj.FileContents = itemControl.sqlEditor.Document.Text;

                oWorkspace.Add(wrkObj);
            }

            // Saved here so the tabs are reopened on the next load.
            Properties.Settings.Default.Workspace = oWorkspace;
            Properties.Settings.Default.Save();
            if (this.OnClosed != null)
            { 
                this.OnClosed(this,new SQLEditorEventArgs());
            }
        }


        #region PaletteSet property
        /// <summary>
        /// Untyped owner, used only through dynamic calls in Close and ClosePaletteSet.
        /// </summary>
        public object PaletteSet
        {
            get { return _owner; }
            set { _owner = value; }
        }

        #endregion PaletteSet property

        #region PaletteName property

        /// <summary>
        /// Fixed name passed to the owner's Close.
        /// </summary>
        public string PaletteName
        {
            get { return "SQL Editor"; }
        }
        #endregion PaletteName property

        #region Close method
        /// <summary>
        /// Calls Close(string) on the owner through dynamic binding. An owner without a matching
        /// method throws RuntimeBinderException at this call.
        /// </summary>
        public void Close()
        {
            dynamic ownerElement = _owner;
            if (ownerElement != null)
                ownerElement.Close(PaletteName);
        }
        #endregion Close method

        #region ClosePaletteSet method
        /// <summary>
        /// Hides the owner by setting a Visible property, late-bound under the same rule as Close.
        /// </summary>
        public void ClosePaletteSet()
        {
            dynamic ownerElement = _owner;
            if (ownerElement != null)
                ownerElement.Visible = false;
        }
        #endregion ClosePaletteSet method


        #region cmsQueryEditor Loaded event handler

        /// <summary>
        /// Clears IsClosing, requests the object list for the saved connection, and reopens the
        /// saved tabs. Each restored tab is inserted at 0, so a saved [A, B, C] reopens as [C, B,
        /// A] with C active. Only that finally selected tab gets the PropertyChanged hook. All
        /// exceptions are swallowed, so a failure while restoring also skips the hook.
        /// </summary>
        private void cmsQueryEditor_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IsClosing = false;

                RequestDataBaseObjectsList(ConnectionString);

                if (Properties.Settings.Default.Workspace != null)
                {
                    foreach (WorkspaceObject item in Properties.Settings.Default.Workspace)
                    {
                        AddNewTab(item.Name, item.FileContents, item.ConnectionString);
                    }
                }

                ActiveEditorControl.PropertyChanged += new PropertyChangedEventHandler(ActiveEditorControl_PropertyChanged);
            }
            catch
            {
            
            }
        }

        void ActiveEditorControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to either tab property re-announces IsDirty, MessageTabHeader and RowIndex
            // on this control, so bindings to all three refresh together.
            if (e.PropertyName == "IsDirty" || e.PropertyName == "MessageTabHeader")
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsDirty"));

                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("MessageTabHeader"));
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RowIndex"));
            }
        }


        #endregion cmsQueryEditor Loaded event handler

        #endregion cmsQueryEditor command handler

        #region mniExecuteSelection event handler
        private void mniExecuteSelection_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion 

        #endregion Command Binding Event Handlers 
        #region Mouse Event Handlers

        #endregion Mouse Event Handlers

        #region Command Handlers

        private void cmdUndo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void cmdRedo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void cmdCopy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void cmdCut_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        private void cmdPaste_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Clipboard.ContainsText();
        }

        #endregion Command Handlers

        /// <summary>
        /// Re-requests the list with the new filter state, for the selected tab's connection.
        /// </summary>
        private void ckFilter_Click(object sender, RoutedEventArgs e)
        {
            RequestDataBaseObjectsList(tbcResults.SelectedContent.ContentId);
        }

        /// <summary>
        /// Opens or activates a tab named after the first newly selected item and sets a tooltip
        /// naming its connection. When the selection is cleared, AddedItems is empty and indexing
        /// it throws; the catch ignores that, so clearing opens nothing.
        /// </summary>
        private void lvQueryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                AddNewTab(e.AddedItems[0].ToString());

                // This tooltip goes on the tab AddNewTab has just activated.
                tbcResults.Children[tbcResults.SelectedContentIndex].ToolTip = "Database RDBMS Connection: " + tbcResults.Children[tbcResults.SelectedContentIndex].ContentId;
            }
            catch
            {
            }
        }

        private void ckFilter_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckFilter_Unchecked(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Reached from a tab's execute menu item, wired by
        /// ExecuteSQLCommandHandler_CanExecuteChanged.
        /// </summary>
        private void ExecuteSQLCommandHandler_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            ExecuteSql();
        }

        /// <summary>
        /// Applies the same syncing as the comment handler, here for the tab's execute menu item:
        /// enabled follows mniExecuteButton, and Click is detached and then re-attached only when
        /// enabled, so there is never more than one subscription.
        /// </summary>
        private void ExecuteSQLCommandHandler_CanExecuteChanged(object sender, EventArgs e)
        {
            if (IsClosing)
                return;

            this.ActiveEditorControl.ExecuteSQLMenuItem.IsEnabled = mniExecuteButton.IsEnabled;
            this.ActiveEditorControl.ExecuteSQLMenuItem.Click -= new RoutedEventHandler(ExecuteSQLCommandHandler_OnCommandExecuted);

            if (mniExecuteButton.IsEnabled)
                this.ActiveEditorControl.ExecuteSQLMenuItem.Click += new RoutedEventHandler(ExecuteSQLCommandHandler_OnCommandExecuted);

            if (OnExecuteSQLCommand_CanExecuteChanged != null)
                OnExecuteSQLCommand_CanExecuteChanged(this, (CanExecuteRoutedEventArgs)e);
        }

        /// <summary>
        /// Forwarded without the IsClosing guard, because it touches no tab.
        /// </summary>
        private void ExportResultsCommandHandler_CanExecuteChanged(object sender, EventArgs e)
        {
            if (OnExportReport_CanExecuteChanged != null)
                OnExportReport_CanExecuteChanged(this, (CanExecuteRoutedEventArgs)e);
        }
    }
}
