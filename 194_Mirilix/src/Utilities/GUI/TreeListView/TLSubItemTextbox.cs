#region

using System.Drawing;
using System.Text;
using Mirilix.Utilities.GUI.Support;
#endregion

namespace Mirilix.Utilities.GUI.TreeListView
{
    /// <summary>
    /// Text cell class for the TreeListView.  It contains the text to be displayed in a cell
    /// and may show it on a single line or on multiple lines.
    /// </summary>
    public class TLSubItemTextbox : ATLSubItem
    {
        // The text for the cell

        protected string m_sText;

        protected bool m_bMultiline;

        /// <summary>
        /// Cache of the last wrapped lines, keyed by wrap mode and width, so measuring and painting
        /// do not wrap again at the same width.
        /// </summary>
        private string[] m_sLast;
        private bool m_bLastWrap;
        private int m_iLastWidth;

        /// <summary>
        /// Constructs a TLSubItemTextbox, a textbox subelement in the TreeList widget
        /// </summary>
        /// <param name="pText">Value to display in cell</param>
        /// <param name="pMultiline">Are multiline boxes allowed</param>
        public TLSubItemTextbox(string pText, bool pMultiline)
        {
            m_sText = pText;
            m_bMultiline = pMultiline;
            m_sLast = null;
            m_bLastWrap = false;
            m_iLastWidth = 0;
        }

        public TLSubItemTextbox(string pText, bool pMultiline, bool bReadOnly)
        {
            m_sText = pText;
            m_bMultiline = pMultiline;
            m_bReadOnly = bReadOnly;
            m_sLast = null;
            m_bLastWrap = false;
            m_iLastWidth = 0;
        }

        public bool Multiline
        {
            get { return m_bMultiline; }
            internal set { m_bMultiline = value; } // Overly restricted to only be set by the TreeListView
        }

        public void SetReadonly()
        {
            m_bReadOnly = true;
        }

        public override int Height
        {
            get { return GetHeight(m_oTLView.WordWrap); }
        }

        public override int PopupHeight
        {
            get { return GetHeight(false); }
        }

        private int GetHeight(bool pWordWrap)
        {
            int iHeight;
            // Empty text still takes the standard height so the row does not collapse.
            if (string.IsNullOrEmpty(Text))
            {
                return m_oTLView.StandardTextHeight;
            }
            if (m_bMultiline)
            {
                string[] pWantedText = GetTextLines(pWordWrap, Width);
                int iSum = 0;
                foreach (string cPassageLine in pWantedText)
                {
                    Size pSize = DrawingUtil.MeasureText(Font, cPassageLine, Width);
                    // A blank line measures as zero height, so sample text is measured instead to
                    // keep blank lines at full line height.
                    if (pSize.Height == 0)
                    {
                        pSize = DrawingUtil.MeasureText(Font, "Ty", Width);
                    }
                    iSum += pSize.Height;
                }
                iHeight = iSum + (2*DrawingUtil.TEXT_BORDER);
            }
            else
            {
                string[] pStrings = Text.Split(new[] {'\r'}, System.StringSplitOptions.RemoveEmptyEntries);
                // A single-line cell shows only its first line, so one non-empty line takes the
                // standard height.
                if (pStrings.Length == 1)
                {
                    return m_oTLView.StandardTextHeight;
                }
                string pBoxText = pStrings.Length > 0 ? pStrings[0] : Text;
                Size pTextSize = DrawingUtil.MeasureText(Font, pBoxText, Width);
                iHeight = pTextSize.Height + (2*DrawingUtil.TEXT_BORDER);
            }
            // A measured height is never allowed to drop below the standard row height.
            if (iHeight < m_oTLView.StandardTextHeight)
            {
                iHeight = m_oTLView.StandardTextHeight;
            }
            return iHeight;
        }

        private string[] GetTextLines(bool pWrap, int iWidth)
        {
            // Setting Text clears the cache, so it holds lines of the current text only.
            if ((m_sLast != null) && (pWrap == m_bLastWrap) && (iWidth == m_iLastWidth))
            {
                return m_sLast;
            }
            if (pWrap)
            {
                m_sLast = DrawingUtil.DoWordWrap(Font, Text, iWidth);
            }
            else
            {
                m_sLast = DrawingUtil.DoWordWrapLineReturnsOnly(Text);
            }
            m_iLastWidth = iWidth;
            m_bLastWrap = pWrap;
            return m_sLast;
        }

        /// <summary>
        /// This is the actual text that the cell will display.
        /// </summary>
        public virtual string Text
        {
            get { return m_sText; }
            set { m_sText = value; m_sLast = null; }
        }

        /// <summary>
        /// This is the actual color that the cell will display its text in.
        /// </summary>
        protected virtual Color GetTextColor(bool pActive)
        {
            return m_oParent.GetTextColor(pActive);
        }

        protected virtual Font Font
        {
            get { return m_oParent.Font; }
        }

