// Replacement for Aspose.Words' headers, footers and comments (only the members the callers use): each holds
// paragraphs read from its own part of the .docx; the plain layout writes neither.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    public enum HeaderFooterType
    {
        HeaderEven,
        HeaderPrimary,
        FooterEven,
        FooterPrimary,
        HeaderFirst,
        FooterFirst
    }

    public class HeaderFooter : CompositeNode
    {
        public HeaderFooter(HeaderFooterType headerFooterType)
        {
            HeaderFooterType = headerFooterType;
        }

        public override NodeType NodeType => NodeType.HeaderFooter;

        public HeaderFooterType HeaderFooterType { get; }

        public bool IsHeader => HeaderFooterType == HeaderFooterType.HeaderPrimary || HeaderFooterType == HeaderFooterType.HeaderFirst
            || HeaderFooterType == HeaderFooterType.HeaderEven;

        public ParagraphCollection Paragraphs => new ParagraphCollection(this);

        protected override Node CloneNode()
        {
            return new HeaderFooter(HeaderFooterType);
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptChildren(visitor);
        }
    }

    public class HeaderFooterCollection : IEnumerable<HeaderFooter>
    {
        private readonly Section _section;

        internal HeaderFooterCollection(Section section)
        {
            _section = section;
        }

        private List<HeaderFooter> Items => _section.Children.OfType<HeaderFooter>().ToList();

        public int Count => Items.Count;

        public HeaderFooter this[HeaderFooterType headerFooterType] => Items.FirstOrDefault(h => h.HeaderFooterType == headerFooterType);

        public IEnumerator<HeaderFooter> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A comment anchored in a paragraph: its author and its paragraphs.</summary>
    public class Comment : CompositeNode
    {
        public override NodeType NodeType => NodeType.Comment;

        public string Author { get; set; }

        /// <summary>A comment's text is no part of its paragraph's text.</summary>
        public override string GetText()
        {
            return string.Empty;
        }

        protected override Node CloneNode()
        {
            return new Comment { Author = Author };
        }

        public override bool Accept(DocumentVisitor visitor)
        {
            return AcceptChildren(visitor);
        }
    }

    /// <summary>The paragraphs that are children of a node; an index counts paragraphs only.</summary>
    public class ParagraphCollection : IEnumerable<Paragraph>
    {
        private readonly CompositeNode _parent;

        internal ParagraphCollection(CompositeNode parent)
        {
            _parent = parent;
        }

        private List<Paragraph> Items => _parent.Children.OfType<Paragraph>().ToList();

        public int Count => Items.Count;

        public Paragraph this[int index] => Items[index];

        public IEnumerator<Paragraph> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A list of nodes taken when it was asked for; Clear takes them out of the document.</summary>
    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> _nodes;

        internal NodeCollection(IEnumerable<Node> nodes)
        {
            _nodes = nodes.ToList();
        }

        public int Count => _nodes.Count;

        public Node this[int index] => _nodes[index];

        public void Clear()
        {
            foreach (Node node in _nodes)
                node.Remove();
            _nodes.Clear();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
