/*
 * Provides find and replace for an AvalonEdit TextEditor, seeded with the editor's current
 * selection. Each search starts at the end of the selection, so Find Next moves forward and
 * Replace acts on the match that was just selected. The case box switches between ordinal and
 * case-insensitive ordinal matching.
 */
using System;
using System.Windows;
using ICSharpCode.AvalonEdit;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Windows
{
    /// <summary>
    /// Finds text in an editor after its selection, wrapping to the start, and replaces one or all matches.
    /// </summary>
    public partial class FindAndReplace : Window
    {
        private readonly TextEditor _editor;

        public FindAndReplace(TextEditor editor)
        {
            InitializeComponent();
            _editor = editor;
            txtFind.Text = editor.SelectedText;
        }

        private StringComparison Comparison
        {
            get { return ckMatchCase.IsChecked == true ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase; }
        }

        private bool FindNext()
        {
            if (String.IsNullOrEmpty(txtFind.Text))
                return false;

            string sText = _editor.Text;
            // For example, in "abcabc" with the first "abc" selected, the search starts at 3 and
            // selects 3..5.
            int iIndex = sText.IndexOf(txtFind.Text, Math.Min(_editor.SelectionStart + _editor.SelectionLength, sText.Length), Comparison);
            // Nothing after the selection, so the search wraps to the start; this can find the
            // same match again.
            if (iIndex < 0)
                iIndex = sText.IndexOf(txtFind.Text, Comparison);
            if (iIndex < 0)
            {
                MessageBox.Show("'" + txtFind.Text + "' was not found.", Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            _editor.Select(iIndex, txtFind.Text.Length);
            return true;
        }

        private void btFindNext_Click(object sender, RoutedEventArgs e)
        {
            FindNext();
        }

        private void btReplace_Click(object sender, RoutedEventArgs e)
        {
            // Replaces only when the selection is exactly the search text under the current case
            // rule, so a first click only finds.
            if (!String.IsNullOrEmpty(txtFind.Text) && String.Equals(_editor.SelectedText, txtFind.Text, Comparison))
                _editor.Document.Replace(_editor.SelectionStart, _editor.SelectionLength, txtReplace.Text);

            FindNext();
        }

        private void btReplaceAll_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(txtFind.Text))
                return;

            using (_editor.Document.RunUpdate())
            {
                int iIndex = 0;
                while ((iIndex = _editor.Text.IndexOf(txtFind.Text, iIndex, Comparison)) >= 0)
                {
                    _editor.Document.Replace(iIndex, txtFind.Text.Length, txtReplace.Text);
                    // Stepping past the inserted text keeps a replacement that contains the search
                    // text from being matched again: "a" to "aa" in "aa" gives "aaaa".
                    iIndex += txtReplace.Text.Length;
                }
            }
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
