namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Fonts
{
    /// <summary>
    /// Undo item for rich text editing
    /// </summary>
    public class RichTextUndoItem
    {
        /// <summary>
        /// Immutable snapshot: all three values are set once in the constructor and only exposed
        /// through getters, so a stored undo item never changes after it is pushed.
        /// </summary>
        private string m_sRawXml;
        private int m_iCursorPosition;
        private int m_iSelectionPosition = 0;

        /// <summary>
        /// Constructor for RichTextUndoItem
        /// </summary>
        /// <param name="pRawXml">RawXml of the short format rich text</param>
        /// <param name="pCursorPosition">cursor position</param>
        /// <param name="pSelectionPosition">selction position</param>
        public RichTextUndoItem(string pRawXml, int pCursorPosition, int pSelectionPosition)
        {
            m_sRawXml = pRawXml;
            m_iCursorPosition = pCursorPosition;
            // No range check is made here; the positions are stored as given, so a caller
            // restoring the snapshot must keep them within the length of the restored text.
            m_iSelectionPosition = pSelectionPosition;
        }

        /// <summary>
        /// The RawXml of the short format rich text
        /// </summary>
        public string RawXml
        {
            get { return m_sRawXml; }
        }

        /// <summary>
        /// The current index of the editing cursor
        /// </summary>
        public int CursorPosition
        {
            get { return m_iCursorPosition; }
        }

        /// <summary>
        /// The current index of the selection cursor
        /// </summary>
        public int SelectionPosition
        {
            get { return m_iSelectionPosition; }
        }
    }
}
