// Stand-in for the WPF Toolkit's PopulatingEventArgs (AutoCompleteBox), which no package registry serves.
namespace System.Windows.Controls
{
    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        public string Parameter { get; private set; }

        public bool Cancel { get; set; }
    }
}
