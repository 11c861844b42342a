// Replacement for Aspose.Words' fields (only the members the callers use): a field is the nodes from its
// FieldStart through its code runs, an optional FieldSeparator and result runs, to its FieldEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Words.Fields
{
    public enum FieldType
    {
        FieldNone,
        FieldTOC,
        FieldPage,
        FieldNumPages,
        FieldRef,
        FieldPageRef,
        FieldHyperlink,
        FieldFileName,
        FieldMacroButton
    }

    /// <summary>Values the fields read when they are updated.</summary>
    public class FieldOptions
    {
        /// <summary>The name a FILENAME field shows; the document's own file name when empty.</summary>
        public string FileName { get; set; }
    }

    public class Field
    {
        internal Field(FieldStart start)
        {
            Start = start;
            int depth = 0;
            for (Node node = Next(start); node != null; node = Next(node))
            {
                if (node is FieldStart)
                    depth++;
                else if (node is FieldSeparator separator && depth == 0 && Separator == null)
                    Separator = separator;
                else if (node is FieldEnd end)
                {
                    if (depth == 0)
                    {
                        End = end;
                        break;
                    }
                    depth--;
                }
            }
        }

        internal static Field Create(FieldStart start)
        {
            return start.FieldType == FieldType.FieldMacroButton ? new FieldMacroButton(start) : new Field(start);
        }

        public FieldStart Start { get; }

        public FieldSeparator Separator { get; }

        public FieldEnd End { get; }

        public FieldType Type => Start.FieldType;

        /// <summary>The code: the text of the runs between the start and the separator (or end), nested fields left out.</summary>
        public string GetFieldCode()
        {
            return CodeOf(Start);
        }

        /// <summary>The text between the separator and the end; null for a field without a result.</summary>
        public string Result
        {
            get
            {
                if (Separator == null)
                    return null;
                var text = new StringBuilder();
                for (Node node = Next(Separator); node != null && node != End; node = Next(node))
                {
                    if (node is Run run)
                        text.Append(run.Text);
                }
                return text.ToString();
            }
        }

        public virtual string DisplayResult => Result;

        /// <summary>Recomputes the result of the fields whose value is known here (FILENAME); others keep theirs.</summary>
        public void Update()
        {
            if (Type != FieldType.FieldFileName || End == null)
                return;
            Document doc = Start.Document;
            string name = doc?.FieldOptions.FileName;
            if (string.IsNullOrEmpty(name))
                name = doc?.OriginalFileName ?? string.Empty;
            bool withPath = Words(GetFieldCode()).Any(w => w.Equals("\\p", StringComparison.OrdinalIgnoreCase));
            if (!withPath && name.Length > 0)
                name = Path.GetFileName(name);
            SetResult(name);
        }

        /// <summary>Replaces the result runs with one run of the text (adding a separator where there is none).</summary>
        protected void SetResult(string text)
        {
            CompositeNode parent = End.ParentNode;
            Run first = null;
            if (Separator != null)
            {
                var between = new List<Node>();
                for (Node node = Next(Separator); node != null && node != End; node = Next(node))
                    between.Add(node);
                first = between.OfType<Run>().FirstOrDefault();
                foreach (Node node in between.Where(n => n.ParentNode == parent))
                    node.Remove();
            }
            else
            {
                parent.InsertBefore(new FieldSeparator(), End);
            }
            var result = new Run(text);
            first?.Font.CopyTo(result.Font);
            parent.InsertBefore(result, End);
        }

        internal static string CodeOf(FieldStart start)
        {
            var code = new StringBuilder();
            int depth = 0;
            for (Node node = Next(start); node != null; node = Next(node))
            {
                if (node is FieldStart)
                    depth++;
                else if (node is FieldEnd && depth > 0)
                    depth--;
                else if (depth == 0 && (node is FieldSeparator || node is FieldEnd))
                    break;
                else if (depth == 0 && node is Run run)
                    code.Append(run.Text);
            }
            return code.ToString();
        }

        internal static FieldType TypeOf(string code)
        {
            switch (Words(code).FirstOrDefault()?.ToUpperInvariant())
            {
                case "TOC": return FieldType.FieldTOC;
                case "PAGE": return FieldType.FieldPage;
                case "NUMPAGES": return FieldType.FieldNumPages;
                case "REF": return FieldType.FieldRef;
                case "PAGEREF": return FieldType.FieldPageRef;
                case "HYPERLINK": return FieldType.FieldHyperlink;
                case "FILENAME": return FieldType.FieldFileName;
                case "MACROBUTTON": return FieldType.FieldMacroButton;
                default: return FieldType.FieldNone;
            }
        }

        internal static string[] Words(string code)
        {
            return (code ?? string.Empty).Split(new[] { ' ', '\t', '\u00a0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The node after this one in document order (into children first, then on to the next sibling up the tree).</summary>
        internal static Node Next(Node node)
        {
            if (node is CompositeNode composite && composite.FirstChild != null)
                return composite.FirstChild;
            for (Node n = node; n != null; n = n.ParentNode)
            {
                Node next = n.NextSibling;
                if (next != null)
                    return next;
            }
            return null;
        }
    }

    /// <summary>MACROBUTTON MacroName DisplayText: a field that shows the text of its code.</summary>
    public class FieldMacroButton : Field
    {
        internal FieldMacroButton(FieldStart start) : base(start)
        {
        }

        public string MacroName => Words(GetFieldCode()).ElementAtOrDefault(1);

        public string DisplayText
        {
            get
            {
                string code = GetFieldCode().TrimStart();
                string[] words = Words(code);
                if (words.Length < 3)
                    return string.Empty;
                int at = code.IndexOf(words[1], code.IndexOf(words[0], StringComparison.Ordinal) + words[0].Length, StringComparison.Ordinal) + words[1].Length;
                return code.Substring(at).Trim(' ');
            }
            set
            {
                var codeRuns = new List<Run>();
                for (Node node = Next(Start); node != null && node != Separator && node != End; node = Next(node))
                {
                    if (node is Run run)
                        codeRuns.Add(run);
                }
                string code = " MACROBUTTON " + MacroName + " " + (value ?? string.Empty) + " ";
                if (codeRuns.Count == 0)
                {
                    Start.ParentNode.InsertBefore(new Run(code), Next(Start));
                    return;
                }
                codeRuns[0].Text = code;
                foreach (Run run in codeRuns.Skip(1))
                    run.Remove();
            }
        }

        /// <summary>The result, or the display text of the code when the field has none.</summary>
        public override string DisplayResult => Separator != null ? Result : DisplayText;
    }

    public class FieldCollection : IEnumerable<Field>
    {
        private readonly List<Field> _fields;

        internal FieldCollection(IEnumerable<Field> fields)
        {
            _fields = fields.ToList();
        }

        public int Count => _fields.Count;

        public Field this[int index] => _fields[index];

        public IEnumerator<Field> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
