// Stand-in for the WPF Toolkit's PopulatingEventArgs (AutoCompleteBox), which no package registry serves.
namespace System.Windows.Controls
{
    public class PopulatingEventArgs : RoutedEventArgs
    {
    }
}
