/*
 * A named page size for selection lists: it holds a width, a height and a display text, shows the
 * text through ToString, and sorts by that text.
 */
using System;

namespace Mirilix.NavisworksPlugin2011.Dialogs
{
    public class PageSizeItem : IComparable<PageSizeItem>
    {
        private float m_fWidth;
        private float m_fHeight;
        private string m_sText;

        public PageSizeItem(string pText, float pWidth, float pHeight)
        {
            this.m_fWidth = pWidth;
            this.m_fHeight = pHeight;
            this.m_sText = pText;
        }

        public PageSizeItem(System.Drawing.Printing.PaperSize paperSize)
        {
            // PaperSize gives hundredths of an inch, so dividing by 100 yields inches; for example
            // 850 × 1100 becomes 8.5 × 11.
            this.m_fWidth = paperSize.Width / 100.0f;
            this.m_fHeight = paperSize.Height / 100.0f;
            this.m_sText = paperSize.PaperName;
        }

        public float Width
        {
            get { return this.m_fWidth; }
        }

        public float Height
        {
            get { return this.m_fHeight; }
        }

        public override string ToString()
        {
            return this.m_sText;
        }

        public void SetSize(float pWidth, float pHeight)
        {
            m_fWidth = pWidth;
            m_fHeight = pHeight;
        }

        #region IComparable<PageSizeItem> Members

        public int CompareTo(PageSizeItem other)
        {
            // A null item compares as larger, so nulls sort after all real items.
            if (other == null)
            {
                return -1;
            }
            // Uses string.CompareTo, which compares by the current culture rather than ordinally.
            return this.m_sText.CompareTo(other.m_sText);
        }

        #endregion
    }
}
