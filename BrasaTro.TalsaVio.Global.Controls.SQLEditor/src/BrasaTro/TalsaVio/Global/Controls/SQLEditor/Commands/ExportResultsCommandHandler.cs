using System;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using System.Windows.Input;
using System.Windows;
using Xceed.Wpf.AvalonDock.Layout;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Commands
{
    /// <summary>
    /// Class for custom Export Results command binding
    /// </summary>
    public class ExportResultsCommandHandler : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// The parameter must be a LayoutDocumentPane, otherwise the cast throws. The selected
        /// content must be a norlaVan or null. Export is enabled only when the active tab holds
        /// results.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            bool result = false;

            if (parameter != null)
            {
                LayoutDocumentPane dp = (LayoutDocumentPane)parameter;

                if (dp.ChildrenCount > 0)
                {
                    // An explicit cast lets null through but throws for any other content type.
                    norlaVan qc = (norlaVan)dp.SelectedContent.Content;

                    if (qc != null)
                        result = qc.HasResults;
                }
            }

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


        /// <summary>
        /// Forwarding to RequerySuggested makes WPF re-query CanExecute on input and focus changes,
        /// since the handler never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
    }
}
