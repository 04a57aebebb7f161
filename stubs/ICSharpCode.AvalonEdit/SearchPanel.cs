// Stand-in for AvalonEdit's SearchPanel: Install gives a panel that stays hidden (this stand-in has no search bar).
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Search
{
    public partial class SearchPanel : Control
    {
        public static SearchPanel Install(TextArea textArea)
        {
            return new SearchPanel();
        }
    }
}
