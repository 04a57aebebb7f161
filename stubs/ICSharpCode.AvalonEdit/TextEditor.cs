// Stand-in for AvalonEdit's TextEditor and TextArea (no registry serves AvalonEdit): a WPF TextBox with the members this repository calls.
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit
{
    public partial class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Document = new TextDocument(this);
            TextArea = new TextArea(this);
        }

        public TextDocument Document { get; private set; }

        public TextArea TextArea { get; private set; }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        /// <summary>Set by the setup wizard's XAML; the TextBox draws no line numbers.</summary>
        public bool ShowLineNumbers { get; set; }
    }
}

namespace ICSharpCode.AvalonEdit.Editing
{
    public partial class TextArea : IServiceProvider
    {
        private readonly TextEditor _editor;

        internal TextArea(TextEditor editor)
        {
            _editor = editor;
        }

        /// <summary>Gives an IHighlighter for the editor's document and highlighting definition, else null.</summary>
        public object GetService(Type serviceType)
        {
            var definition = _editor.SyntaxHighlighting as HighlightingDefinition;
            if (serviceType == typeof(IHighlighter) && definition != null)
                return new DocumentHighlighter(_editor.Document, definition);
            return null;
        }
    }
}
