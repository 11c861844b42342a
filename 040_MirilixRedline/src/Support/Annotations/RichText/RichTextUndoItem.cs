/*
 * Snapshot of rich text kept as raw XML, together with a cursor position and a selection position,
 * for undo and redo. All three values are set only by the constructor and exposed read-only, so a
 * stored entry cannot change after it is pushed.
 */
using System;

namespace Mirilix.Redline.Support.Annotations.RichText
{
    /// <summary>
    /// Used to store text and the current cursor position in the undo/redo stack.
    /// </summary>
    public class RichTextUndoItem
    {
        /* Properties */
        private String m_sRawXml;
        private int m_iCursorPosition;
        /// <summary>
        /// Kept apart from the cursor position. The class applies no check or order between the
        /// two.
        /// </summary>
        private int m_iSelectionPosition;

        //Accessors
        #region RawXml
        public String RawXml
        {
            get { return m_sRawXml; }
        }
        #endregion

        #region CursorPosition
        public int CursorPosition
        {
            get { return m_iCursorPosition; }
        }
        #endregion

        #region SelectionPosition
        public int SelectionPosition
        {
            get { return m_iSelectionPosition; }
        }
        #endregion

        /* Constructors */
        public RichTextUndoItem(String pRawXml, int pCursorPosition, int pSelectionPosition)
        {
            m_sRawXml = pRawXml;
            m_iCursorPosition = pCursorPosition;
            m_iSelectionPosition = pSelectionPosition;
        }
    }
}
