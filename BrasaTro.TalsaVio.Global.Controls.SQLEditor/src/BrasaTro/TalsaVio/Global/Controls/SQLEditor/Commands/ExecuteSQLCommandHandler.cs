/*
 * Enables an execute-SQL command only while the selected tab of a document pane holds a norlaVan
 * whose editor contains text. Executing it only raises OnCommandExecuted, so a subscriber does the
 * actual work. CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF
 * re-queries CanExecute whenever it suggests a requery.
 */
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using System;
using System.Windows.Input;
using System.Windows;
using Xceed.Wpf.AvalonDock.Layout;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Commands
{
    /// <summary>
    /// Class for custom Execute SQL command binding
    /// </summary>
    public class ExecuteSQLCommandHandler : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// A non-null parameter must be a LayoutDocumentPane, or the cast throws
        /// InvalidCastException. An empty pane leaves the result false.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            bool result = false;

            if (parameter != null)
            {
                LayoutDocumentPane dp = (LayoutDocumentPane)parameter;

                if (dp.ChildrenCount > 0)
                {
                    // Non-norlaVan content throws here, while null content leaves the command
                    // disabled.
                    norlaVan qc = (norlaVan)dp.SelectedContent.Content;

                    if (qc != null)
                        result = string.IsNullOrEmpty(qc.Editor.Text) == false;
                }
            }

            return result;
        }

        public void Execute(object parameter)
        {
            // With no subscriber, executing does nothing.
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
