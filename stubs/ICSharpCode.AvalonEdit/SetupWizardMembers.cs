// Stand-in for the AvalonEdit TextEditor member the setup wizard's XAML sets.
namespace ICSharpCode.AvalonEdit
{
    public partial class TextEditor
    {
        public bool ShowLineNumbers { get; set; }
    }
}
