// Stand-in for AvalonEdit's highlighting: reads an .xshd's colours and main rule set (Span, Keywords, Rule) and gives each line's sections, unpainted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public interface IHighlightingDefinition
    {
    }

    public interface IHighlighter
    {
        HighlightedLine HighlightLine(int lineNumber);
    }

    public partial class HighlightingColor
    {
        public string Name { get; set; }
    }

    public partial class HighlightedSection
    {
        public int Offset { get; set; }
        public int Length { get; set; }
        public HighlightingColor Color { get; set; }
    }

    public partial class HighlightedLine
    {
        public HighlightedLine()
        {
            Sections = new List<HighlightedSection>();
        }

        public IList<HighlightedSection> Sections { get; private set; }
    }

    public partial class HighlightingManager
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();
    }

    internal sealed class HighlightingDefinition : IHighlightingDefinition
    {
        internal readonly List<KeyValuePair<Regex, HighlightingColor>> Rules = new List<KeyValuePair<Regex, HighlightingColor>>();
    }

    internal sealed class DocumentHighlighter : IHighlighter
    {
        private readonly TextDocument _document;
        private readonly HighlightingDefinition _definition;

        internal DocumentHighlighter(TextDocument document, HighlightingDefinition definition)
        {
            _document = document;
            _definition = definition;
        }

        /// <summary>From left to right, the earliest match of any rule (the first rule on a tie) makes a section.</summary>
        public HighlightedLine HighlightLine(int lineNumber)
        {
            var result = new HighlightedLine();
            DocumentLine line = _document.GetLineByNumber(lineNumber);
            string text = _document.Text.Substring(line.Offset, line.Length);
            int position = 0;
            while (position < text.Length)
            {
                Match best = null;
                HighlightingColor color = null;
                foreach (var rule in _definition.Rules)
                {
                    Match match = rule.Key.Match(text, position);
                    if (match.Success && (best == null || match.Index < best.Index))
                    {
                        best = match;
                        color = rule.Value;
                    }
                }
                if (best == null)
                    break;
                if (best.Length > 0)
                    result.Sections.Add(new HighlightedSection { Offset = line.Offset + best.Index, Length = best.Length, Color = color });
                position = best.Index + Math.Max(best.Length, 1);
            }
            return result;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, HighlightingManager manager)
        {
            XElement root = XElement.Load(reader);
            var colors = root.Elements().Where(e => e.Name.LocalName == "Color")
                .ToDictionary(e => (string)e.Attribute("name"), e => new HighlightingColor { Name = (string)e.Attribute("name") });
            XElement ruleSet = root.Elements().First(e => e.Name.LocalName == "RuleSet" && e.Attribute("name") == null);
            var options = (string)ruleSet.Attribute("ignoreCase") == "true" ? RegexOptions.IgnoreCase : RegexOptions.None;
            var definition = new HighlightingDefinition();
            foreach (XElement element in ruleSet.Elements())
            {
                string pattern;
                switch (element.Name.LocalName)
                {
                    case "Span":
                        string end = (string)element.Attribute("end");
                        // A span stops at the end of its line here even when the .xshd marks it
                        // multiline, unlike AvalonEdit, which lets such a span run on over the
                        // following lines.
                        pattern = "(?:" + (string)element.Attribute("begin") + ")" + (end == null ? ".*" : ".*?(?:" + end + "|$)");
                        break;
                    case "Keywords":
                        pattern = @"\b(?:" + string.Join("|", element.Elements().Select(w => Regex.Escape(w.Value.Trim()))) + @")\b";
                        break;
                    case "Rule":
                        pattern = element.Value.Trim();
                        break;
                    default:
                        continue;
                }
                string colorName = (string)element.Attribute("color");
                HighlightingColor color;
                if (!colors.TryGetValue(colorName, out color))
                    colors[colorName] = color = new HighlightingColor { Name = colorName };
                definition.Rules.Add(new KeyValuePair<Regex, HighlightingColor>(new Regex(pattern, options), color));
            }
            return definition;
        }
    }
}
