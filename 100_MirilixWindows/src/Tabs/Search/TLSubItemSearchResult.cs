using System;
using System.Drawing;

using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Windows.Tabs.Search
{
    /// <summary>
    /// The cell of one search result row: a checkbox that marks the result for the tab's
    /// actions, followed by the result's text.
    /// </summary>
    public class TLSubItemSearchResult : TLSubItemCheckbox
    {
        private static readonly int TEXTOFFSET = FormsUtil.ScaleUIHiRes(4);

        private readonly APDFSearchResult m_oSearchResult;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pChecked">True to show the result checked</param>
        /// <param name="pSearchResult">The result this row stands for</param>
        public TLSubItemSearchResult(bool pChecked, APDFSearchResult pSearchResult)
            : base(pChecked)
        {
            m_oSearchResult = pSearchResult;
        }

        /// <summary>
        /// The result this row stands for.
        /// </summary>
        public APDFSearchResult SearchResult
        {
            get { return m_oSearchResult; }
        }

        /// <summary>
        /// The box sits at the left of the cell; the text follows it.
        /// </summary>
        protected override Rectangle GetCheckRect(Rectangle pRectangle)
        {
            return new Rectangle(pRectangle.X + TEXTOFFSET,
                pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2,
                CHECKBOX_SIZE, CHECKBOX_SIZE);
        }

        protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pChecked)
        {
            base.DoPaint(g, pRectangle, pForeColor, pActive, pChecked);

            int textLeft = CHECKBOX_SIZE + 2 * TEXTOFFSET;
            Rectangle rectText = new Rectangle(pRectangle.X + textLeft, pRectangle.Y,
                pRectangle.Width - textLeft, pRectangle.Height);
            DrawingUtil.DrawText(g, m_oParent.Font, ToString(), rectText, pForeColor, true, !m_oParent.IsStandardHeight);
        }

        /// <summary>
        /// Copying and sorting use the result's text.
        /// </summary>
        public override string ToString()
        {
            return m_oSearchResult != null ? m_oSearchResult.ResultString : String.Empty;
        }

        public override int GetPreferredWidth()
        {
            Size s = DrawingUtil.MeasureText(m_oParent.Font, ToString(), Width);
            return CHECKBOX_SIZE + 2 * TEXTOFFSET + s.Width;
        }

        public override bool Equals(object obj)
        {
            TLSubItemSearchResult other = obj as TLSubItemSearchResult;
            return other != null && other.m_oSearchResult == m_oSearchResult;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ATLSubItem Clone()
        {
            return new TLSubItemSearchResult(m_bChecked, m_oSearchResult)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn
            };
        }
    }
}
