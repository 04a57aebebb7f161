/*
 * Declares the delegate signatures for editor commands, which carry routed event arguments, and
 * for editor events, which carry SQLEditorEventArgs.
 */
using System.Windows;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Events
{
    public delegate void QueryEditorCommandEventHandler(object sender, RoutedEventArgs e);
    public delegate void SQLEditorEventHandler(object sender, SQLEditorEventArgs e);
}
