/*
 * Enables the SQL comment command only when the selected tab holds a norlaVan whose editor has
 * text, the caret sits on a non-empty line, and that tab's active control is the editor. Executing
 * only raises OnCommandExecuted for a subscriber to act on. As in the sibling handlers,
 * CanExecuteChanged rides on CommandManager.RequerySuggested, so the answer is rechecked whenever
 * WPF suggests a requery.
 */
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using System;
using System.Windows.Input;
using System.Windows;
using Xceed.Wpf.AvalonDock.Layout;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Commands
{
    /// <summary>
    /// Class for custom Comments SQL command binding
    /// </summary>
    public class SQLCommentsCommandHandler :  ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Commenting is enabled only when the editor has text, the caret's line is not empty, and
        /// the focused control is the editor, named "sqlEditor".
        /// </summary>
        public bool CanExecute(object parameter)
        {
            bool result = false;

            if (parameter != null)
            {
                LayoutDocumentPane dp = (LayoutDocumentPane)parameter;

                if (dp.ChildrenCount > 0)
                {
                    norlaVan qc = (norlaVan)dp.SelectedContent.Content;

                    if (qc != null)
                    {
                        if (string.IsNullOrEmpty(qc.Editor.Text) == false)
                        {
                            // GetLineByOffset finds the line that contains the caret offset. A
                            // blank line therefore disables the command even when other lines hold
                            // text, and a caret on a line with text hands the decision to the
                            // focus check.
                            if (qc.Editor.Document.GetLineByOffset(qc.Editor.SelectionStart).Length > 0)
                                return qc.ActiveControl.Name == "sqlEditor";
                            else
                                return false;
                        }
                        

                    }
                }
            }

            // This is reached for a null parameter, an empty pane, null content or empty editor
            // text, and each of these returns false.
            return result;
        }

        public void Execute(object parameter)
        {
            if (OnCommandExecuted != null)
                OnCommandExecuted(this, new RoutedEventArgs());
        }

        public event QueryEditorCommandEventHandler OnCommandExecuted;

        #endregion

        #region ICommand Members


        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
    }
}
