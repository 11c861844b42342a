// Replacement for Aspose.Words' DocumentBuilder (only the members the callers use): a cursor in a paragraph
// (before a node, or at the paragraph's end) where text and bookmarks are inserted.
using System.Linq;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        private readonly Document _doc;
        private Paragraph _paragraph;
        private Node _before;

        public DocumentBuilder(Document doc)
        {
            _doc = doc;
            MoveToDocumentStart();
        }

        public Document Document => _doc;

        /// <summary>To the start of the first paragraph of the first section's body.</summary>
        public void MoveToDocumentStart()
        {
            _paragraph = _doc.FirstSection?.Body.Paragraphs.FirstOrDefault();
            if (_paragraph == null && _doc.FirstSection != null)
                _paragraph = (Paragraph)_doc.FirstSection.Body.AppendChild(new Paragraph());
            _before = _paragraph?.FirstChild;
        }

        /// <summary>To the end of a paragraph, or to just before an inline node.</summary>
        public void MoveTo(Node node)
        {
            if (node is Paragraph paragraph)
            {
                _paragraph = paragraph;
                _before = null;
                return;
            }
            _paragraph = (Paragraph)node.ParentNode;
            _before = node;
        }

        public void Write(string text)
        {
            _paragraph.InsertBefore(new Run(_doc, text), _before);
        }

        public BookmarkStart StartBookmark(string bookmarkName)
        {
            var start = new BookmarkStart(bookmarkName);
            _paragraph.InsertBefore(start, _before);
            return start;
        }

        public BookmarkEnd EndBookmark(string bookmarkName)
        {
            var end = new BookmarkEnd(bookmarkName);
            _paragraph.InsertBefore(end, _before);
            return end;
        }
    }
}
