// Stand-in for the Xceed WPF Toolkit RichTextBox and its plain-text formatter: a WPF RichTextBox with a bindable Text.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public interface ITextFormatter
    {
        string GetText(FlowDocument document);
        void SetText(FlowDocument document, string text);
    }

    public class PlainTextFormatter : ITextFormatter
    {
        public string GetText(FlowDocument document)
        {
            return new TextRange(document.ContentStart, document.ContentEnd).Text;
        }

        public void SetText(FlowDocument document, string text)
        {
            new TextRange(document.ContentStart, document.ContentEnd).Text = text ?? "";
        }
    }

    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        private bool _updating;

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RichTextBox),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RichTextBox)d).ShowText()));

        /// <summary>
        /// The default formatter here is plain text, while the Xceed RichTextBox defaults to an RTF
        /// formatter. So a Text holding RTF markup shows here as literal characters.
        /// </summary>
        public static readonly DependencyProperty TextFormatterProperty = DependencyProperty.Register("TextFormatter", typeof(ITextFormatter), typeof(RichTextBox),
            new PropertyMetadata(new PlainTextFormatter(), (d, e) => ((RichTextBox)d).ShowText()));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ITextFormatter TextFormatter
        {
            get { return (ITextFormatter)GetValue(TextFormatterProperty); }
            set { SetValue(TextFormatterProperty, value); }
        }

        private void ShowText()
        {
            if (_updating || TextFormatter == null) return;
            _updating = true;
            TextFormatter.SetText(Document, Text);
            _updating = false;
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_updating || TextFormatter == null) return;
            _updating = true;
            SetCurrentValue(TextProperty, TextFormatter.GetText(Document));
            _updating = false;
        }
    }
}
