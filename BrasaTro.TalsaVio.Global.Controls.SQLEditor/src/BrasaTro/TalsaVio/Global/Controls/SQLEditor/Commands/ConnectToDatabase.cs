/*
 * An ICommand that reports itself always executable and, on Execute, raises OnCommandExecuted with
 * the command parameter as sender and a new SQLEditorEventArgs; nothing in it raises
 * CanExecuteChanged.
 */
using System.Windows.Controls;
using System.Windows.Input;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Windows;
using BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events;
using System;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Commands
{
    public class ConnectToDatabase : ICommand
    {
        public event SQLEditorEventHandler OnCommandExecuted;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
                // With no subscriber, Execute does nothing.
                if (OnCommandExecuted != null)
                {
                    SQLEditorEventArgs Args = new SQLEditorEventArgs();

                    OnCommandExecuted(parameter, Args);

                }
        }
    }
}