        public override void Paint(Graphics g, bool pActive)
        {
            DoPaint(g, Rectangle, GetTextColor(pActive), pActive, m_oTLView.WordWrap, true, false);
        }

        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive,
                                        bool pAllowMultiline)
        {
            DoPaint(g, pRectangle, pForeColor, pActive, false, pAllowMultiline, true);
        }

        protected virtual void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive,
                                       bool pWordWrap,
                                       bool pAllowMultiline, bool pPopup)
        {
            // Multi-line cells draw every line only when the caller allows it; otherwise they fall
            // through to draw just the first line.
            if (m_bMultiline)
            {
                if (pAllowMultiline)
                {
                    string[] pWantedText = GetTextLines(pWordWrap, pRectangle.Width);
                    var pWrappedText = new StringBuilder();
                    for (int i = 0; i < pWantedText.Length; i++)
                    {
                        string pPassageLine = pWantedText[i];
                        pWrappedText.Append(pPassageLine);
                        if (i < (pWantedText.Length - 1))
                        {
                            // Lines are joined with carriage returns, the separator this drawing
                            // path splits on, with none after the last line.
                            pWrappedText.Append('\r');
                        }
                    }
                    DrawingUtil.DrawText(g, Font, pWrappedText.ToString(), pRectangle, pForeColor, (!pWordWrap),
                                         (!pPopup) && (!m_oParent.IsStandardHeight)
                                         && (pRectangle.Height == m_oTLView.StandardTextHeight));
                    return;
                }
            }
            if (Text != null)
            {
                // Empty entries are removed, so text that is only carriage returns has no entries
                // and falls back to the raw text.
                string[] pStrings = Text.Split(new[] {'\r'}, System.StringSplitOptions.RemoveEmptyEntries);

                string pBoxText;
                if (pStrings.Length > 0)
                {
                    pBoxText = pStrings[0];
                }
                else
                {
                    pBoxText = Text;
                }
                // The child count is appended as "Name (3)" for a parent with three children.
                if (m_bShowChildCount)
                {
                    var pChildCountString = new StringBuilder();
                    pChildCountString.Append(pBoxText);
                    pChildCountString.Append(" (");
                    pChildCountString.Append(m_oParent.ChildCount);
                    pChildCountString.Append(")");
                    pBoxText = pChildCountString.ToString();
                }
                DrawingUtil.DrawText(g, Font, pBoxText, pRectangle, pForeColor, true,
                                     (!pPopup) && (!m_oParent.IsStandardHeight)
                                     && (pRectangle.Height == m_oTLView.StandardTextHeight));
            }
        }

        /// <summary>
        /// Compare this TLSubItemTextbox to another to see if they equal.  Two TLSubItemTextboxes
        /// are equal if their Text values are the same
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>True if both objects have the same input</returns>
        public override bool Equals(object obj)
        {
            var other = obj as TLSubItemTextbox;
            if (other == null)
            {
                return false;
            }
            // Equality compares only Text, and the hash also comes from Text, so equal cells
            // hash alike.
            return other.Text == Text;
        }

        /// <summary>
        /// For overridden Equals function.  Any object that overrides the Equals function must also have
        /// this function overridden.  The hash is taken from the Text, which Equals compares.
        /// </summary>
        /// <returns>This object's hash code</returns>
        public override int GetHashCode()
        {
            return Text == null ? 0 : Text.GetHashCode();
        }

        /// <summary>
        /// ToString defaults to displaying the Text
        /// </summary>
        /// <returns>The text</returns>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Text))
            {
                return string.Empty;
            }
            return Text;
        }

        /// <summary>
        /// Function for determining what the width would be for this column if it would
        /// be autosized.
        /// </summary>
        /// <returns>Width of the column if it would be autosized</returns>
        public override int GetPreferredWidth()
        {
            // The autosize width is the widest line, split only at line returns, whatever the
            // word-wrap setting.
            string[] pWantedText = DrawingUtil.DoWordWrapLineReturnsOnly(Text);
            int iWidth = 0;
            foreach (string cPassageLine in pWantedText)
            {
                Size pSize = DrawingUtil.MeasureText(Font, cPassageLine, Width);
                if (pSize.Width > iWidth)
                {
                    iWidth = pSize.Width;
                }
            }
            return iWidth;
        }

        /// <summary>
        /// Return a shallow copy of the ATLSubItem
        /// </summary>
        /// <returns>A new copy of this TLSubItemTextbox</returns>
        public override ATLSubItem Clone()
        {
            // The copy does not carry over the cached lines or any child-count flag.
            var pNewItem = new TLSubItemTextbox(Text, m_bMultiline);
            pNewItem.m_oTLView = m_oTLView;
            pNewItem.m_oParent = null;
            pNewItem.m_oLocation = m_oLocation;
            pNewItem.m_iWidth = m_iWidth;
            pNewItem.m_bReadOnly = m_bReadOnly;
            pNewItem.m_oColumn = m_oColumn;
            return pNewItem;
        }
    }
}
