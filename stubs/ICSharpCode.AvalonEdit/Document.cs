// Stand-in for AvalonEdit's TextDocument, DocumentLine and UndoStack: the document is the text of the editor's TextBox.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.Document
{
    public partial class TextDocument
    {
        private readonly TextBox _owner;
        private readonly Dictionary<int, DocumentLine> _lines = new Dictionary<int, DocumentLine>();

        internal TextDocument(TextBox owner)
        {
            _owner = owner;
            UndoStack = new UndoStack(owner);
        }

        public string Text
        {
            get { return _owner.Text; }
            set { _owner.Text = value ?? string.Empty; }
        }

        public string FileName { get; set; }

        public UndoStack UndoStack { get; private set; }

        internal int LineCount
        {
            // A lone '\r' does not count as a line break here, unlike AvalonEdit, which treats
            // '\r', '\n' and "\r\n" all as line breaks.
            get { return CountLineBreaks(Text.Length) + 1; }
        }

        /// <summary>The same DocumentLine object stands for a line number while the text changes.</summary>
        internal DocumentLine GetLineByNumber(int number)
        {
            // A number outside 1 to LineCount gives null in this stub, unlike AvalonEdit, which
            // throws ArgumentOutOfRangeException.
            if (number < 1 || number > LineCount)
                return null;
            DocumentLine line;
            if (!_lines.TryGetValue(number, out line))
                _lines[number] = line = new DocumentLine(this, number);
            return line;
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            // An offset outside the text is clamped to it here, where AvalonEdit throws
            // ArgumentOutOfRangeException.
            return GetLineByNumber(CountLineBreaks(Math.Max(0, Math.Min(offset, Text.Length))) + 1);
        }

        /// <summary>Offset of a 1-based column on a line, kept within the line.</summary>
        public int GetOffset(int line, int column)
        {
            DocumentLine documentLine = GetLineByNumber(line);
            return documentLine.Offset + Math.Max(0, Math.Min(column - 1, documentLine.Length));
        }

        /// <summary>Groups the edits made until disposal into one undo step.</summary>
        public IDisposable RunUpdate()
        {
            return _owner.DeclareChangeBlock();
        }

        public void Insert(int offset, string text)
        {
            Replace(offset, 0, text);
        }

        /// <summary>Edits as typing would (undoable) and keeps the selection on the same text.</summary>
        public void Replace(int offset, int length, string text)
        {
            int start = _owner.SelectionStart, end = start + _owner.SelectionLength, delta = text.Length - length;
            _owner.Select(offset, length);
            _owner.SelectedText = text;
            if (offset < start) start = Math.Max(offset, start + delta);
            if (offset < end) end = Math.Max(offset, end + delta);
            _owner.Select(start, end - start);
        }

        private int CountLineBreaks(int before)
        {
            string text = Text;
            int count = 0;
            for (int i = 0; i < before; i++)
                if (text[i] == '\n') count++;
            return count;
        }
    }

    public partial class DocumentLine
    {
        private readonly TextDocument _document;

        internal DocumentLine(TextDocument document, int lineNumber)
        {
            _document = document;
            LineNumber = lineNumber;
        }

        public int LineNumber { get; private set; }

        public int Offset
        {
            get
            {
                string text = _document.Text;
                int offset = 0;
                for (int line = 1; line < LineNumber; line++)
                    offset = text.IndexOf('\n', offset) + 1;
                return offset;
            }
        }

        /// <summary>Length without the line break.</summary>
        public int Length
        {
            get
            {
                string text = _document.Text;
                int offset = Offset, end = text.IndexOf('\n', offset);
                if (end < 0) end = text.Length;
                if (end > offset && text[end - 1] == '\r') end--;
                return end - offset;
            }
        }

        public DocumentLine NextLine
        {
            get { return _document.GetLineByNumber(LineNumber + 1); }
        }
    }

    public partial class UndoStack
    {
        private readonly TextBox _owner;

        internal UndoStack(TextBox owner)
        {
            _owner = owner;
        }

        public void ClearAll()
        {
            _owner.IsUndoEnabled = false;
            _owner.IsUndoEnabled = true;
        }
    }
}
