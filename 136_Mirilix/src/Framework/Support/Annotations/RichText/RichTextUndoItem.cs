/*
 * Holds one fixed snapshot of raw XML text with a cursor position and a selection position; the
 * constructor sets all three, and the properties only read them back.
 */
namespace Mirilix.Framework.Support.Annotations.RichText
{
    public class RichTextUndoItem
    {
        private string _rawXml;
        private int _cursor;
        private int _selection;

        public RichTextUndoItem(string pRawXml, int pCursorPosition, int pSelectionPosition)
        {
            _rawXml = pRawXml;
            _cursor = pCursorPosition;
            _selection = pSelectionPosition;
        }

        public string RawXml
        {
            get { return _rawXml; }
        }

        public int CursorPosition
        {
            get { return _cursor; }
        }

        public int SelectionPosition
        {
            get { return _selection; }
        }
    }
}
