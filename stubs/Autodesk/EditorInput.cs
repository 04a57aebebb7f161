// Stand-in for the AutoCAD Plant 3D host (Autodesk.AutoCAD.EditorInput): the command line.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK, None, Cancel, Error }

    /// <summary>A document's command line: messages go to CommandLine, answers come from Input.</summary>
    public class Editor
    {
        readonly ApplicationServices.Document _document;

        internal Editor(ApplicationServices.Document document) { _document = document; }

        /// <summary>Where every editor writes; the host sets it.</summary>
        public static TextWriter CommandLine { get; set; } = Console.Out;
        /// <summary>Where prompts read their answers; the host sets it.</summary>
        public static TextReader Input { get; set; } = Console.In;

        public void WriteMessage(string message) { CommandLine.Write(message); }

        public void WriteMessage(string message, params object[] parameter) { CommandLine.Write(string.Format(message, parameter)); }

        public PromptSelectionResult SelectAll()
        {
            List<ObjectId> ids = _document.Database.Objects.ConvertAll(o => o.ObjectId);
            return new PromptSelectionResult(ids.Count > 0 ? PromptStatus.OK : PromptStatus.Error, SelectionSet.FromObjectIds(ids.ToArray()));
        }

        /// <summary>Asks for one of the keywords; Enter gives the default.</summary>
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            WriteMessage("\n" + options.Message + " [" + string.Join("/", options.Keywords.Names) + "]" +
                (string.IsNullOrEmpty(options.Keywords.Default) ? "" : " <" + options.Keywords.Default + ">") + ": ");
            string answer = Input.ReadLine();
            CommandLine.WriteLine(answer);
            if (answer == null) return new PromptResult(PromptStatus.Cancel, null);
            answer = answer.Trim();
            // An empty answer with no default gives OK and an empty string in this stub, whereas
            // AutoCAD gives PromptStatus.None.
            if (answer.Length == 0)
                return options.AllowNone ? new PromptResult(PromptStatus.OK, options.Keywords.Default ?? "") : new PromptResult(PromptStatus.Error, null);
            string keyword = options.Keywords.Names.Find(k => string.Equals(k, answer, StringComparison.OrdinalIgnoreCase));
            if (keyword != null) return new PromptResult(PromptStatus.OK, keyword);
            // An answer that is no keyword returns Error here, whereas AutoCAD reports an invalid
            // keyword and prompts again.
            return options.AllowArbitraryInput ? new PromptResult(PromptStatus.OK, answer) : new PromptResult(PromptStatus.Error, null);
        }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public class SelectedObject
    {
        internal SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectionSet
    {
        readonly ObjectId[] _ids;
        SelectionSet(ObjectId[] ids) { _ids = ids; }
        public int Count { get { return _ids.Length; } }
        public SelectedObject this[int index] { get { return new SelectedObject(_ids[index]); } }
        public static SelectionSet FromObjectIds(ObjectId[] ids) { return new SelectionSet((ObjectId[])ids.Clone()); }
    }

    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        public bool AllowArbitraryInput { get; set; }
        public bool AllowNone { get; set; }
    }

    public class KeywordCollection
    {
        internal readonly List<string> Names = new List<string>();
        public void Add(string globalName) { Names.Add(globalName); }
        public string Default { get; set; }
    }
}
