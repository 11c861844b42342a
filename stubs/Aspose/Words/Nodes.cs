// Replacement for Aspose.Words' document object model (only the members the callers use): a document is
// sections of bodies of paragraphs of runs, read from a .docx by WordprocessingLoader.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Aspose.Words
{
    public enum NodeType
    {
        Any,
        Document,
        Section,
        Body,
        Paragraph,
        Run,
        SpecialChar,
        FieldStart,
        FieldSeparator,
        FieldEnd,
        FormField,
        Footnote,
        BookmarkStart,
        BookmarkEnd,
        Shape,
        Comment,
        HeaderFooter
    }

    public enum VisitorAction
    {
        Continue,
        SkipThisNode,
        Stop
    }

    public abstract class Node
    {
        public abstract NodeType NodeType { get; }

        public CompositeNode ParentNode { get; internal set; }

        public Node PreviousSibling
        {
            get
            {
                if (ParentNode == null)
                    return null;
                int index = ParentNode.Children.IndexOf(this);
                return index > 0 ? ParentNode.Children[index - 1] : null;
            }
        }

        public Node NextSibling
        {
            get
            {
                if (ParentNode == null)
                    return null;
                int index = ParentNode.Children.IndexOf(this);
                return index + 1 < ParentNode.Children.Count ? ParentNode.Children[index + 1] : null;
            }
        }

        public Document Document
        {
            get { return ParentNode == null ? this as Document : ParentNode.Document; }
        }

        public virtual string GetText()
        {
            return string.Empty;
        }

        public Range Range => new Range(this);

        public abstract bool Accept(DocumentVisitor visitor);

        /// <summary>A copy of the node, not in any parent; with copies of its children when isCloneChildren.</summary>
        public Node Clone(bool isCloneChildren)
        {
            Node copy = CloneNode();
            if (isCloneChildren && this is CompositeNode composite)
            {
                foreach (Node child in composite.Children)
                    ((CompositeNode)copy).AppendChild(child.Clone(true));
            }
            return copy;
        }

        /// <summary>A copy of this node alone (no parent, no children).</summary>
        protected abstract Node CloneNode();

        public void Remove()
        {
            ParentNode?.Children.Remove(this);
            ParentNode = null;
        }
    }

    /// <summary>The control characters of a document's text.</summary>
    public static class ControlChar
    {
        public const string Tab = "\t";
        public const string LineBreak = "\v";
        public const string PageBreak = "\f";
        public const string ColumnBreak = "\u000e";
        public const string ParagraphBreak = "\r";
        public const string Cr = "\r";
        public const string CrLf = "\r\n";
        public const string NonBreakingSpace = "\u00a0";
    }

    public abstract class CompositeNode : Node
    {
        internal readonly List<Node> Children = new List<Node>();

        public Node FirstChild
        {
            get { return Children.FirstOrDefault(); }
        }

        public Node LastChild
        {
            get { return Children.LastOrDefault(); }
        }

        /// <summary>Puts the node before refChild (at the end when refChild is null).</summary>
        public Node InsertBefore(Node node, Node refChild)
        {
            if (refChild == null)
                return AppendChild(node);
            node.ParentNode?.Children.Remove(node);
            node.ParentNode = this;
            Children.Insert(Children.IndexOf(refChild), node);
            return node;
        }

        /// <summary>Puts the node after refChild (at the start when refChild is null).</summary>
        public Node InsertAfter(Node node, Node refChild)
        {
            node.ParentNode?.Children.Remove(node);
            node.ParentNode = this;
            Children.Insert(refChild == null ? 0 : Children.IndexOf(refChild) + 1, node);
            return node;
        }

        public void RemoveAllChildren()
        {
            foreach (Node child in Children)
                child.ParentNode = null;
            Children.Clear();
        }

        /// <summary>The descendants (deep) or children of a node type, in document order.</summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            IEnumerable<Node> nodes = isDeep ? Range.Descendants(this).Skip(1) : Children;
            return new NodeCollection(nodes.Where(n => nodeType == NodeType.Any || n.NodeType == nodeType));
        }

        public Node AppendChild(Node node)
        {
            node.ParentNode?.Children.Remove(node);
            node.ParentNode = this;
            Children.Add(node);
            return node;
        }

        public override string GetText()
        {
            var text = new StringBuilder();
            foreach (Node child in Children)
                text.Append(child.GetText());
            return text.ToString();
        }

        /// <summary>Visits the children in order; false when the visitor asked to stop.</summary>
        protected bool AcceptChildren(DocumentVisitor visitor)
        {
            foreach (Node child in Children.ToList())
            {
                if (!child.Accept(visitor))
                    return false;
            }
            return true;
        }

        /// <summary>Runs start, children and end visits; false when the visitor asked to stop.</summary>
        protected static bool AcceptComposite(VisitorAction start, System.Func<bool> children, System.Func<VisitorAction> end)
        {
            if (start == VisitorAction.Stop)
                return false;
            if (start == VisitorAction.Continue && !children())
                return false;
            return end() != VisitorAction.Stop;
        }
    }

    public class Font
    {
        public string Name { get; set; } = "Times New Roman";

        /// <summary>Size in points.</summary>
        public double Size { get; set; } = 12;

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public bool Hidden { get; set; }

        /// <summary>Width scaling in percent of the normal character width.</summary>
        public int Scaling { get; set; } = 100;

        internal void CopyTo(Font other)
        {
            other.Name = Name;
            other.Size = Size;
            other.Bold = Bold;
            other.Italic = Italic;
            other.Hidden = Hidden;
            other.Scaling = Scaling;
        }
    }

    public class Style
    {
        public string Name { get; set; } = "Normal";

        public Font Font { get; } = new Font();
    }

    public class ParagraphFormat
    {
        public Style Style { get; set; } = new Style();

        /// <summary>Space before and after the paragraph, in points.</summary>
        public double SpaceBefore { get; set; }

        public double SpaceAfter { get; set; }

        public bool PageBreakBefore { get; set; }

        /// <summary>The paragraph's own outline level (w:outlineLvl) or its style's; BodyText when none.</summary>
        public OutlineLevel OutlineLevel { get; set; } = OutlineLevel.BodyText;

        public bool NoSpaceBetweenParagraphsOfSameStyle { get; set; }

        public BaselineAlignment BaselineAlignment { get; set; } = BaselineAlignment.Auto;

        public TabStopCollection TabStops { get; } = new TabStopCollection();

        internal void CopyTo(ParagraphFormat other)
        {
            other.Style = Style;
            other.SpaceBefore = SpaceBefore;
            other.SpaceAfter = SpaceAfter;
            other.PageBreakBefore = PageBreakBefore;
            other.OutlineLevel = OutlineLevel;
            other.NoSpaceBetweenParagraphsOfSameStyle = NoSpaceBetweenParagraphsOfSameStyle;
            other.BaselineAlignment = BaselineAlignment;
            foreach (TabStop stop in TabStops)
                other.TabStops.Add(new TabStop(stop.Position));
        }
    }

    public class Body : CompositeNode
    {
        public override NodeType NodeType => NodeType.Body;

        public ParagraphCollection Paragraphs => new ParagraphCollection(this);

        protected override Node CloneNode()
        {
            return new Body();
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptComposite(visitor.VisitBodyStart(this), () => AcceptChildren(visitor), () => visitor.VisitBodyEnd(this));
        }
    }

    public class Paragraph : CompositeNode
    {
        public override NodeType NodeType => NodeType.Paragraph;

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        /// <summary>The font of the paragraph mark.</summary>
        public Font ParagraphBreakFont { get; } = new Font();

        public RunCollection Runs => new RunCollection(this);

        public Lists.ListFormat ListFormat { get; } = new Lists.ListFormat();

        public bool IsListItem => ListFormat.IsListItem;

        /// <summary>The label the paragraph's list level gives it here (its number counted over the document).</summary>
        public Lists.ListLabel ListLabel => new Lists.ListLabel(this);

        protected override Node CloneNode()
        {
            var copy = new Paragraph();
            ParagraphFormat.CopyTo(copy.ParagraphFormat);
            ParagraphBreakFont.CopyTo(copy.ParagraphBreakFont);
            copy.ListFormat.List = ListFormat.List;
            copy.ListFormat.ListLevelNumber = ListFormat.ListLevelNumber;
            return copy;
        }

        public override string GetText()
        {
            return base.GetText() + "\r";
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptComposite(visitor.VisitParagraphStart(this), () => AcceptChildren(visitor), () => visitor.VisitParagraphEnd(this));
        }
    }

    /// <summary>A piece of text in one font.</summary>
    public class Run : Node
    {
        public Run(string text)
        {
            Text = text;
        }

        public Run(Document doc, string text) : this(text)
        {
        }

        /// <summary>Text inserted or deleted under revision tracking (w:ins, w:del).</summary>
        public bool IsInsertRevision { get; internal set; }

        public bool IsDeleteRevision { get; internal set; }

        public override NodeType NodeType => NodeType.Run;

        public string Text { get; set; }

        public Font Font { get; } = new Font();

        public override string GetText()
        {
            return Text ?? string.Empty;
        }

        protected override Node CloneNode()
        {
            var copy = new Run(Text) { IsInsertRevision = IsInsertRevision, IsDeleteRevision = IsDeleteRevision };
            Font.CopyTo(copy.Font);
            return copy;
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitRun(this) != VisitorAction.Stop;
        }
    }

    /// <summary>A control character: a tab, a line, page or column break.</summary>
    public class SpecialChar : Node
    {
        public SpecialChar(char character)
        {
            Character = character;
        }

        public override NodeType NodeType => NodeType.SpecialChar;

        public char Character { get; }

        public Font Font { get; } = new Font();

        public override string GetText()
        {
            return Character.ToString();
        }

        protected override Node CloneNode()
        {
            return (Node)MemberwiseClone();
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitSpecialChar(this) != VisitorAction.Stop;
        }
    }

    /// <summary>The runs of a paragraph, in order; an index counts runs only.</summary>
    public class RunCollection : IEnumerable<Run>
    {
        private readonly Paragraph _paragraph;

        internal RunCollection(Paragraph paragraph)
        {
            _paragraph = paragraph;
        }

        private List<Run> Runs => _paragraph.Children.OfType<Run>().ToList();

        public int Count => Runs.Count;

        public Run this[int index] => Runs[index];

        public void Add(Run run)
        {
            _paragraph.AppendChild(run);
        }

        /// <summary>Takes every run out of the paragraph (its other nodes stay).</summary>
        public void Clear()
        {
            foreach (Run run in Runs)
                run.Remove();
        }

        public IEnumerator<Run> GetEnumerator()
        {
            return Runs.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Puts the run before the run now at index (at the end when index is Count).</summary>
        public void Insert(int index, Run run)
        {
            List<Run> runs = Runs;
            if (index >= runs.Count)
            {
                Add(run);
                return;
            }
            run.ParentNode?.Children.Remove(run);
            run.ParentNode = _paragraph;
            _paragraph.Children.Insert(_paragraph.Children.IndexOf(runs[index]), run);
        }
    }

    /// <summary>Where a bookmark starts in a paragraph.</summary>
    public class BookmarkStart : Node
    {
        public BookmarkStart(string name)
        {
            Name = name;
        }

        public override NodeType NodeType => NodeType.BookmarkStart;

        public string Name { get; set; }

        protected override Node CloneNode()
        {
            return new BookmarkStart(Name);
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitBookmarkStart(this) != VisitorAction.Stop;
        }
    }

    /// <summary>Where a bookmark ends.</summary>
    public class BookmarkEnd : Node
    {
        public BookmarkEnd(string name)
        {
            Name = name;
        }

        public override NodeType NodeType => NodeType.BookmarkEnd;

        public string Name { get; set; }

        protected override Node CloneNode()
        {
            return new BookmarkEnd(Name);
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return true;
        }
    }

    public class Bookmark
    {
        internal Bookmark(BookmarkStart start)
        {
            BookmarkStart = start;
        }

        public string Name => BookmarkStart.Name;

        public BookmarkStart BookmarkStart { get; }

        /// <summary>Takes the bookmark out of the document; its text stays.</summary>
        public void Remove()
        {
            Document doc = BookmarkStart.Document;
            BookmarkStart.Remove();
            if (doc != null)
            {
                foreach (Node end in doc.GetChildNodes(NodeType.BookmarkEnd, true))
                {
                    if (((BookmarkEnd)end).Name == Name)
                        end.Remove();
                }
            }
        }
    }

    public class BookmarkCollection
    {
        private readonly List<Bookmark> _bookmarks;

        internal BookmarkCollection(IEnumerable<BookmarkStart> starts)
        {
            _bookmarks = starts.Select(s => new Bookmark(s)).ToList();
        }

        public int Count => _bookmarks.Count;

        public Bookmark this[int index] => _bookmarks[index];
    }

    /// <summary>The text and bookmarks of a node and its descendants.</summary>
    public class Range
    {
        private readonly Node _node;

        internal Range(Node node)
        {
            _node = node;
        }

        public string Text => _node.GetText();

        public BookmarkCollection Bookmarks => new BookmarkCollection(Descendants(_node).OfType<BookmarkStart>());

        /// <summary>The fields that start in the node, in document order.</summary>
        public Aspose.Words.Fields.FieldCollection Fields => new Aspose.Words.Fields.FieldCollection(Descendants(_node).OfType<Aspose.Words.Fields.FieldStart>().Select(s => Aspose.Words.Fields.Field.Create(s)));

        internal static IEnumerable<Node> Descendants(Node node)
        {
            yield return node;
            if (node is CompositeNode composite)
            {
                foreach (Node child in composite.Children)
                {
                    foreach (Node inner in Descendants(child))
                        yield return inner;
                }
            }
        }
    }

    /// <summary>Visits a document's nodes; every visit continues unless overridden.</summary>
    public abstract class DocumentVisitor
    {
        public virtual VisitorAction VisitDocumentStart(Document doc) => VisitorAction.Continue;
        public virtual VisitorAction VisitDocumentEnd(Document doc) => VisitorAction.Continue;
        public virtual VisitorAction VisitSectionStart(Section section) => VisitorAction.Continue;
        public virtual VisitorAction VisitSectionEnd(Section section) => VisitorAction.Continue;
        public virtual VisitorAction VisitBodyStart(Body body) => VisitorAction.Continue;
        public virtual VisitorAction VisitBodyEnd(Body body) => VisitorAction.Continue;
        public virtual VisitorAction VisitParagraphStart(Paragraph paragraph) => VisitorAction.Continue;
        public virtual VisitorAction VisitParagraphEnd(Paragraph paragraph) => VisitorAction.Continue;
        public virtual VisitorAction VisitRun(Run run) => VisitorAction.Continue;
        public virtual VisitorAction VisitSpecialChar(SpecialChar specialChar) => VisitorAction.Continue;
        public virtual VisitorAction VisitFieldStart(Fields.FieldStart fieldStart) => VisitorAction.Continue;
        public virtual VisitorAction VisitFieldSeparator(Fields.FieldSeparator fieldSeparator) => VisitorAction.Continue;
        public virtual VisitorAction VisitFieldEnd(Fields.FieldEnd fieldEnd) => VisitorAction.Continue;
        public virtual VisitorAction VisitFormField(Fields.FormField formField) => VisitorAction.Continue;
        public virtual VisitorAction VisitFootnoteStart(Notes.Footnote footnote) => VisitorAction.Continue;
        public virtual VisitorAction VisitFootnoteEnd(Notes.Footnote footnote) => VisitorAction.Continue;
        public virtual VisitorAction VisitBookmarkStart(BookmarkStart bookmarkStart) => VisitorAction.Continue;
    }
}

