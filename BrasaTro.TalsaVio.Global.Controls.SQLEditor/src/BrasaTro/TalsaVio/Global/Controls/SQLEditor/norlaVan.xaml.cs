/*
 * Code-behind for a WPF user control that pairs an AvalonEdit SQL editor with two Xceed data
 * grids, one for a view and one for query results, plus a rich-text message pane. The row index,
 * count and visibility properties read the grids on demand and fall back to -1 on any exception,
 * and only the grid selection handlers announce them through PropertyChanged. Line-comment
 * toggling depends on the syntax highlighting that the Loaded handler reads from an embedded XSHD
 * resource: a position counts as commented when its highlighted section's color is named
 * "Comment". The command handlers re-raise the control's four public events with the editor as
 * sender, and the GotFocus handlers track ActiveControl.
 */
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Exporters;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Windows;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using ICSharpCode.AvalonEdit.Search;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using Xceed.Wpf.DataGrid;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor
{
    public partial class norlaVan : UserControl, INotifyPropertyChanged, INotifyPropertyChanging
    {
        /// <summary>
        /// Raised by ExecuteSQLCommand_OnCommandExecuted; this event and the three below all
        /// receive this.Editor as sender and a fresh RoutedEventArgs, never the command or its
        /// parameter.
        /// </summary>
        public event QueryEditorCommandEventHandler OnExecuteQueryRun;
        public event QueryEditorCommandEventHandler OnCommentChanged;
        public event QueryEditorCommandEventHandler CanExecuteQueryRun;
        public event QueryEditorCommandEventHandler CanCommentChangedRun;

        /// <summary>
        /// Set by sqlEditor_TextChanged and cleared only through the IsDirty setter.
        /// </summary>
        private bool _bTextHasChanged;
        /// <summary>
        /// Fetched from the "ctxMain" resource in the constructor; the two menu item properties
        /// below rely on its item order, with Execute SQL at index 0 and the line comment at index
        /// 1.
        /// </summary>
        private ContextMenu _ContextMenu;

        public event PropertyChangedEventHandler PropertyChanged;
            public event PropertyChangingEventHandler PropertyChanging;

            public string ViewName { get; set; }
        /// <summary>
        /// Collapses only when a grid read failed and returned -1. With no selection the index is
        /// 0, so 5 rows and no selected row still show as Visible.
        /// </summary>
        public Visibility ViewRowCountVisibility
        {
            get
            {
                if (ViewRowCount < 0 || ViewRowIndex < 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public Visibility ResultsRowCountVisibility
        {
            get
            {
                if (ResultsRowCount < 0 || ResultsRowIndex < 0)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }
        public int ViewRowIndex
        {
            get
            {
                int result = -1;
                // The +1 makes the index 1-based for display; an item not found in Items gives
                // IndexOf -1, so the result is 0, and an exception leaves -1.
                try { result = dgcView.Items.IndexOf(dgcView.SelectedItem) + 1; }
                catch { }
                return result;
            }
        }

        public int ResultsRowIndex
        {
            get
            {
                int result = -1;
                try { result = dgcResults.Items.IndexOf(dgcResults.SelectedItem) + 1; }
                catch { }
                return result;
            }
        }

        /// <summary>
        /// Item count of the view grid, or -1 if reading it throws.
        /// </summary>
        public int ViewRowCount
        {
            get
            {
                int result = -1;
                try { result = dgcView.Items.Count; }
                catch { }
                return result;
            }
        }

        public int ResultsRowCount
        {
            get
            {
                int result = -1;
                try { result = dgcResults.Items.Count; }
                catch { }
                return result;
            }
        }

        /// <summary>
        /// True only while there is undo history and the text has changed since the flag was last
        /// cleared; undoing every edit empties CanUndo, so IsDirty turns false even with the flag
        /// still set.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return sqlEditor.CanUndo && _bTextHasChanged;
            }
            // Assigning any value, true included, clears the flag.
            set
            {
                _bTextHasChanged = false;
            }
        }

        /// <summary>
        /// True when either grid holds at least one item.
        /// </summary>
        public bool HasResults
        {
            get
            {
                return dgcResults.HasItems || dgcView.HasItems;
            }
        }
        /// <summary>
        /// Throws if the menu has no item at that index or the item is not a MenuItem.
        /// </summary>
        public MenuItem ExecuteSQLMenuItem
        {
            get
            {
                return (MenuItem)_ContextMenu.Items[0];
            }
        }

        public MenuItem LineCommentMenuItem
        {
            get
            {
                return (MenuItem)_ContextMenu.Items[1];
            }
        }
        /// <summary>
        /// Only checks for non-empty text, so text made of whitespace alone still counts as
        /// executable.
        /// </summary>
        public bool CanExecuteSQLStatement
        {
            get
            {
                bool result = false;
                try { result = String.IsNullOrEmpty(sqlEditor.Text) == false; }
                catch { }
                return result;
            }
        }

        /// <summary>
        /// Looks at the line that contains SelectionStart: an empty line gives false, and any
        /// exception also gives false.
        /// </summary>
        public bool CanChangeLineComment
        {
            get
            {
                bool result = false;
                try
                {
                    if (String.IsNullOrEmpty(sqlEditor.Text))
                        return false;

                    var line = sqlEditor.Document.GetLineByOffset(sqlEditor.SelectionStart);
                    result = line.Length > 0;
                }
                catch
                {
                }
                return result;
            }
        }

        /// <summary>
        /// The results grid is exported by default, and the view grid replaces it when the view tab
        /// is selected; an empty or null file name returns before anything is written.
        /// </summary>
        public void ExportToFile(string sFileName)
        {
            Xceed.Wpf.DataGrid.DataGridControl controlGrid = dgcResults;

            if (String.IsNullOrEmpty(sFileName))
                return;

            // The tab index is compared with the enum value, so the tab positions must match
            // SelectedResultsTab.
            if (tcData.SelectedIndex == (int)SelectedResultsTab.View)
                controlGrid = dgcView;

            // The extension match ignores case ("x.TSV" is a TSV file); any other extension writes nothing.
            if (System.IO.Path.GetExtension(sFileName).ToLower() == ".tsv")
                ExportToTSV.ExportDataGridTSV(controlGrid, sFileName);
            else if (System.IO.Path.GetExtension(sFileName).ToLower() == ".csv")
                ExportToCSV.ExportDataGridCSV(controlGrid, sFileName);
        }
        /// <summary>
        /// True when the highlighter puts the caret inside a "Comment" section. A caret at offset
        /// 25 on a line that starts at offset 20 gives column 6, which GetLineCommentState turns
        /// back into offset 25.
        /// </summary>
        public bool IsLineCommented
        {
            get
            {
                // Checks the caret's position: its 1-based column on the caret's line.
                DocumentLine caretLine = sqlEditor.Document.GetLineByOffset(sqlEditor.SelectionStart);
                return GetLineCommentState
                    (caretLine.LineNumber, sqlEditor.SelectionStart - caretLine.Offset + 1);
            }
        }

        /// <summary>
        /// Reads the whole flow document as plain text.
        /// </summary>
        public string ResultsMessage
        {
            get
            {
                TextRange txtr = new TextRange
                    (rtbMessages.Document.ContentStart, rtbMessages.Document.ContentEnd);

                return txtr.Text;
            }
            // Replaces the entire message content with the given plain text.
            set
            {
                TextRange txtr = new TextRange
                    (rtbMessages.Document.ContentStart, rtbMessages.Document.ContentEnd);
                txtr.Text = value;
            }
        }

        /// <summary>
        /// A null ItemsSource comes back as null, while a source that is not a DataView makes the
        /// cast throw.
        /// </summary>
        public DataView ResultsDataSource
        {
            get
            {
                return (DataView)dgcResults.ItemsSource;
            }
            set
            {
                dgcResults.ItemsSource = value;
            }
        }


        public DataView ViewDataSource
        {
            get
            {
                return (DataView)dgcView.ItemsSource;
            }
            set
            {
                dgcView.ItemsSource = value;
            }
        }
        /// <summary>
        /// Returns the field set up by InitializeComponent; if it is null, a new TextEditor is
        /// created and stored, and every other member that uses sqlEditor then works on that
        /// editor.
        /// </summary>
        public TextEditor SQLEditor
        {
            get
            {
                if (sqlEditor == null)
                    sqlEditor = new TextEditor();

                return sqlEditor;
            }
        }

        /// <summary>
        /// A plain stored flag; the focus handlers in this class update ActiveControl, not this.
        /// </summary>
        public bool IsSqlEditorFocused
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as the editor and then holds whichever of the editor, the two grids or the
        /// message box last raised GotFocus.
        /// </summary>
        public Control ActiveControl
        {
            get;
            set;
        }
        /// <summary>
        /// If the "ExecuteSQL" resource is missing, or the lookup or the cast fails, null is
        /// returned instead of an exception being thrown.
        /// </summary>
        public ICommand ExecuteSQLCommand
        {
            get
            {
                ICommand resultCommand = null;

                try
                {
                    resultCommand = (ICommand)this.Resources["ExecuteSQL"];
                }
                catch
                {
                }
                return resultCommand;
            }
        }

        public ICommand EditCommentCommand
        {
            get
            {
                ICommand resultCommand = null;

                try
                {
                    resultCommand = (ICommand)this.Resources["cmdChangeLineComment"];
                }
                catch
                {
                }
                return resultCommand;
            }
        }

        /// <summary>
        /// Unlike SQLEditor, this returns the field as it is, with no fallback editor.
        /// </summary>
        public TextEditor Editor
        {
            get
            {
                return this.sqlEditor;
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because the resource lookup and the use of sqlEditor
        /// below need what it creates.
        /// </summary>
        public norlaVan()
        {
            this.InitializeComponent();
            _ContextMenu = (ContextMenu)this.Resources["ctxMain"];
            this.ActiveControl = sqlEditor;
            // Attaches AvalonEdit's built-in search bar to the editor's text area.
            SearchPanel.Install(sqlEditor.TextArea);
            
        }

        /// <summary>
        /// Each call opens a new non-modal FindAndReplace window bound to the editor.
        /// </summary>
        public void ShowSearchAndReplace()
        {
            FindAndReplace formFindAndReplace = new FindAndReplace(sqlEditor);
            formFindAndReplace.Show();
        }

        /// <summary>
        /// Uses the enum value directly as the tab index.
        /// </summary>
        public void SetResultsTab(SelectedResultsTab _selectedResultsTab)
        {
            tcData.SelectedIndex = (int)_selectedResultsTab;
        }

        /// <summary>
        /// The comment state at the selection start decides the action for every selected line: if
        /// that position is commented, a leading "--" is removed from each line from the start line
        /// through the end line; otherwise "--" is prefixed to each of them. The method returns
        /// false whether or not the edit succeeded.
        /// </summary>
        public bool AddRemoveComments()
        {
            bool result = false;

            try
            {
                int line = sqlEditor.Document.GetLineByOffset(sqlEditor.SelectionStart).LineNumber;
                // Without an IHighlighter service, highlighter is null, the next call throws, and
                // the catch turns the whole method into a no-op.
                var highlighter = sqlEditor.TextArea.GetService(typeof(IHighlighter)) as IHighlighter;
                highlighter.HighlightLine(line);

                var doc = sqlEditor.Document;
                DocumentLine startLine = doc.GetLineByOffset(sqlEditor.SelectionStart);
                DocumentLine endLine = doc.GetLineByOffset(sqlEditor.SelectionStart + sqlEditor.SelectionLength);

                if (GetLineCommentState(line, sqlEditor.SelectionStart - startLine.Offset + 1))
                {
                    // RunUpdate groups all the edits into one document update, so a single undo
                    // reverts the whole toggle.
                    using (doc.RunUpdate())
                    {
                        if (startLine == endLine)
                            RemoveLineComment(doc, startLine);
                        else
                        {
                            DocumentLine current;
                            // The loop visits each line from startLine up to endLine but stops
                            // before it, so endLine is handled after the loop; each DocumentLine
                            // tracks its own offset, so lines after an edit still point at the
                            // right text.
                            for (current = startLine; current != endLine; current = current.NextLine)
                            {
                                RemoveLineComment(doc, current);
                            }

                            RemoveLineComment(doc, endLine);
                        }
                    }
                }
                else
                {
                    using (doc.RunUpdate())
                    {
                        // Inserting at the line offset puts the dashes before any indentation, so
                        // "  select" becomes "--  select". Lines that are already commented get a
                        // second prefix and become "----".
                        if (startLine == endLine)
                            doc.Insert(startLine.Offset, "--");
                        else
                        {
                            DocumentLine current;
                            for (current = startLine; current != endLine; current = current.NextLine)
                            {
                                doc.Insert(current.Offset, "--");
                            }

                            doc.Insert(endLine.Offset, "--");
                        }
                    }
                }

                return result;
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Removes the two dashes that begin the line after its indentation; a line that does not
        /// begin with them is left as it is.
        /// </summary>
        private static void RemoveLineComment(TextDocument doc, DocumentLine line)
        {
            // Copies just this line's text from the document.
            string sLine = doc.Text.Substring(line.Offset, line.Length);

            // Leading whitespace can only precede the dashes that TrimStart found, so IndexOf
            // finds those same dashes: for "  --x" it returns 2, and the replace removes the two
            // characters at line offset + 2.
            if (sLine.TrimStart().StartsWith("--", StringComparison.Ordinal))
                doc.Replace(line.Offset + sLine.IndexOf("--", StringComparison.Ordinal), 2, string.Empty);
        }

        /// <summary>
        /// Line and column are both 1-based. The result is false when no highlighter is available.
        /// </summary>
        private bool GetLineCommentState(int line, int column)
        {
            var highlighter = sqlEditor.TextArea.GetService(typeof(IHighlighter)) as IHighlighter;

            if (highlighter == null)
                return false;

            // Converts the 1-based line and column back to a document offset for comparison with
            // the section offsets.
            int offset = sqlEditor.Document.GetOffset(line, column);

            var lineHighlight = highlighter.HighlightLine(line);

            // Both ends are inclusive, so for a section at offset 10 with length 5, offsets 10
            // through 15 count, including the position just past the last character. On "  -- x"
            // with the caret at column 1, the caret sits before the section, so the line reads as
            // uncommented.
            bool result = lineHighlight.Sections.Any
                (s => s.Offset <= offset && s.Offset + s.Length >= offset && s.Color.Name == "Comment");

            return result;
        }


        /// <summary>
        /// This handler and the three below each record their own control as ActiveControl when it
        /// gets focus.
        /// </summary>
        private void sqlEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            ActiveControl = sqlEditor;
        }

        private void dgcView_GotFocus(object sender, RoutedEventArgs e)
        {
            ActiveControl = dgcView;
        }

        private void dgcResults_GotFocus(object sender, RoutedEventArgs e)
        {
            ActiveControl = dgcResults;
        }

        private void rtbMessages_GotFocus(object sender, RoutedEventArgs e)
        {
            this.ActiveControl = rtbMessages;
        }

        /// <summary>
        /// Any failure here, such as a missing manifest resource or invalid XSHD, is swallowed, and
        /// the editor is left without the custom highlighting.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();

                // The resource name must match the assembly's default namespace plus the file
                // name, or GetManifestResourceStream yields no stream and the reader constructor
                // throws.
                using (Stream s = assembly.GetManifestResourceStream("BrasaTro.TalsaVio.Global.Controls.SQLEditor.SQLSH.xml"))
                using (StreamReader reader = new StreamReader(s))
                using (XmlReader xmlReader = XmlReader.Create(new StringReader(reader.ReadToEnd())))
                {
                    this.sqlEditor.SyntaxHighlighting = HighlightingLoader.Load
                       (xmlReader, HighlightingManager.Instance);
                    
                }

                // If Focus throws, the fallback only records the editor as ActiveControl and does
                // not focus it.
                try
                {
                    this.sqlEditor.Focus();
                }
                catch
                {
                    ActiveControl = this.sqlEditor;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each of these four handlers re-raises one of the control's public events when it has
        /// subscribers, with the editor as sender.
        /// </summary>
        private void ExecuteSQLCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            if (this.CanExecuteQueryRun != null)
                this.CanExecuteQueryRun(this.Editor, new RoutedEventArgs());

        }

        private void ExecuteSQLCommand_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            if (OnExecuteQueryRun != null)
                OnExecuteQueryRun(this.Editor, new RoutedEventArgs());
        }

        private void cmdCommentLine_OnCommandExecuted(object sender, RoutedEventArgs e)
        {
            if (OnCommentChanged != null)
                OnCommentChanged(this.Editor, new RoutedEventArgs());
        }

        private void cmdCommentLine_OnCanExecuteChanged(object sender, EventArgs e)
        {
            if(CanCommentChangedRun != null)
                CanCommentChangedRun(this.Editor, new RoutedEventArgs());
        }

        private void ctxMain_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }

        /// <summary>
        /// Fires on any document change, whether typed, programmatic or an undo.
        /// </summary>
        private void sqlEditor_TextChanged(object sender, EventArgs e)
        {
            _bTextHasChanged = true;
        }

        /// <summary>
        /// The count, index and visibility of the view grid are announced only here, so bindings to
        /// them refresh when the selection changes, not when ViewDataSource is assigned.
        /// </summary>
        private void dgcView_SelectionChanged(object sender, Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs e)
        {
            var handler = this.PropertyChanged;
            if (handler == null)
                return;

            handler(this, new PropertyChangedEventArgs("ViewRowCount"));
            handler(this, new PropertyChangedEventArgs("ViewRowIndex"));
            handler(this, new PropertyChangedEventArgs("ViewRowCountVisibility"));

        }

        /// <summary>
        /// Does the same as the view grid handler above, but for the results grid's three
        /// properties.
        /// </summary>
        private void dgcResults_SelectionChanged(object sender, Xceed.Wpf.DataGrid.DataGridSelectionChangedEventArgs e)
        {
            var handler = this.PropertyChanged;
            if (handler == null)
                return;

            handler(this, new PropertyChangedEventArgs("ResultsRowCount"));
            handler(this, new PropertyChangedEventArgs("ResultsRowIndex"));
            handler(this, new PropertyChangedEventArgs("ResultsRowCountVisibility"));

        }
    }
}