namespace Aspose.Words.Fields
{
    public class FieldStart : SpecialChar
    {
        public FieldStart() : base('\u0013') { }

        public override NodeType NodeType => NodeType.FieldStart;

        /// <summary>The field's type, from the first word of its code.</summary>
        public FieldType FieldType => Field.TypeOf(Field.CodeOf(this));

        /// <summary>The field this start begins.</summary>
        public Field GetField()
        {
            return Field.Create(this);
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitFieldStart(this) != VisitorAction.Stop;
        }
    }

    public class FieldSeparator : SpecialChar
    {
        public FieldSeparator() : base('\u0014') { }

        public override NodeType NodeType => NodeType.FieldSeparator;

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitFieldSeparator(this) != VisitorAction.Stop;
        }
    }

    public class FieldEnd : SpecialChar
    {
        public FieldEnd() : base('\u0015') { }

        public override NodeType NodeType => NodeType.FieldEnd;

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitFieldEnd(this) != VisitorAction.Stop;
        }
    }

    /// <summary>A legacy form field (text input, check box or drop-down) in a paragraph.</summary>
    public class FormField : SpecialChar
    {
        public FormField() : base('\u0001') { }

        public override NodeType NodeType => NodeType.FormField;

        public string Name { get; set; }

        public string Result { get; set; }

        public override string GetText()
        {
            return Result ?? string.Empty;
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return visitor.VisitFormField(this) != VisitorAction.Stop;
        }
    }
}

namespace Aspose.Words.Notes
{
    /// <summary>A footnote: the paragraphs of its text, anchored at its place in a paragraph.</summary>
    public class Footnote : CompositeNode
    {
        public override NodeType NodeType => NodeType.Footnote;

        public Font Font { get; } = new Font();

        protected override Node CloneNode()
        {
            var copy = new Footnote();
            Font.CopyTo(copy.Font);
            return copy;
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptComposite(visitor.VisitFootnoteStart(this), () => AcceptChildren(visitor), () => visitor.VisitFootnoteEnd(this));
        }
    }
}
